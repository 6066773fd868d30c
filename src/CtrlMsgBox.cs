/*
 * Decides whether a beginner help message box should appear for a menu or screen, returning true
 * when a message was opened or is due. Each check reads flags through the save-data singleton. The
 * category check opens the bottom message once and records that it was shown. After at least one
 * exam stage is cleared, it also opens the brush-up info box while that box's first-view flag is
 * unset. The instance is found by name on the GameSystem object the first time it is requested.
 */
using UnityEngine;

/// <summary>
/// 初心者のためのメッセージクラス.
/// 経験を積めばご不要ですよという親切心で作られたメッセージボックス.
/// </summary>
public class CtrlMsgBox : MonoBehaviour
{
	private static CtrlMsgBox _instance = null;

	private ObjMsgBoxBase _activeMsgBox;
	[SerializeField][Header("カテゴリメニュー関連(カテゴリーメニューを開いた回数)")] private int _borderViewMenuCategory = 2;

	public static CtrlMsgBox GetInstance()
	{
		if(!_instance) { _instance = GameObject.Find("GameSystem").GetComponent<CtrlMsgBox>(); }
		return _instance;
	}

	public ObjMsgBoxBase ActiveMsgBox {
		get { return _activeMsgBox; }
		set { _activeMsgBox = value; }
	}

	private void Start()
	{
		ActiveMsgBox = null;
	}

	/// <summary>
	/// タイトル画面でのメッセージチェック.
	/// </summary>
	/// <returns><c>true</c>, メッセージ表示, <c>false</c> メッセージは表示なし.</returns>
	public bool CheckMenuTitle()
	{
		return false;
	}

	//メニュー:カテゴリー
	public bool CheckMenuCategory()
	{
		CtrlSaveData save = CtrlSaveData.GetInstance();

		if(!save.LoadViewMsgBoxMenuCategoryInfo())
		{
			ObjMsgBoxSimpleBottomMessage.GetInstance().Open(ObjMsgBoxSimpleBottomMessage.EMessageIndex.CategoryInfo);
			// Saving true before returning means the category info opens only on the first call.
			save.SaveViewMsgBoxMenuCategoryInfo(true);
			return true;
		}

		int stageCompleteCountRequiredForBorashupCategory = CtrlQuestion.GetInstance().GetAlreadyClearExamStageNum();
		// A count of zero skips the brush-up info, and this branch never changes the false result.
		if(1 <= stageCompleteCountRequiredForBorashupCategory)
		{
			//一つでも模擬試験ステージをクリアしている場合、ブラッシュアップカテゴリの説明を表示させます
			if(!save.LoadFirstViewBrushUpCategory())
			{
				// This method does not set the first-view flag, so the box opens on each call
				// while the flag stays unset.
				ObjMsgBoxDefault.GetInstance().OpenInfoBrushUp();
			}
		}

		return false;
	}

	//メニュー:プラクティス
	public bool CheckMenuPractice()
	{
		return false;
	}

	//メニュー:ユニット
	public bool CheckMenuViewUnits()
	{
		return false;
	}

	//メニュー:リザルト画面案内
	public bool CheckMenuResult() {
		return false;
	}

	//検索モーダル選択肢が開かれる際に呼ばれる
	public bool CheckModalSelectOption() {
		return false;
	}

	//模擬試験ステージに初めてプレイする折のメッセージ(模擬試験ステージが選択された時に呼ばれる)
	public bool CheckExamStageFirstPlay() {
		CtrlSaveData save = CtrlSaveData.GetInstance();

		if(!save.LoadViewMsgBoxExamStageFirstPlay())
		{
			return true;
		}

		return false;
	}
}
