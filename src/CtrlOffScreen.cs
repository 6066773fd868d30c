/*
 * Renders the scene through an off-screen camera into a screen-sized render texture that a raw
 * image displays, and drives two blur filters on that camera. The radial blur switches on at a
 * fixed intensity and fades to zero with a DOTween tween, either on request or from a timer
 * coroutine. The pause blur grows its radius with an iTween value tween routed through
 * _updateBlur, then fades out the same way before _completeBlur disables it. Both blurs do nothing
 * unless the screen is at the default visual level. A low frame-rate sample turns the pause blur
 * off permanently.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// オフスクリーンの処理.
/// </summary>
public class CtrlOffScreen : MonoBehaviour
{
	private static CtrlOffScreen _instance = null;

	[SerializeField] private UnityEngine.Camera _offScreenCamera;
	[SerializeField] private CtrlShakeCamera _ctrlShakeCamera;
	[SerializeField] private UnityEngine.UI.RawImage _rawImageOffScreen;

	[SerializeField] private float _blurEndDuration = 0.5f;
	[SerializeField] private Ease _blurEndEaseType = Ease.OutCubic;
	[SerializeField] private float _blurIntensity = 0.125f;
	[SerializeField] private float _blurTargetRadius = 300;
	[SerializeField] private float _blurTargetBaseScreenWidth = 540;
	[SerializeField] private iTween.EaseType _blurEaseType = iTween.EaseType.easeOutCubic;

	[SerializeField] private float _startDuration = 0.5f;
	[SerializeField] private float _endDuration = 0.2f;

	[SerializeField] [Header("メニューにポーズブラーをかける際のFPSボーダー値")] private float _borderFpsPauseBlur = 50;
	[SerializeField] [Header("メニュー中のポーズブラー中断の際のFPSボーダー値")] private float _borderForceStopFpsPauseBlur = 30;

	[SerializeField] private CameraFilterPack_Blur_Radial_Fast _cameraFilterPack_Blur_Radial_Fast;
	[SerializeField] private CameraFilterPack_Blur_Movie _cameraFilterPack_Blur_Movie;

	private bool _borderForceStopPauseBlur = false;
	private bool _isEndPauseBlur = false;
	private Coroutine _coroutinePauseBlur;

	private System.Collections.IEnumerator _coroutineRadialBlur;

	public static CtrlOffScreen GetInstance()
	{
		// The lookup assumes an object named OffScreenCamera carrying this component exists, and
		// the result is cached after the first call.
		if(!_instance) { _instance = GameObject.Find("OffScreenCamera").GetComponent<CtrlOffScreen>(); }
		return _instance;
	}

	/// <summary>
	///  オフスクリーンカメラを取得する.
	/// </summary>
	/// <value>The off screen camera.</value>
	public static Camera OffScreenCamera
	{ get{ return GetInstance()._offScreenCamera; } }

	/// <summary>
	/// カメラシェイクの制御.
	/// </summary>
	/// <value>The ctrl shake camera.</value>
	public static CtrlShakeCamera CtrlShakeCamera {
		get
		{ 
			// When the serialized field is empty, it is filled from the off-screen camera on first
			// access.
			if(null == GetInstance()._ctrlShakeCamera){
				GetInstance()._ctrlShakeCamera = OffScreenCamera.GetComponent<CtrlShakeCamera> ();
			}
			return GetInstance()._ctrlShakeCamera;
		}
	}

	/// <summary>
	/// ラジアルブラーをスタートする.
	/// 指定の時間後に自動リジェクト.
	/// </summary>
	public void StartRadialBlur(float duration)
	{
		// Stopping the previous timer first means each call restarts the countdown, so the blur
		// ends duration seconds after the latest call.
		this.CleanCoroutineRadialBlur();
		_coroutineRadialBlur = this._radialBlur(duration);
		StartCoroutine(_coroutineRadialBlur);
		GetInstance().StartRadialBlur();
	}

	private System.Collections.IEnumerator _radialBlur(float duration)
	{
		yield return new WaitForSeconds(duration);
		GetInstance().EndRadialBlur();
		_coroutineRadialBlur = null;
		yield return null;
	}

	public void CleanCoroutineRadialBlur()
	{
		if(null != _coroutineRadialBlur)
		{
			this.StopCoroutine(_coroutineRadialBlur);
		}
	}

	public void StartRadialBlur()
	{
		//パフォーマンスレベル1の場合は、なにもしない.
		if(false == CtrlScreen.GetInstance().IsDefaultCurrentVisualLevel())
		{ return; }

		// Killing tweens that target this object cancels a running fade-out, whose completion
		// callback would otherwise disable the filter again.
		DG.Tweening.DOTween.Kill(this.gameObject, false);

		_cameraFilterPack_Blur_Radial_Fast.enabled = true;
		_cameraFilterPack_Blur_Radial_Fast.Intensity = _blurIntensity;
	}

	public void EndRadialBlur()
	{
		//パフォーマンスレベル1の場合は、なにもしない.
		if(false == CtrlScreen.GetInstance().IsDefaultCurrentVisualLevel())
		{ return; }

		this.EndRadialBlur(_blurEndDuration, _blurEndEaseType);
	}

	public void EndRadialBlur(float duration, DG.Tweening.Ease ease)
	{
		// The fade always starts from the configured intensity rather than the current value.
		_cameraFilterPack_Blur_Radial_Fast.Intensity = _blurIntensity;

		DOTween.To(() => {
			return this._cameraFilterPack_Blur_Radial_Fast.Intensity;
		}, value => {
			this._cameraFilterPack_Blur_Radial_Fast.Intensity = value;
		}, 0, duration).SetTarget(this.gameObject).SetEase(ease).OnComplete(()=>{
			_cameraFilterPack_Blur_Radial_Fast.enabled = false;
		});
	}

	private void Awake()
	{
		this.SetOffScreenRenderTexture();
	}

	private void Start()
	{
		_cameraFilterPack_Blur_Radial_Fast = _offScreenCamera.gameObject.GetComponent<CameraFilterPack_Blur_Radial_Fast>();
	}

	/// <summary>
	/// 画面比に合わせた(物理)レンダーテクスチャを生成し、カメラにセットする.
	/// </summary>
	public void SetOffScreenRenderTexture()
	{
		int width = Screen.width; int height = Screen.height;
		RenderTexture renderTexture = new RenderTexture(width, height, 24);
		_offScreenCamera.targetTexture = renderTexture;
		this._rawImageOffScreen.gameObject.SetActive(true);
		_rawImageOffScreen.texture = renderTexture;
	}

	public void StartPauseBlur()
	{
		//パフォーマンスレベル1の場合は、なにもしない.
		if(false == CtrlScreen.GetInstance().IsDefaultCurrentVisualLevel())
		{ return; }

		// Nothing in this class clears this flag, so one slow sample disables the pause blur for
		// good.
		if (_borderForceStopPauseBlur) { return; }

		float fps = CtrlScreen.GetInstance().GetFps();
		CtrlScreen.GetInstance().ResetFps();
		Debug.Log("[ms020] CtrlOffScreen fps : " + fps + " borderFpsPauseBlur : " + _borderFpsPauseBlur);
		// With the default border of 50, a sample of 45 fps sets the stop flag and skips the blur.
		if(_borderFpsPauseBlur > fps)
		{
			_borderForceStopPauseBlur = true;
			Debug.Log("[ms020] CtrlOffScreen borderFpsPauseBlur > fps = skip : " + _borderFpsPauseBlur);
			return;
		}
		// Stops only an earlier pause-blur start, so a running radial-blur timer still ends its blur.
		if (null != _coroutinePauseBlur) { StopCoroutine(_coroutinePauseBlur); }
		_coroutinePauseBlur = StartCoroutine(_startPauseBlur(_startDuration));
	}

	private System.Collections.IEnumerator _startPauseBlur(float duration)
	{
		// Skips if the blur is already on and not fading out, so the radius is not restarted from
		// zero; a blur that is fading out grows again.
		if (_cameraFilterPack_Blur_Movie.enabled && false == _isEndPauseBlur) { yield break; }
		_isEndPauseBlur = false;
		_cameraFilterPack_Blur_Movie.enabled = true;

		// With the defaults, a screen 1080 pixels wide gives a rate of 2, so the 300 target radius
		// becomes 600.
		float rate = Screen.width / _blurTargetBaseScreenWidth;
		float radius = _blurTargetRadius * rate;
		float delay = 0.5f;

		iTween.Stop(this.gameObject);
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from", 0, 
			"to"	, radius,
			"time"	, duration,
			"delay", 0.5f,
			"easetype", this._blurEaseType,
			"onUpdate"	, "_updateBlur",
			"onupdatetarget", this.gameObject ));

		// Waiting out the tween's half-second delay and then sampling for 0.1 seconds measures the
		// frame rate while the blur is growing.
		yield return new WaitForSeconds (delay);
		CtrlScreen.GetInstance().ResetFps();
		yield return new WaitForSeconds (0.1f);
		float fps = CtrlScreen.GetInstance().GetFps();
		Debug.Log("[ms020] CtrlOffScreen fps : " + fps + " borderForceStopFpsPauseBlur : " + _borderForceStopFpsPauseBlur);
		if(_borderForceStopFpsPauseBlur > fps)
		{
			_borderForceStopPauseBlur = true;
			Debug.Log("[ms020] CtrlOffScreen borderForceStopFpsPauseBlur > fps = skip : " + _borderForceStopFpsPauseBlur);
			iTween.Stop(this.gameObject);
			// Half the end duration, which is 0.1 s with the default 0.2, clears the blur quickly
			// when the device cannot keep up.
			this.EndPauseBlur(_endDuration * 0.5f);
		}
		yield break;
	}

	private void _updateBlur(float value)
	{
		_cameraFilterPack_Blur_Movie.Radius = value;
	}

	private void _completeBlur()
	{
		_cameraFilterPack_Blur_Movie.enabled = false;
	}

	public void EndPauseBlur()
	{
		if (false == _cameraFilterPack_Blur_Movie.enabled) { return; }
		this.EndPauseBlur(_endDuration);
	}

	public void EndPauseBlur(float duration)
	{
		if (false == _cameraFilterPack_Blur_Movie.enabled) { return; }
		// Stopping the start coroutine keeps its frame-rate check from acting after the fade-out
		// begins, and _isEndPauseBlur lets a later start grow the blur again.
		if (null != _coroutinePauseBlur) { StopCoroutine(_coroutinePauseBlur); }
		_isEndPauseBlur = true;
		iTween.Stop(this.gameObject);
		// Starting from the current radius lets a fade that begins mid-growth continue downward
		// smoothly, and the filter is disabled only on completion.
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from", _cameraFilterPack_Blur_Movie.Radius,
			"to", 0,
			"delay", 0.5f,
			"time"	, duration,
			"easetype", this._blurEaseType,
			"onUpdate"	, "_updateBlur",
			"onupdatetarget", this.gameObject, 
			"oncomplete", "_completeBlur"));
	}
}
