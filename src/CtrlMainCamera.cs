/*
 * Controls the main camera's effects. SetBloom keeps the two bloom variants mutually exclusive. A
 * hook runs the screen explosion right after rendering when a capture is ordered. A pause blur is
 * animated with iTween, up in StartPauseBlur and back down in EndPauseBlur.
 */
using UnityEngine;
using UnityStandardAssets.CinematicEffects;	// Bloomの参照

public class CtrlMainCamera : MonoBehaviour {

	static private CtrlMainCamera _instance = null;
	[SerializeField] private CameraFilterPack_Blur_Movie		_cameraFilterPack_Blur_Movie;
	[SerializeField] private FxPro								_fxPro;
	[SerializeField] private Bloom								_bloom;
	[SerializeField] private float								_blurTargetRadius		= 300f;
	[SerializeField] private float								_blurTargetBaseScreenWidth = 540f;
	[SerializeField] private iTween.EaseType					_blurEaseType			= iTween.EaseType.easeOutCubic;
	
	// インスタンス取得
	static public CtrlMainCamera GetInstance(){
		if( !_instance ){
			// Found lazily on the object named "Main Camera", then cached.
			_instance = GameObject.Find( "Main Camera" ).GetComponent<CtrlMainCamera>();
		}
		return _instance;
	}
	
	//ブルーム(FxProでのやつ、他に２種類あるので注意)ON/OFF切り替え
	public void SetFxPro( bool enable ){
		// Works on the FxPro component found on this object at call time, not on the _fxPro field.
		FxPro fx = this.GetComponent<FxPro>();
		fx.enabled = enable;
	}

	//ブルーム(FxProでのやつ、他に２種類あるので注意)発光範囲調整
	public void SetFxProIntensity( float intensity ){
		FxPro fx = this.GetComponent<FxPro>();
		fx.BloomParams.BloomIntensity = intensity;
		fx.Init( false );
	}
	
	public bool GetFxPro(){
		FxPro fx = this.GetComponent<FxPro>();
		return fx.enabled;
	}

	//ブルーム切り替え
	public void SetBloom( bool enable ){
		_bloom.enabled = enable;
		// Turning this bloom on turns FxPro off, and turning it off turns FxPro on.
		SetFxPro( !enable );
	}

	public bool GetBloom(){
		return _bloom.enabled;
	}

    // カメラがレンダリングした直後の映像を利用する処理
    private void OnPostRender(){
        // 爆発シークエンスの実行
        if( !GameSystem.GetInstance().IsLoadFinish ){
            // Unity calls this after the camera renders; nothing happens until loading has
            // finished and a capture has been ordered.
            return;
        }
        // スクリーンキャプチャの注文があるか
        if( !CtrlExploder.GetInstance().IsCaptureOrder ){
            return;
        }
        CtrlExploder.GetInstance().ExplodeScreen();
    }

    /// <summary>
    /// 一時停止ボタンが押されたときの効果
    /// </summary>
    public void StartPauseBlur( float duration ){
        _cameraFilterPack_Blur_Movie.enabled = true;    // NOTE. 初期値は0でスタート
        // The radius scales with screen width against a 540-pixel base, so a 1080-pixel-wide
        // screen doubles 300 to 600.
        float scale = (float) Screen.width / _blurTargetBaseScreenWidth;
        float targetRadius = _blurTargetRadius * scale;
        // Stopping first cancels any running tween, such as an unfinished EndPauseBlur that would
        // otherwise disable the filter later.
        iTween.Stop( gameObject );
        // This tween has no completion callback, so the filter stays enabled at the target radius
        // until EndPauseBlur runs.
        iTween.ValueTo( gameObject, iTween.Hash( "from", 0,
                                                 "to", targetRadius,
                                                 "time", duration,
                                                 "easetype", _blurEaseType,
                                                 "onUpdate", "_updateBlur",
                                                 "onupdatetarget", gameObject ) );
    }

    /// <summary>
    /// 一時停止ボタンが押されたときの効果(ブラー演出)
    /// </summary>
    private void _updateBlur( float value ){
        // iTween calls this by the name given in the hash, so the method must keep that name.
        _cameraFilterPack_Blur_Movie.Radius = value;
    }

    /// <summary>
    /// 一時停止ボタンが押されたときの効果(ブラー演出終了)
    /// </summary>
    private void _completeBlur(){
        _cameraFilterPack_Blur_Movie.enabled = false;
    }

    /// <summary>
    /// 一時停止解除の演出
    /// </summary>
    public void EndPauseBlur( float duration ){
        iTween.Stop( gameObject );
        // Starts from the current radius so an interrupted blur fades back from where it stands,
        // and disables the filter through _completeBlur once it reaches 0.
        iTween.ValueTo( gameObject, iTween.Hash( "from", _cameraFilterPack_Blur_Movie.Radius,
                                                 "to", 0,
                                                 "time", duration,
                                                 "easetype", _blurEaseType,
                                                 "onUpdate", "_updateBlur",
                                                 "onupdatetarget", gameObject,
                                                 "oncomplete", "_completeBlur" ) );
    }
}
