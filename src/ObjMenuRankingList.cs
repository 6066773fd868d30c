/*
 * Scrolling ranking screen that supplies EnhancedScroller with one fixed-height
 * ObjMenuRankingListCell per record in CtrlRankingBackend.RankRecordArray. It also keeps two sets
 * of eight top-score labels, one of Text and one of TMP_Text, which Start registers under keys 0
 * to 7. It keeps a score dictionary pushed in by SetRankData and a player rank set by SetMyRank.
 * Open reloads the scroller and jumps to the player's row when it lies below the first ten. It
 * then fills the TMP_Text labels from the scores in descending order and shows the player's rank
 * or a placeholder. Close hands all cells back to the scroller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using TMPro;

public class ObjMenuRankingList : ObjMenuBase, IEnhancedScrollerDelegate
{
	//-----------------------------------
	//宣言
	//-----------------------------------
	//Card==================
	[SerializeField]
	private EnhancedScroller scroller;
	[SerializeField]
	private EnhancedScrollerCellView _cellViewPrefab;

	//1st ランキングtext情報の宣言
	[SerializeField]
	private Text text0;
	[SerializeField]
	private Text text1;
	[SerializeField]
	private Text text2;
	[SerializeField]
	private Text text3;
	[SerializeField]
	private Text text4;
	[SerializeField]
	private Text text5;
	[SerializeField]
	private Text text6;
	[SerializeField]
	private Text text7;
	[SerializeField]
	private Text textPlay;
	[SerializeField]
	private Text textrank;

	//New ランキングtext情報の宣言
	[SerializeField]
	private TMP_Text text0New;
	[SerializeField]
	private TMP_Text text1New;
	[SerializeField]
	private TMP_Text text2New;
	[SerializeField]
	private TMP_Text text3New;
	[SerializeField]
	private TMP_Text text4New;
	[SerializeField]
	private TMP_Text text5New;
	[SerializeField]
	private TMP_Text text6New;
	[SerializeField]
	private TMP_Text text7New;
	[SerializeField]
	private TMP_Text textPlayNew;
	[SerializeField]
	private TMP_Text textRankNew;

	//ランキング情報を格納する配列
	private Dictionary<int,Text> myText = new Dictionary<int, Text> ();
	private Dictionary<int,TMP_Text> myTextNew = new Dictionary<int, TMP_Text> ();
	/// <summary>
	/// The height that GetCellViewSize returns for every row.
	/// </summary>
	[SerializeField, Header("セルの高さ")] 	private int _cellViewHeight = 70;

	private static ObjMenuRankingList _instance = null;

	//-----------------------------------
	//取得
	//-----------------------------------
	public static ObjMenuRankingList GetInstance()
	{
		if(!_instance)
		{
			_instance = GameSystem.GetInstance().ObjMenuRankingList;
		}

		return _instance;
	}

	private void Start()
	{
		// Makes the scroller ask this object for the cell count, the cell sizes and the views.
		scroller.Delegate = this;
	
		// A set is registered only if all eight of its fields are assigned. Otherwise its
		// dictionary stays empty and nothing writes to those labels.
		if(text0!=null && text1!=null && text2!=null && text3!=null && text4!=null && text5!=null && text6!=null &&text7!=null)
		{
			text0.text = string.Empty;
			text1.text = string.Empty;
			text2.text = string.Empty;
			text3.text = string.Empty;
			text4.text = string.Empty;
			text5.text = string.Empty;
			text6.text = string.Empty;
			text7.text = string.Empty;
			// Key 0 is the top position, and each following key is one position lower.
			myText.Add(0,text0);
			myText.Add(1,text1);
			myText.Add(2,text2);
			myText.Add(3,text3);
			myText.Add(4,text4);
			myText.Add(5,text5);
			myText.Add(6,text6);
			myText.Add(7,text7);


		}
		if(text0New!=null && text1New!=null && text2New!=null && text3New!=null && text4New!=null && text5New!=null && text6New!=null &&text7New!=null)
		{
			text0New.text = string.Empty;
			text1New.text = string.Empty;
			text2New.text = string.Empty;
			text3New.text = string.Empty;
			text4New.text = string.Empty;
			text5New.text = string.Empty;
			text6New.text = string.Empty;
			text7New.text = string.Empty;
			myTextNew.Add(0,text0New);
			myTextNew.Add(1,text1New);
			myTextNew.Add(2,text2New);
			myTextNew.Add(3,text3New);
			myTextNew.Add(4,text4New);
			myTextNew.Add(5,text5New);
			myTextNew.Add(6,text6New);
			myTextNew.Add(7,text7New);
		}

		// Placeholder shown until Open has a positive myRank.
		textrank.text = "未上榜";
		textRankNew.text = "未上榜";
	}

	//-----------------------------------
	//処理
	//-----------------------------------
	public override void Open()
	{
		base.Open();

		// The reload comes first so the scroller knows the current record count before the jump.
		Reload();

		int currentRank = (int)CtrlRankingBackend.GetInstance().GetCurrentRank();
		// Turns the 1-based rank into a 0-based data index. The jump happens only for index 10 or
		// more, so rank 15 jumps at once to index 14, while ranks 1 to 10 leave the list where it
		// is.
		int rank = currentRank -1;
		if(10<=rank)
		{
			scroller.JumpToDataIndex(rank,0f,0f,true,EnhancedScroller.TweenType.immediate,0,null);
		}

		// Skipped until SetRankData has supplied scores.
		if(myDictionary!=null)
		{
			SetRankInfo ();
		}

		// myRank stays 0 until SetMyRank is called, and zero or a negative rank shows the
		// placeholder.
		if(myRank>0)
		{
			textrank.text = myRank+string.Empty;
			textRankNew.text = myRank+string.Empty;
		}else
		{
			textrank.text = "未上榜";
			textRankNew.text = "未上榜";
		}
	}




	public void SetMyRank(int rank)
	{
		myRank = rank;
	}

	public void Reload()
	{
		// Reloading is delegated to CtrlScroller for this scroller.
		CtrlScroller.GetInstance().ReloadScrollData(scroller,false);
	}

	public override void Close()
	{
		//セルを返却
		scroller.RecycleAllCells();

		//ランキング画面退場開始
		base.Close();
	}

	public override void ChangePrev()
	{
		//戻るの前はPop
		CtrlMenu.GetInstance().ChangeMenu(this,CtrlMenu.GetInstance().PopMenuObj(),true);
	}

	//--------------------------------------------------------------
	// Unityイベント系
	//--------------------------------------------------------------
	//オープンしたとき
	protected override void OnEnable()
	{
		base.OnEnable();
		//各種ボタンアニメ
		StartAnimButtons();
	}


	/// <summary>
	/// Keyed by player id with a score as each value; SetRankData replaces it as a whole.
	/// </summary>
	private Dictionary<int,int> myDictionary;
	private int myRank;

	// ScrollerData.Dataの数 = Unit数
	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		// A missing record array gives an empty list rather than an error.
		if(CtrlRankingBackend.GetInstance().RankRecordArray == null)
		{
			return 0;
		}
		return CtrlRankingBackend.GetInstance().RankRecordArray.Length;
	}

	// Cellの大きさ
	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		return _cellViewHeight;
	}

	//Viewに反映させるための処理
	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		// The prefab must carry an ObjMenuRankingListCell component for the cast, and so SetData,
		// to work.
		ObjMenuRankingListCell cellView = scroller.GetCellView(_cellViewPrefab) as ObjMenuRankingListCell;

		// dataIndex stays inside the array because the count comes from GetNumberOfCells.
		CtrlRankingBackend.RankRecord data = CtrlRankingBackend.GetInstance().RankRecordArray[dataIndex];

		//セットデータ
		cellView.SetData (data);
 
		return cellView;
	}

	/// <summary>
	/// Ends with the field referring to the caller's dictionary itself, so later changes the caller
	/// makes are seen by SetRankInfo.
	/// </summary>
	public void SetRankData(Dictionary<int,int> keyValues)
	{
		if (myDictionary == null) {
			myDictionary = new Dictionary<int, int>();
		}
		myDictionary.Clear();

		myDictionary = keyValues;
	}

	/// <summary>
	/// Collects every score, sorts the list ascending and walks it from the end, so the highest
	/// score fills key 0. For example, scores 30, 90 and 50 sort to 30, 50, 90, giving slot 0 "1 …
	/// 90", slot 1 "2 … 50" and slot 2 "3 … 30". Only the TMP_Text set is written here.
	/// </summary>
	public void SetRankInfo()
	{
		int listScore = 0;
		int myscore = 0;
		//入れ変え用リストの作成 追尾順で入れる
		List<int> list = new List<int>();
		if(myDictionary!=null)
		{
			foreach (KeyValuePair<int, int> item in myDictionary)
			{
				list.Add(item.Value);

				// Picks out the entry whose key matches the player id from CtrlTTS.
				if(item.Key == CtrlTTS.GetInstance().GetPlayerId)
				{
					myscore = item.Value;
				}
			}

			// With no scores the labels keep whatever text they had.
			if(list.Count<=0)
			{
				return;
			}

			list.Sort (); //これでlistは昇順にそろえられた。

			int chenge = 0;
			// chenge advances only while a matching label exists, so once the eight slots are
			// filled the remaining, lower scores are passed over.
			for(int i=list.Count;0<i;i--)
			{	if(myTextNew.ContainsKey(chenge))
				{
				// Spaces pad the position number and the score into columns.
				myTextNew[chenge].text = "        "+(chenge+1)+"        "+list[i-1];
					Debug.LogError("list:"+list[i-1]);
					chenge++;
				}
			}
		}
	}
}
