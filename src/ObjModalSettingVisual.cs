/*
 * Shows the visual settings: visual level, brightness and screen color, each a toggle group whose
 * index is saved as is and applied through CtrlScreen. OnEnable preselects the three groups from
 * saved indices with delays of 0.1, 0.2 and 0.3 seconds. Purchasable screen colors check three
 * purchase flags. With any flag set the color is applied and saved; otherwise it is only applied
 * and the purchase message box opens.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using DG.Tweening;

public class ObjModalSettingVisual : ObjModalBase {

    [SerializeField] private ObjToggleGroup _toggleGroupVisualLevel;
    [SerializeField] private ObjToggleGroup _toggleGroupBrightnessLevel;
    [SerializeField] private ObjToggleGroup _toggleGroupScreenColor;

    [SerializeField] private DOTweenAnimation _overlayImageFadeAnim;
    private static ObjModalSettingVisual _instance = null;

    public ObjModalSettingVisual () {}

    public static ObjModalSettingVisual GetInstance(){
        if( ! _instance ){
            _instance = GameSystem.GetInstance().ObjModalSettingVisual;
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

        int index = CtrlSaveData.GetInstance().LoadVisualLevel();
        _toggleGroupVisualLevel.FirstSelectToggle( index, 0.1f );
        index = CtrlSaveData.GetInstance().LoadBrightnessLevel();
        _toggleGroupBrightnessLevel.FirstSelectToggle( index, 0.2f );
        index = CtrlSaveData.GetInstance().LoadScreenColor();
        _toggleGroupScreenColor.FirstSelectToggle( index, 0.3f );

        StartAnimButtons();
    }

    /// <summary>
    /// Brightness is saved before it is applied, while screen color is applied before it is saved;
    /// both use the raw toggle index.
    /// </summary>
    public void OnClickButtonBrightnessLevel( int index ){
        CtrlSaveData.GetInstance().SaveBrightnessLevel( index );
        CtrlScreen.GetInstance().SetBrightness( index );
    }

    public void OnClickButtonScreenColor( int index ){
        CtrlScreen.GetInstance().SetScreenColor( index );
        CtrlSaveData.GetInstance().SaveScreenColor( index );
    }

    public void OnClickButtonPurchaseScreenColor( int index ){
        if( 
            CtrlSaveData.GetInstance().LoadPurchaseScreenColorFreePass() ||
            CtrlSaveData.GetInstance().LoadPurchaseAllInPack() ||
            CtrlSaveData.GetInstance().LoadPurchaseSubscription() ){
            OnClickButtonScreenColor(index);
        } else {
            // Without a purchase the color is applied but not saved, so the stored color stays as
            // it was.
            CtrlScreen.GetInstance().SetScreenColor( index );
            ObjMsgBoxPurchaseScreenColor.GetInstance().Open();
        }
    }

    /// <summary>
    /// Selects the first screen color toggle with the same 0.3 delay as OnEnable; this method calls
    /// neither CtrlSaveData nor CtrlScreen directly.
    /// </summary>
    public void ForceResetTogglePurchaseScreenColor(){
        _toggleGroupScreenColor.FirstSelectToggle( 0, 0.3f );
    }

    public void OnClickButtonVisualLevel( int index ){
        CtrlScreen.EVisualLevel nextLevel = (CtrlScreen.EVisualLevel)index;
        // The current level is read before the new index is saved, so it is still the old level.
        // Leaving Simple calls ChangeVisualFromSimpleLevel and entering it calls
        // ChangeVisualToSimpleLevel. A change between two other levels, or from Simple to Simple,
        // calls neither.
        CtrlScreen.EVisualLevel currentLevel = CtrlScreen.GetInstance().GetCurrentVisualLevel();
        if( currentLevel == CtrlScreen.EVisualLevel.Simple ){
            if( nextLevel != CtrlScreen.EVisualLevel.Simple ){
                CtrlSimpleVisualLevel.GetInstance().ChangeVisualFromSimpleLevel();
            }
        } else {
            if( nextLevel == CtrlScreen.EVisualLevel.Simple ){
                CtrlSimpleVisualLevel.GetInstance().ChangeVisualToSimpleLevel();
            }
        }

        CtrlSaveData.GetInstance().SaveVisualLevel( index );
        CtrlScreen.GetInstance().UpdateVisualLevel();
    }
}
