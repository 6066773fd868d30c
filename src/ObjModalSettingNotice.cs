/*
 * Shows the notification setting as a two-toggle group backed by one saved boolean. OnEnable maps
 * the saved flag to index 1 for true and 0 for false before preselecting. The click handler maps
 * back, treating any index above 0 as on. Open stops earlier coroutines before restarting the
 * one-frame _open coroutine; Close fades out and deactivates in the fade callback.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ObjModalSettingNotice : ObjModalBase {

    [SerializeField] private ObjToggleGroup _toggleGroup;

    [SerializeField] private DOTweenAnimation _overlayImageFadeAnim;
    private static ObjModalSettingNotice _instance = null;

    public ObjModalSettingNotice () {}

    public static ObjModalSettingNotice GetInstance(){
        if( ! _instance ){
            _instance = GameSystem.GetInstance().ObjModalSettingNotice;
        }
        return _instance;
    }

    public void OnClickButtonClose(){
        Close();
    }

    public override void Open(){
        base.Open();
        this.gameObject.SetActive( true );
        StopAllCoroutines();
        StartCoroutine( _open() );
    }

    private IEnumerator _open(){
        yield return null;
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

        bool isNotice = CtrlSaveData.GetInstance().LoadNotice();
        int idx = 0;
        if( isNotice == true ){
            idx = 1;
        }
        _toggleGroup.FirstSelectToggle( idx, 0.1f );

        StartAnimButtons();
    }

    public void OnClickButtonNotice( int index ){
        bool isNotice = false;
        // Only an index of 0 or below means off; for example index 1 saves true and index 0 saves
        // false.
        if( 0  < index ){
            isNotice = true;
        }
        CtrlSaveData.GetInstance().SaveNotice( isNotice );
    }
}
