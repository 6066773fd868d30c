/*
 * Shows one reading mode setting, the voice timing, chosen from six toggles and stored as a float.
 * OnEnable converts the saved float to an index and preselects the group, and the click handler
 * converts the index back and saves it. The two private methods are inverses over indices 0 to 5.
 */
using UnityEngine;
using DG.Tweening;

public class ObjModalSettingSoundReadingMode : ObjModalBase {

    [SerializeField] private ObjToggleGroup _toggleGroupVoiceTiming;

    [SerializeField] private DOTweenAnimation _overlayImageFadeAnim;
    private static ObjModalSettingSoundReadingMode _instance = null;

    public ObjModalSettingSoundReadingMode () {}

    public static ObjModalSettingSoundReadingMode GetInstance(){
        if( ! _instance ){
            _instance = GameSystem.GetInstance().ObjModalSettingSoundReadingMode;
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

        int index = _timingToIndex( CtrlSaveData.GetInstance().LoadTimingVoice() );
        _toggleGroupVoiceTiming.FirstSelectToggle( index, 0.1f );

        StartAnimButtons();
    }

    public void OnClickButtonVoiceTiming( int index ){
        float timing = _indexTotiming( index );
        CtrlSaveData.GetInstance().SaveTimingVoice( timing );
    }

    /// <summary>
    /// Indices 0 to 4 give 0, 0.5, 1, 2 and 3; every other index, 5 included, gives -1. For
    /// example, index 3 stores 2.0.
    /// </summary>
    private float _indexTotiming( int index ){
        float timing = 0.0f;
        switch( index ){
        case 0:
            timing = 0.0f;
            break;
        case 1:
            timing = 0.5f;
            break;
        case 2:
            timing = 1.0f;
            break;
        case 3:
            timing = 2.0f;
            break;
        case 4:
            timing = 3.0f;
            break;
        default:
            timing = -1.0f;
            break;
        }
        return timing;
    }

    /// <summary>
    /// Uses Mathf.Approximately for each step; -1 maps to index 5, and any value matching no step,
    /// 0.0 included, maps to index 0. So saving index 5 stores -1, and reopening selects index 5
    /// again.
    /// </summary>
    private int _timingToIndex( float timing ){
        int index = 0;
        if( Mathf.Approximately( timing, 0.5f ) ){
            index = 1;
        } else if( Mathf.Approximately( timing, 1.0f ) ){
            index = 2;
        } else if( Mathf.Approximately( timing, 2.0f ) ){
            index = 3;
        } else if( Mathf.Approximately( timing, 3.0f ) ){
            index = 4;
        } else if( Mathf.Approximately( timing, -1.0f ) ){
            index = 5;
        }
        return index;
    }
}
