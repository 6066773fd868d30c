/*
 * Scroller cell showing one information entry's title and a "new" badge. Clicking clears the new
 * flag, records the entry as read by its index, and opens the information message box.
 */
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;

public class ObjMenuInformationCell : EnhancedScrollerCellView
{
    [SerializeField]
    private TMP_Text _titleText;

    [SerializeField]
    private TMP_Text _newText;

    private ObjMenuInformation.DataInformationCell _data;

    public void SetData(ObjMenuInformation.DataInformationCell data)
    {
        _data = data;
        _titleText.text = _data._title;
        _newText.gameObject.SetActive(_data.IsNew);
    }

    public void OnClick()
    {
        _data.IsNew = false;
        GameSystem.GetInstance().ObjMenuInformation.UpdateSaveData(_data.Index);
        ObjMsgBoxInformation.GetInstance().Open(_data);
    }
}
