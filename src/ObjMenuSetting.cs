/*
 * Settings menu that shows the build version and two startup timing values, and sends each button
 * to a modal or a web page. The contact button is the one asynchronous path. It shows the loading
 * indicator and starts a backup save-data upload. A coroutine then polls the storage status and
 * advances the indicator until the upload ends, and finally opens an external form URL that
 * carries the upload result. Open and Close only defer to the base class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using TMPro;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Animator))]
public class ObjMenuSetting : ObjMenuBase {
    [SerializeField]
    [Header("起動時間計測結果テキスト(initTime)")]
    private TextMeshProUGUI _textInitTime = null;

    [SerializeField]
    [Header("起動時間計測結果テキスト(firstAwake)")]
    private TextMeshProUGUI _textFirstAwake = null;

    [SerializeField]
    [Header("バージョン番号出力テキスト")]
    private TextMeshProUGUI _textVersion = null;

    private static ObjMenuSetting _instance = null;
    /// <summary>
    /// Looked up from GameSystem on the first call and cached; a destroyed instance fails Unity's
    /// null check and is looked up again.
    /// </summary>
    public static ObjMenuSetting GetInstance()
    {
        if (!_instance)
        {
            _instance = GameSystem.GetInstance().ObjMenuSetting;
        }
        return _instance;
    }

    //-------------------------------------------------------------------------
    void Start()
    {
        // Start runs once, so these texts are filled the first time the menu is active and are not
        // refreshed afterwards.
        _textVersion.text = version.bundleversion;

        // The f4 format prints four decimals, so 1.23456 shows as 1.2346.
        _textInitTime.text = string.Format("{0:f4}", GameSystem.GetInstance().InitTime);
        _textFirstAwake.text = string.Format("{0:f4}", GameSystem.GetInstance().FirstAwakeTime);
    }

    public override void Open()
    {
        base.Open();
    }

    public override void Close()
    {
        base.Close();
    }

    public override void ChangePrev()
    {
        CtrlMenu.GetInstance().ChangeMenu(this, CtrlMenu.GetInstance().PopMenuObj(), true);
    }

    //-------------------------------------------------------------------------
    public void OnClickButtonSound()
    {
        // The sound, visual, notice, data-move, input-code and purchase buttons each only open
        // their matching modal singleton.
        ObjModalSettingSound objModalSettingSound = ObjModalSettingSound.GetInstance();
        objModalSettingSound.Open();
    }

    public void OnClickButtonVisual()
    {
        ObjModalSettingVisual objModalSettingVisual = ObjModalSettingVisual.GetInstance();
        objModalSettingVisual.Open();
    }

    public void OnClickButtonNotice()
    {
        ObjModalSettingNotice objModalSettingNotice = ObjModalSettingNotice.GetInstance();
        objModalSettingNotice.Open();
    }

    public void OnClickButtonContact()
    {
        GameSystem.GetInstance().ObjLoadingIndicator.SetActive(true);
        // ★【注意点※重要】backupにセーブしている webGLの backup セーブデータはwebviewが開く前にセーブしておかないと var_ms020を参照する事になり、バックアップとして機能しない、 バグ報告webviewから戻った後にもセーブする。
        CtrlStorage.GetInstance().UploadBackupSaveDataFile();

        // Unity cannot start a coroutine on an inactive GameObject, so the menu is activated first
        // if needed.
        if (!this.gameObject.activeSelf) {
            this.gameObject.SetActive(true);
        }
        StartCoroutine(_coroutineContact());


        Debug.Log("############ OnClickButtonContact 111");
    }

    private IEnumerator _coroutineContact()
    {
        string dataUploadId = string.Empty;
        string dataUploadPass = string.Empty;
        float rate = 0.0f;
        // Polls once per frame while the upload runs; rate grows by 0.01 per frame and is capped
        // at 0.95, so after 95 frames the bar holds short of full until the upload ends.
        while (CtrlStorage.GetInstance().Status == CtrlStorage.EStatus.Running)
        {
            rate += 0.01f;
            if (0.95f < rate)
            {
                rate = 0.95f;
            }
            GameSystem.GetInstance().ObjLoadingIndicator.SetRate(rate);
            yield return null;

            Debug.Log("############ OnClickButtonContact 333");
        }
        Debug.Log("############ OnClickButtonContact 222");
        // Only an Ok status fills the ID and pass; on any other status both stay empty and the
        // form URL is built with empty values.
        if (CtrlStorage.GetInstance().Status == CtrlStorage.EStatus.Ok)
        {
            dataUploadId = CtrlStorage.GetInstance().UploadDateTimeStr;
            dataUploadPass = CtrlStorage.GetInstance().UploadSizeBytes.ToString();
        }
        // The bar jumps to full and the indicator is hidden before the form opens.
        GameSystem.GetInstance().ObjLoadingIndicator.SetRate(1.0f);

        GameSystem.GetInstance().ObjLoadingIndicator.SetActive(false);

        ObjWebView objWebView = ObjWebView.GetInstance();
        string url = ModelSendFormData.GetFormUrl(dataUploadId, dataUploadPass);
        Debug.Log("[telrito] OnClickButtonContact");
        // Opens the form through the platform's URL handler instead of the in-app web view used by
        // the link buttons below.
        Application.OpenURL(url);

        yield break;
    }

    public void OnClickButtonCredit()
    {
        ObjWebView objWebView = ObjWebView.GetInstance();
        // Each link button opens a fixed address in the in-app web view, with the same two true
        // flags.
        objWebView.Open("http://studio.example/#develop", true, true);
    }

    public void OnClickButtonWeb()
    {
        ObjWebView objWebView = ObjWebView.GetInstance();
        objWebView.Open("http://studio.example/", true, true);
    }

    public void OnClickButtonFAQ()
    {
        ObjWebView objWebView = ObjWebView.GetInstance();
        objWebView.Open("https://blog.studio.example/2018/09/17/faq/", true, true);
    }

    public void OnClickButtonCalendarToeic()
    {
        ObjWebView objWebView = ObjWebView.GetInstance();
        objWebView.Open("https://www.iibc-global.org/toeic/test/lr/guide01/schedule.html", true, true);
    }

    public void OnClickButtonTutorial()
    {
    }

    public void OnClickButtonOtherApp()
    {
        ObjWebView objWebView = ObjWebView.GetInstance();
        objWebView.Open("https://www.taptap.com/app/175475", true, true);
    }

    public void OnClickButtonDataMove()
    {
        ObjModalSettingDataMove objModalDataMove = ObjModalSettingDataMove.GetInstance();
        objModalDataMove.Open();
    }

    public void OnClickButtonInputCode()
    {
        ObjModalSettingInputCode objModalInputCode = ObjModalSettingInputCode.GetInstance();
        objModalInputCode.Open();
    }

    public void OnClickButtonIap()
    {
        ObjModalSettingIap objModalIap = ObjModalSettingIap.GetInstance();
        objModalIap.Open();
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// override type 
    /// </summary>
    protected override void OnEnable()
    {
        // The base enable runs before the button animation starts, the same order as in the other
        // menus in this document.
        base.OnEnable();

        StartAnimButtons();
    }
}
