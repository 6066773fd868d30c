/*
 * Fills a text input field with purchase details: the names of active products and the stored
 * purchase log. Both go into a template that is read from the field itself. The template is
 * captured the first time Open runs and reused on later calls, because each open overwrites the
 * field with the formatted result.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ObjMsgBoxPurchaseInfo : MonoBehaviour
{
    #region Param

    [SerializeField] private ObjMsgBoxBase _msgBoxBase = default(ObjMsgBoxBase);
    [SerializeField] private TMP_InputField _inputField = default;

    private static   ObjMsgBoxPurchaseInfo _instance = null;
    private string _infoBaseString = string.Empty;
    

    #endregion Param

    #region Property
    public static ObjMsgBoxPurchaseInfo GetInstance()
    {
        if ( ! _instance) _instance = GameSystem.GetInstance().ObjMsgBoxPurchaseInfo;
        return _instance;
    }

    public ObjMsgBoxBase ObjMsgBoxBase { get { return _msgBoxBase; } }
    #endregion Property

    #region Method
    #region Public

    public void Close()
    {
        _msgBoxBase.Close();
    }

    public void Open()
    {
        Debug.Log("_inputField :" + _inputField.text + "," + _infoBaseString);
        if (string.Empty == _infoBaseString)
        {
            _infoBaseString = _inputField.text;
        }
        ObjMsgBoxBase.Open();
        
        string activeProductStr = string.Empty;
        Utility.ResetStringBuilder();
        List<string> activeProductNameList =  CtrlIap.GetInstance().GetActiveProductNames();        
        if (0 < activeProductNameList.Count)
        {
            foreach(string s in activeProductNameList)
            {
                Utility.AppendStringBuilder(s, true);
            }
            activeProductStr = Utility.GetStringBuilder();
        }
        else
        {
            activeProductStr = "---";
        }
        
        Utility.ResetStringBuilder();
        // The saved log is parsed only to count its entries. When it has none, "---" replaces it;
        // otherwise the raw saved string is inserted unchanged.
        string productLogStr = CtrlSaveData.GetInstance().LoadModelLogIap();
        ModelLogIap iapLog = ModelLogIap.CreateFromJson(productLogStr);

        _inputField.text = _infoBaseString;
        if (0 == iapLog.ToList().Count)
        {
            productLogStr = "---";
        }
        // Placeholder {0} receives the product names and {1} the log text. A template using any
        // higher index makes string.Format throw.
        _inputField.text = string.Format(_inputField.text, activeProductStr, productLogStr);
        _inputField.Select();
    }
    #endregion Public
    #region Private
    private void _buttonActionClose()
    {
        Close();
    }
    #endregion Private
    #endregion Method
}
