/*
 * Runs the purchase settings modal: it fades in on enable and hides the restore object each time.
 * Its buttons lead to the purchase info box, a web view of the user policy page, the cancel
 * message box and GameSystem's restore handler. Closing reverses the overlay tween and deactivates
 * the object from the fade-out callback.
 */
using UnityEngine;
using DG.Tweening;

public class ObjModalSettingIap : ObjModalBase {

    [SerializeField] private DOTweenAnimation _overlayImageFadeAnim;
    [SerializeField] private GameObject _objRestore = null;
    private static ObjModalSettingIap _instance = null;

    public ObjModalSettingIap () {}

    public static ObjModalSettingIap GetInstance(){
        if( ! _instance ){
            _instance = GameSystem.GetInstance().ObjModalSettingIap;
        }
        return _instance;
    }

    public void OnClickButtonClose(){
        Close();
    }

    public override void Open(){
        base.Open();
        this.gameObject.SetActive( true );
    }

    public override void Close(){
        base.Close();
        _overlayImageFadeAnim.DOPlayBackwards();
        GetComponent<CanvasFader>().Play( true , true , () => _onCompleteFadeout() );
    }

    private void _onCompleteFadeout(){
        this.gameObject.SetActive( false );
    }

    protected override void OnEnable() {
        base.OnEnable();

        // _objRestore is hidden every time the modal becomes active, so it starts hidden whatever
        // state it was left in.
        _objRestore.SetActive( false );
        _overlayImageFadeAnim.DORestart( false );
        GetComponent<CanvasFader>().Play( false , true );

        StartAnimButtons();
    }

    public void OnClickButtonIapInfo(){
        ObjMsgBoxPurchaseInfo.GetInstance().Open();
    }

    public void OnClickButtonUserPolicy(){
        ObjWebView webView = ObjWebView.GetInstance();
        webView.Open("http://wordapp.example/#userpolicy", true, true);
    }

    public void OnClickButtonIapCancel(){
        ObjMsgBoxDefault.GetInstance().OpenIapCancel();
    }

    public void OnClickButtonIapRestore(){
        GameSystem.GetInstance().OnClickButtonRestore();
    }
}
