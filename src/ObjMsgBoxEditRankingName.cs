/*
 * Shows a name-entry box for the ranking. Open stores the label it is given and wires cancel to
 * button 0 and OK to button 1. OK copies the input field's text onto that label, saves it as the
 * leaders name and sends it to the ranking backend along with the high-score play info, then
 * closes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ObjMsgBoxEditRankingName : MonoBehaviour
{
	[SerializeField] private ObjMsgBoxBase _msgBoxBase;
	[SerializeField] private TMP_InputField _inputField;
	
	private static ObjMsgBoxEditRankingName _instance = null;

	private		TextMeshProUGUI		_outputNameText;
	private		string				_nameText;
	
	public static ObjMsgBoxEditRankingName GetInstance()
	{
		if (!_instance)
		{
			_instance = GameSystem.GetInstance().ObjMsgBoxEditRankingName;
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
		_msgBoxBase.Close();
	}

	public void Open(ref TextMeshProUGUI outputNameText, ref string nameText)
	{
		// _outputNameText holds the same label object the caller passed, so setting its text when
		// OK is pressed updates that label on screen.
		_outputNameText = outputNameText;
		_nameText = nameText;
		
		ObjMsgBoxBase.SetButtonActive(0, true);
		ObjMsgBoxBase.SetButtonActive(1, true);
		ObjMsgBoxBase.SetButtonAction(0, _buttonActionCancel);
		ObjMsgBoxBase.SetButtonAction(1, _buttonActionOk);
		ObjMsgBoxBase.Open();
	}

	private void _buttonActionCancel()
	{
		Close();
	}
	
	private void _buttonActionOk()
	{
		// The field is read when OK is pressed, and an empty field is saved and sent as it is.
		_outputNameText.text = _inputField.text;
		_nameText = _inputField.text;
		CtrlSaveData.GetInstance().SaveLeadersName(_nameText);
		
		CtrlRankingBackend.GetInstance().SendRanking(CtrlQuestion.GetInstance().GetRankingStagePlayInfoHighScore(), _nameText);
		Close();
	}
}
