/*
 * Shows the restore modal with the shared fade behaviour. Open activates the object and restarts
 * the one-frame _open coroutine. OnEnable restarts the overlay tween, fades the canvas in and
 * starts the button animations. Close plays the overlay backwards and deactivates the object once
 * the CanvasFader callback fires.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class ObjModalSettingRestore : ObjModalBase {

    [SerializeField] private DOTweenAnimation _overlayImageFadeAnim;
    private static ObjModalSettingRestore _instance = null;

    public ObjModalSettingRestore () {}

    public static ObjModalSettingRestore GetInstance(){
        if( ! _instance ){
            _instance = GameSystem.GetInstance().ObjModalSettingRestore;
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

        // Deactivation waits for the fade callback instead of happening here, so the fade-out
        // stays visible.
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

    public void OnClickButtonRestore(){
    }
}
