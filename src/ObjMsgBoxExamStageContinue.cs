/*
 * Shows a two-button prompt in one of three variants, whose body comes from entry 0, 1 or 2 of
 * _msgTexts. Button 0 only closes. Button 1 closes, calls CtrlModal's IsModalActiveToClose and
 * switches to the shop menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjMsgBoxExamStageContinue : MonoBehaviour
{
	[SerializeField] private ObjMsgBoxBase _msgBoxBase;
	/// <summary>
	/// Needs at least three entries, since the Open methods index 0 to 2 directly and a shorter
	/// array throws IndexOutOfRangeException.
	/// </summary>
	[SerializeField] [Multiline] private string[] _msgTexts;
	   
	[SerializeField] private RectTransform _msgBoxOverlayPos;
	
	private static ObjMsgBoxExamStageContinue _instance = null;
	
	private int index = 0;

	public static ObjMsgBoxExamStageContinue GetInstance()
	{
		if (!_instance)
		{
			_instance = GameSystem.GetInstance().ObjMsgBoxExamStageContinue;
		}
		
		return _instance;
	}
	
	public ObjMsgBoxBase ObjMsgBoxBase
	{
		get { return _msgBoxBase; }
	}
	
	//============================================================
	// Public Functions
	//============================================================
	public void Close()
	{
		index = 0;
		_msgBoxBase.Close();
	}

	public void OpenForExamStage()
	{
		// Button 2 is hidden in every variant, and the three methods differ only in the text entry
		// and the value written to index.
		ObjMsgBoxBase.SetText(_msgTexts[0]);
		ObjMsgBoxBase.SetButtonActive(0, true);
		ObjMsgBoxBase.SetButtonActive(1, true);
		ObjMsgBoxBase.SetButtonActive(2, false);
		index = 2;
		ObjMsgBoxBase.SetButtonAction(0, _buttonAction0);
		ObjMsgBoxBase.SetButtonAction(1, _buttonAction1);
		ObjMsgBoxBase.Open();
	}
	
	public void OpenForRankingStage()
	{
		ObjMsgBoxBase.SetText(_msgTexts[1]);
		ObjMsgBoxBase.SetButtonActive(0, true);
		ObjMsgBoxBase.SetButtonActive(1, true);
		ObjMsgBoxBase.SetButtonActive(2, false);
		index = 3;
		ObjMsgBoxBase.SetButtonAction(0, _buttonAction0);
		ObjMsgBoxBase.SetButtonAction(1, _buttonAction1);
		ObjMsgBoxBase.Open();
	}
	
	public void OpenForBrushUpStage()
	{
		ObjMsgBoxBase.SetText(_msgTexts[2]);
		ObjMsgBoxBase.SetButtonActive(0, true);
		ObjMsgBoxBase.SetButtonActive(1, true);
		ObjMsgBoxBase.SetButtonActive(2, false);
		index = 6;
		ObjMsgBoxBase.SetButtonAction(0, _buttonAction0);
		ObjMsgBoxBase.SetButtonAction(1, _buttonAction1);
		ObjMsgBoxBase.Open();
	}

	private void _buttonAction0()
	{
		Close();
	}
	
	private void _buttonAction1()
	{
		// The box closes before CtrlModal and the menu change run. The switch goes from CtrlMenu's
		// current NewMenu to the shop, with false as the third argument.
		Close();
		CtrlModal.GetInstance().IsModalActiveToClose();
		CtrlMenu.GetInstance().ChangeMenu(CtrlMenu.GetInstance().NewMenu, ObjMenuShop.GetInstance(), false);
	}

	private void _buttonAction2()
	{
		Close();
		ObjMsgBoxSimpleMessage.GetInstance().Open(ObjMsgBoxSimpleMessage.EMessageIndex.DisableMovieAd, false);
	}
}
