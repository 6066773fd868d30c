/*
 * Shows a one-button notice whose body is a format template, filled once with the limit date from
 * CtrlExamFreeFirstDate. The Active flag tracks whether the notice was opened or closed through
 * this class.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ObjMsgBoxExamFreeFirstDate : MonoBehaviour
{
	[SerializeField] private ObjMsgBoxBase _msgBoxBase;
	[SerializeField] private TextMeshProUGUI _msgBoxText;
	
	private static ObjMsgBoxExamFreeFirstDate _instance = null;
	
	private bool _isCreateMsgBoxText = false;

	private bool _active = false;
	
	public static ObjMsgBoxExamFreeFirstDate GetInstance()
	{
		if (!_instance)
		{
			_instance = GameSystem.GetInstance().ObjMsgBoxExamFreeFirstDate;
		}
		
		return _instance;
	}
	
	public ObjMsgBoxBase ObjMsgBoxBase
	{
		get { return _msgBoxBase; }
	}

	public bool Active
	{
		get { return _active; }
	}
	//============================================================
	// Public Functions
	//============================================================
	public void Close()
	{
		// _active is cleared here and set at the start of Open, so Active reflects only the calls
		// made through this class.
		_active = false;
		_msgBoxBase.Close();
	}

	public void Open()
	{
		_active = true;
		// The template is formatted only on the first Open because the result overwrites
		// _msgBoxText.text, so formatting again would run on text that is already filled in.
		if (!_isCreateMsgBoxText)
		{
			string dateTime = CtrlSaveData.GetInstance().LoadFirstPlayDateTime();
			_msgBoxText.text = string.Format(_msgBoxText.text, CtrlExamFreeFirstDate.GetLimitExamFreeFirstDate());
			_isCreateMsgBoxText = true;
		}
		
		ObjMsgBoxBase.SetButtonActive(0, true);
		ObjMsgBoxBase.SetButtonActive(1, false);
		ObjMsgBoxBase.SetButtonActive(2, false);
		ObjMsgBoxBase.SetButtonAction(0, _buttonAction0);
		ObjMsgBoxBase.Open();
	}

	private void _buttonAction0()
	{
		Close();
	}
}
