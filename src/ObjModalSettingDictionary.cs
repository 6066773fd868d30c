/*
 * Lets the player pick a dictionary site and an example site, each as a toggle group whose index
 * is stored through CtrlSaveData. Open activates the object, and OnEnable then fades in,
 * preselects both groups from the saved indices and starts the button animations. Close fades out
 * and deactivates the object only when the fade finishes. Toggle clicks save at once, so nothing
 * is applied on close.
 */
using UnityEngine;
using DG.Tweening;

public class ObjModalSettingDictionary : ObjModalBase {

    [SerializeField] private ObjToggleGroup _toggleGroupDictionary;
    [SerializeField] private ObjToggleGroup _toggleGroupExample;

    [SerializeField] private DOTweenAnimation _overlayImageFadeAnim;
    private static ObjModalSettingDictionary _instance = null;

    public ObjModalSettingDictionary () {}

    public static ObjModalSettingDictionary GetInstance(){
        // Unity's bool test treats a destroyed object as missing too, so in that case the instance
        // is fetched again from GameSystem.
        if( ! _instance ){
            _instance = GameSystem.GetInstance().ObjModalSettingDictionary;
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

        int index = CtrlSaveData.GetInstance().LoadWordSiteDictionary();
        _toggleGroupDictionary.FirstSelectToggle( index, 0.1f );

        index = CtrlSaveData.GetInstance().LoadWordSiteExample();
        _toggleGroupExample.FirstSelectToggle( index, 0.2f );

        StartAnimButtons();
    }

    public void OnClickDictionary( int index ){
        CtrlSaveData.GetInstance().SaveWordSiteDictionary( index );
    }

    public void OnClickExample( int index ){
        CtrlSaveData.GetInstance().SaveWordSiteExample( index );
    }
}
