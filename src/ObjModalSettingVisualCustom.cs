/*
 * Shows the custom visual settings: seven on/off toggle groups for bloom, blur, particles, UI
 * effects, screen breaking, word breaking and the moon, each stored as one boolean. OnEnable maps
 * each saved flag to index 1 for true and 0 for false and preselects the groups one after another.
 * Each click handler saves any index above 0 as true; the handlers only write save data.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using DG.Tweening;

public class ObjModalSettingVisualCustom : ObjModalBase {

    [SerializeField] private ObjToggleGroup _toggleGroupBloom;
    [SerializeField] private ObjToggleGroup _toggleGroupBlur;
    [SerializeField] private ObjToggleGroup _toggleGroupParticle;
    [SerializeField] private ObjToggleGroup _toggleGroupUiEffect;
    [SerializeField] private ObjToggleGroup _toggleGroupBreakScreen;
    [SerializeField] private ObjToggleGroup _toggleGroupBreakWord;
    [SerializeField] private ObjToggleGroup _toggleGroupVisibleMoon;

    [SerializeField] private DOTweenAnimation _overlayImageFadeAnim;

    private static ObjModalSettingVisualCustom _instance = null;

    public ObjModalSettingVisualCustom () {}

    public static ObjModalSettingVisualCustom GetInstance(){
        if( ! _instance ){
            _instance = GameSystem.GetInstance().ObjModalSettingVisualCustom;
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

    /// <summary>
    /// The object stays active until the CanvasFader callback, so the fade-out is visible before
    /// deactivation.
    /// </summary>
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

        // Each group's preselect starts one interval after the previous one, so the seven groups
        // get 0.1, 0.2 and so on up to 0.7 seconds, with the moon group last.
        float delay = 0.1f;
        float interval = 0.1f;

        // Index 1 means on and 0 means off in every group, matching the 0 < index test in the
        // click handlers.
        int index = 0;
        index = CtrlSaveData.GetInstance().LoadBloom() ? 1 : 0;
        _toggleGroupBloom.FirstSelectToggle( index, delay );
        delay += interval;

        index = CtrlSaveData.GetInstance().LoadBlur() ? 1 : 0;
        _toggleGroupBlur.FirstSelectToggle( index, delay );
        delay += interval;

        index = CtrlSaveData.GetInstance().LoadParticle() ? 1 : 0;
        _toggleGroupParticle.FirstSelectToggle( index, delay );
        delay += interval;

        index = CtrlSaveData.GetInstance().LoadUiEffect() ? 1 : 0;
        _toggleGroupUiEffect.FirstSelectToggle( index, delay );
        delay += interval;

        index = CtrlSaveData.GetInstance().LoadBreakScreen() ? 1 : 0;
        _toggleGroupBreakScreen.FirstSelectToggle( index, delay );
        delay += interval;

        index = CtrlSaveData.GetInstance().LoadBreakWord() ? 1 : 0;
        _toggleGroupBreakWord.FirstSelectToggle( index, delay );
        delay += interval;

        index = CtrlSaveData.GetInstance().LoadVisibleMoon() ? 1 : 0;
        _toggleGroupVisibleMoon.FirstSelectToggle( index, delay );

        StartAnimButtons();
    }

    public void OnClickButtonBloom( int index ){
        // Index 0 saves false and any higher index saves true; the handlers below follow the same
        // rule.
        CtrlSaveData.GetInstance().SaveBloom( ( 0 < index ) ? true : false );
    }

    public void OnClickButtonBlur( int index ){
        CtrlSaveData.GetInstance().SaveBlur( ( 0 < index ) ? true : false );
    }

    public void OnClickButtonParticle( int index ){
        CtrlSaveData.GetInstance().SaveParticle( ( 0 < index ) ? true : false );
    }

    public void OnClickButtonBreakWord( int index ){
        CtrlSaveData.GetInstance().SaveBreakWord( ( 0 < index ) ? true : false );
    }

    public void OnClickButtonUiEffect( int index ){
        CtrlSaveData.GetInstance().SaveUiEffect( ( 0 < index ) ? true : false );
    }

    public void OnClickButtonBreakScreen( int index ){
        CtrlSaveData.GetInstance().SaveBreakScreen( ( 0 < index ) ? true : false );
    }

    public void OnClickButtonVisibleMoon( int index ){
        CtrlSaveData.GetInstance().SaveVisibleMoon( ( 0 < index ) ? true : false );
    }
}
