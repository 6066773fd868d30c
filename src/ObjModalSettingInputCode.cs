/*
 * Lets the player type a numeric code and checks it through CtrlInputCode while a message box
 * reports progress. OK starts a coroutine that parses the text, starts the check and waits at
 * least one second. It then polls CtrlInputCode.Status each frame until it leaves Running and maps
 * the final status to a message. The message box's button stays disabled for the whole wait, so it
 * cannot be dismissed mid-check; on a success status the modal also closes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;

using DG.Tweening;

public class ObjModalSettingInputCode : ObjModalBase {

    [SerializeField] private DOTweenAnimation _overlayImageFadeAnim;
    [SerializeField] private TMP_InputField _codeInputField;
    private static ObjModalSettingInputCode _instance = null;
    
    public ObjModalSettingInputCode () {}

    public static ObjModalSettingInputCode GetInstance(){
        if( ! _instance ){
            _instance = GameSystem.GetInstance().ObjModalSettingInputCode;
        }
        return _instance;
    }
    
    private string CodeText {
        get {
            return _codeInputField.text;
        }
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

        _overlayImageFadeAnim.DORestart( false );
        GetComponent<CanvasFader>().Play( false , true );

        StartAnimButtons();
    }

    public void OnClickButtonOk(){
        StartCoroutine( _runCodeCheck() );
    }

    private IEnumerator _runCodeCheck(){
        ObjMsgBoxSimpleMessage.GetInstance().Open( ObjMsgBoxSimpleMessage.EMessageIndex.CodeChecking, false );
        ObjMsgBoxSimpleMessage.GetInstance().SetButtonActive( false );

        long code = 0L;
        // Text that is not a whole number within the long range, empty text included, throws here;
        // the exception is logged and code stays 0, which is still sent to the check.
        try {
            code = long.Parse( CodeText );
        } catch( System.Exception e ){
            Debug.Log( e );
        }
        
        CtrlInputCode.GetInstance().CheckInputCode( code );

        // The fixed one-second wait keeps the checking message on screen for at least that long,
        // even if the check completes at once.
        yield return new WaitForSeconds( 1.0f );

        while( CtrlInputCode.GetInstance().Status == CtrlInputCode.EStatus.Running ){
            yield return null;
        }

        ObjMsgBoxSimpleMessage.GetInstance().SetButtonActive( true );

        // Error and InvalidCode keep the modal open so another code can be typed; any status not
        // matched below leaves the checking message in place with its button re-enabled.
        if( CtrlInputCode.GetInstance().Status == CtrlInputCode.EStatus.Error ||
            CtrlInputCode.GetInstance().Status == CtrlInputCode.EStatus.InvalidCode ){
            ObjMsgBoxSimpleMessage.GetInstance().SetMessage( (int)ObjMsgBoxSimpleMessage.EMessageIndex.CodeError );

        } else if( CtrlInputCode.GetInstance().Status == CtrlInputCode.EStatus.PurchaseAllInPack ){
            ObjMsgBoxSimpleMessage.GetInstance().SetMessage( (int)ObjMsgBoxSimpleMessage.EMessageIndex.CodeOkEditGetAllInPack );
            Close();

        } else if( CtrlInputCode.GetInstance().Status == CtrlInputCode.EStatus.EditWordMasterRate ){
            ObjMsgBoxSimpleMessage.GetInstance().SetMessage( (int)ObjMsgBoxSimpleMessage.EMessageIndex.CodeOkEditMasterRate );
            Close();

        } else if(
            CtrlInputCode.GetInstance().Status == CtrlInputCode.EStatus.FpsDisplay ||
            CtrlInputCode.GetInstance().Status == CtrlInputCode.EStatus.SwitchBloom ||
            CtrlInputCode.GetInstance().Status == CtrlInputCode.EStatus.SubscriptionEnable ){
            ObjMsgBoxSimpleMessage.GetInstance().SetMessage( (int)ObjMsgBoxSimpleMessage.EMessageIndex.CodeOk );
            Close();
        }
    }
}
