/*
 * Shows the sound settings: BGM, SE and voice volume, ducking and ad volume, each as a toggle
 * group whose index is converted to and from a stored value. OnEnable converts each saved value
 * back to an index and preselects the groups with delays stepping from 0.1 to 0.5 seconds. Each
 * click handler converts the index and saves it, and for BGM, SE and voice also applies it at
 * once. Two further buttons open the reading mode and writing mode sound modals.
 */
using UnityEngine;
using DG.Tweening;

public class ObjModalSettingSound : ObjModalBase {

    [SerializeField] private ObjToggleGroup _toggleGroupBgm;
    [SerializeField] private ObjToggleGroup _toggleGroupSe;
    [SerializeField] private ObjToggleGroup _toggleGroupVoice;
    [SerializeField] private ObjToggleGroup _toggleGroupDucking;
    [SerializeField] private ObjToggleGroup _toggleGroupAd;

    [SerializeField] private DOTweenAnimation _overlayImageFadeAnim;
    private static ObjModalSettingSound _instance = null;

    public ObjModalSettingSound () {}

    public static ObjModalSettingSound GetInstance(){
        if( ! _instance ){
            _instance = GameSystem.GetInstance().ObjModalSettingSound;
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

        // Volume groups use eight steps; a saved value matching none of them, 0.0 included,
        // preselects index 0.
        int indexBgm = _volumeToIndex( CtrlSaveData.GetInstance().LoadVolumeBgm() );
        int indexSe = _volumeToIndex( CtrlSaveData.GetInstance().LoadVolumeSe() );
        int indexVoice = _volumeToIndex( CtrlSaveData.GetInstance().LoadVolumeVoice() );
        int indexDucking = CtrlSaveData.GetInstance().LoadDucking() ? 1 : 0;
        int indexAd = _volumeToAdIndex( CtrlSaveData.GetInstance().LoadVolumeAd() );

        _toggleGroupBgm.FirstSelectToggle( indexBgm, 0.1f );
        _toggleGroupSe.FirstSelectToggle( indexSe, 0.2f );
        _toggleGroupVoice.FirstSelectToggle( indexVoice, 0.3f );
        _toggleGroupDucking.FirstSelectToggle( indexDucking, 0.4f );
        _toggleGroupAd.FirstSelectToggle( indexAd, 0.5f );

        StartAnimButtons();
    }

    public void OnClickButtonVolumeBgm( int index ){
        float volume = _indexToVolume( index );
        // The value is saved before CtrlSound is told to update its BGM volume; the voice handler
        // below instead assigns the volume straight to CtrlTTS.
        CtrlSaveData.GetInstance().SaveVolumeBgm( volume );
        CtrlSound.GetInstance().UpdateVolumeBgm();
    }

    public void OnClickButtonVolumeSe( int index ){
        float volume = _indexToVolume( index );
        CtrlSaveData.GetInstance().SaveVolumeSe( volume );
        CtrlSound.GetInstance().UpdateVolumeSe();
    }

    public void OnClickButtonVolumeVoice( int index ){
        float volume = _indexToVolume( index );
        CtrlSaveData.GetInstance().SaveVolumeVoice( volume );
        CtrlTTS.GetInstance().Volume = volume;
    }
    
    /// <summary>
    /// Matches the saved float against each step with Mathf.Approximately, since exact float
    /// equality could miss stored values; for example 0.4 gives index 4 and 0.6 gives 5. Anything
    /// unmatched, 0.0 included, falls through to index 0, which _indexToVolume maps back to 0.0.
    /// </summary>
    private int _volumeToIndex( float volume ){
        int index = 0;
        if( Mathf.Approximately( volume, 0.05f ) ){
            index = 1;
        } else if( Mathf.Approximately( volume, 0.1f ) ){
            index = 2;
        } else if( Mathf.Approximately( volume, 0.2f ) ){
            index = 3;
        } else if( Mathf.Approximately( volume, 0.4f ) ){
            index = 4;
        } else if( Mathf.Approximately( volume, 0.6f ) ){
            index = 5;
        } else if( Mathf.Approximately( volume, 0.8f ) ){
            index = 6;
        } else if( Mathf.Approximately( volume, 1.0f ) ){
            index = 7;
        }

        return index;
    }

    /// <summary>
    /// Inverse of _volumeToIndex for indices 0 to 7, so index 3 gives 0.2 and reading that back
    /// gives 3 again; any index outside that range returns full volume 1.0.
    /// </summary>
    private float _indexToVolume( int index ){
        float volume = 1.0f;
        switch( index ){
        case 0:
            volume = 0.0f;
            break;
        case 1:
            volume = 0.05f;
            break;
        case 2:
            volume = 0.1f;
            break;
        case 3:
            volume = 0.2f;
            break;
        case 4:
            volume = 0.4f;
            break;
        case 5:
            volume = 0.6f;
            break;
        case 6:
            volume = 0.8f;
            break;
        case 7:
            volume = 1.0f;
            break;
        default:
            break;
        }
        return volume;
    }

    public void OnClickButtonDucking( int index ){
        bool isDucking = ( 0 < index ) ? true : false;
        CtrlSaveData.GetInstance().SaveDucking( isDucking );
    }

    public void OnClickButtonObjModalSettingSoundReadingMode(){
        GameSystem.GetInstance().ObjModalSettingSoundReadingMode.Open();
    }

    public void OnClickButtonObjModalSettingSoundWritingMode(){
        GameSystem.GetInstance().ObjModalSettingSoundWritingMode.Open();
    }

    /// <summary>
    /// Index 0 stores 0.3 and index 1 stores 1.0; the value is only written to save data here.
    /// </summary>
    public void OnClickButtonVolumeAd( int index ){
        float volume = _indexToAdVolume( index );
        if( index == 0 ){
            volume = 0.3f;
        }
        CtrlSaveData.GetInstance().SaveVolumeAd( volume );
    }

    /// <summary>
    /// Only a saved value close to 0.3 selects index 0; every other value, 0.0 included, selects
    /// index 1, which maps back to 1.0.
    /// </summary>
    private int _volumeToAdIndex( float volume ){
        int index = 1;
        if( Mathf.Approximately( volume, 0.3f ) ){
            index = 0;
        }
        return index;
    }

    private float _indexToAdVolume( int index ){
        float volume = 1.0f;    // no mute
        switch( index ){
        case 0:
            volume = 0.3f;
            break;
        case 1:
            volume = 1.0f;
            break;
        default:
            break;
        }
        return volume;
    }
}
