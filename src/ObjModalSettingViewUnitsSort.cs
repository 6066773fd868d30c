/*
 * Lets the player choose a sort order for one of two unit lists, the view units menu or the result
 * detail menu, each with its own saved index. The entry point sets _isOpenFromViewUnitsMenu before
 * Open. OnEnable, run by SetActive, then reads the matching save key and shows or hides the
 * correct-count toggles. Clicks save straight away and set _isChange, and Close reloads the
 * matching list only if something changed.
 */
using UnityEngine;
using DG.Tweening;

public class ObjModalSettingViewUnitsSort : ObjModalBase {

    [SerializeField] private ObjToggleGroup _toggleGroupViewUnitsSort;
    
    [SerializeField] private DOTweenAnimation _overlayImageFadeAnim;
    
    [SerializeField] private ObjToggle     _toggleCorrectAsc;
    [SerializeField] private ObjToggle     _toggleCorrectDec;
    
    private static ObjModalSettingViewUnitsSort _instance = null;

    /// <summary>
    /// Set by a toggle click during this opening and cleared by Open and Close, so the list is
    /// reloaded at most once per opening.
    /// </summary>
    private bool _isChange;
    /// <summary>
    /// Starts true, so a plain Open call without an entry point takes the view units menu path.
    /// </summary>
    private bool _isOpenFromViewUnitsMenu = true;
    
    public ObjModalSettingViewUnitsSort () {}

    public static ObjModalSettingViewUnitsSort GetInstance(){
        if( ! _instance ){
            _instance = GameSystem.GetInstance().ObjModalSettingViewUnitsSort;
        }
        return _instance;
    }

    public void OnClickButtonClose(){
        Close();
    }
    
    public void OpenFromViewUnitsMenu(){
        _isOpenFromViewUnitsMenu = true;
        Open();
    }
    
    public void OpenFromResultMenu(){
        _isOpenFromViewUnitsMenu = false;
        Open();
    }

    public override void Open(){
        base.Open();
        this.gameObject.SetActive( true );
        StopAllCoroutines();
        
        _isChange = false;
    }

    public override void Close(){
        // The saved index is read back and cast to ESortOrder, so saved indices must line up with
        // the enum values.
        if( _isChange == true ){
            
            // Update
            ObjMenuViewUnits.ESortOrder sortOrder = ObjMenuViewUnits.ESortOrder.Normal;
            if( _isOpenFromViewUnitsMenu == true ){
                sortOrder = (ObjMenuViewUnits.ESortOrder)CtrlSaveData.GetInstance().LoadViewUnitsSortOrder();
                ObjMenuViewUnits.GetInstance().ReloadData( sortOrder );
            } else {
                sortOrder = (ObjMenuViewUnits.ESortOrder)CtrlSaveData.GetInstance().LoadMenuResultViewUnitsSortOrder();
                ObjMenuResultDetail.GetInstance().ReloadData( sortOrder );
            }
        }
        
        _isChange = false;
        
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

        int index = 0;
        if( _isOpenFromViewUnitsMenu == true ){
            index = CtrlSaveData.GetInstance().LoadViewUnitsSortOrder();
            _toggleCorrectAsc.gameObject.SetActive( false );
            _toggleCorrectDec.gameObject.SetActive( false );
            // In the view units menu path a saved index above 4 falls back to 0; for example, a
            // saved 6 selects the first toggle. The result menu path uses its saved index
            // unchecked.
            if( 4 < index ){
                index = 0;
            }
        } else {
            index = CtrlSaveData.GetInstance().LoadMenuResultViewUnitsSortOrder();
            _toggleCorrectAsc.gameObject.SetActive( true );
            _toggleCorrectDec.gameObject.SetActive( true );
        }

        _toggleGroupViewUnitsSort.FirstSelectToggle( index, 0.1f );

        StartAnimButtons();
    }

    public void OnClickViewUnitsSort( int index ){
        if( _isOpenFromViewUnitsMenu == true ){
            CtrlSaveData.GetInstance().SaveViewUnitsSortOrder( index );
        } else {
            CtrlSaveData.GetInstance().SaveMenuResultViewUnitsSortOrder( index );
        }
        
        _isChange = true;
    }
}
