/*
 * One row of the ranking list. SetData copies a RankRecord's rank, name and score into its labels.
 * For the player's own row it also lights the background and enables the button that opens the
 * name editor.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;

public class ObjMenuRankingListCell : EnhancedScrollerCellView
{
	//-----------------------------------
	//宣言
	//-----------------------------------
	[SerializeField]
	private TextMeshProUGUI _rankText;

	[SerializeField]
	private TextMeshProUGUI _nameText;

	[SerializeField]
	private TextMeshProUGUI _scoreText;

	[SerializeField]
	private Image _mineBgImage;

	[SerializeField]
	private Button _buttonNameEdit;

	//reportのデータを反映
	private CtrlRankingBackend.RankRecord _data;

	public void SetData(CtrlRankingBackend.RankRecord data)
	{
		_data = data;
		_rankText.text = _data.rank.ToString ();
		_nameText.text = _data.name;
		// The "0,0" pattern groups thousands and keeps at least two digits, so 1234567 gives
		// "1,234,567" and 5 gives "05".
		_scoreText.text = _data.score.ToString ("0,0");
		_mineBgImage.enabled = _data.mine;
		_buttonNameEdit.interactable = _data.mine;
	}

	//-----------------------------------
	// アクションイベント系
	//-----------------------------------
	public void OnClickNameEdit()
	{

		// Passes the label and the record's name by reference so the edit dialog can replace both
		// directly.
		ObjMsgBoxEditRankingName.GetInstance().Open(ref _nameText,ref _data.name);
	}
}
