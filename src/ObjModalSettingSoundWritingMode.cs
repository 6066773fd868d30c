/*
 * Shows the writing mode sound setting: a two-toggle group for whether alphabet voices play,
 * stored as one boolean. OnEnable preselects index 1 for true and 0 for false, and the click
 * handler saves any index above 0 as true. Close stops coroutines, reverses the overlay tween and
 * deactivates the object once the canvas fade completes.
 */
using UnityEngine;
using DG.Tweening;

public class ObjModalSettingSoundWritingMode : ObjModalBase {

    [SerializeField] private ObjToggleGroup _toggleGroupPlayAlphabetVoice;

    [SerializeField] private DOTweenAnimation _overlayImageFadeAnim;
    private static ObjModalSettingSoundWritingMode _instance = null;

    public ObjModalSettingSoundWritingMode () {}

    public static ObjModalSettingSoundWritingMode GetInstance(){
        if( ! _instance ){
            _instance = GameSystem.GetInstance().ObjModalSettingSoundWritingMode;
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
        StopAllCoroutines();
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

        int index = CtrlSaveData.GetInstance().LoadPlayAlphabetVoice() ? 1 : 0;
        _toggleGroupPlayAlphabetVoice.FirstSelectToggle( index, 0.1f );

        StartAnimButtons();
    }

    public void OnClickButtonPlayAlphabetVoice( int index ){
        // Index 0 saves false; index 1 or higher saves true, matching the 1 used for true in
        // OnEnable.
        bool isPlayAlphabetVoice = ( 0 < index ) ? true : false;
        CtrlSaveData.GetInstance().SavePlayAlphabetVoice( isPlayAlphabetVoice );
    }
}
