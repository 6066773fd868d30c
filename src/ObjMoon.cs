/*
 * Drives the moon effect. Each Update clamps BarProgress to 0..1 and passes it to CtrlBg's
 * background colour rate. It then writes the inspector float fields into the moon shader on the
 * material of the SpriteRenderer or the Image; CallUpdate and SetDisplay can force this outside
 * the frame loop. OnEnable and Update switch between a ForceMaterial and a temporary material
 * built from the shader, coordinated by the ShaderChange flag. An Animator handles the title,
 * clear and in-game states, while DOTween tweens move and scale the moon relative to the position
 * and scale recorded in Start. Most of this is skipped when CtrlScreen reports the simple visual
 * level.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// ゲーム中の月のエフェクト
/// </summary>
[ExecuteInEditMode]
[System.Serializable]
public class ObjMoon : MonoBehaviour
{
    /// <summary>
    /// When assigned, this replaces the temporary material, and its shader is overwritten with the
    /// moon shader in OnEnable and Update.
    /// </summary>
    [HideInInspector]
	public Material ForceMaterial;
	/// <summary>
	/// Gates the per-frame shader writes in Update; OnEnable sets it to true whenever no
	/// ForceMaterial is assigned.
	/// </summary>
	[HideInInspector]
	public bool ActiveChange = true;

	/// <summary>
	/// Sent to the shader inverted, as 1 minus the field, so the default of 1 writes 0 to _Alpha.
	/// </summary>
	[HideInInspector]
	[Range(0f, 1f)] public float _Alpha = 1f;
	/// <summary>
	/// _Value2 and _Value3 are also sent inverted: their defaults of 0.975 and 0.5 write 0.025 and
	/// 0.5.
	/// </summary>
	[HideInInspector]
	[Range(0f, 1f)] public float _Value2 = 0.975f;
	[HideInInspector]
	[Range(0f, 0.5f)] public float _Value3 = 0.5f;
	[HideInInspector]
	[Range(0f, 1f)] public float _Value4 = 1f;

	/// <summary>
	/// Clamped to 0..1 in Update, then sent unchanged both to the background colour rate and to the
	/// shader's _Value1.
	/// </summary>
	[HideInInspector]
	[Range(0f, 1f)] public float BarProgress;
	[HideInInspector]
	[Range(0f, 1f)] public float _Value5;
	/// <summary>
	/// 0 means Update is waiting for a ForceMaterial to appear and will apply it. 1 means
	/// ForceMaterial is applied; if it is later cleared, Update builds a new temporary material and
	/// returns the flag to 0.
	/// </summary>
	[HideInInspector]
	public int ShaderChange = 0;

    static ObjMoon _instance = null;


	private const string _shaderName = "ms020/MoonShader";
	private Material tempMaterial;
	/// <summary>
	/// Created once with Sprites/Default in OnEnable. OnDisable, and OnDestroy in edit mode, put it
	/// back on the renderer or the Image.
	/// </summary>
	private Material defaultMaterial;
	private Shader _shader;
	private Image CanvasImage;

	private SpriteRenderer _spriteRendererComponent;
	private Image _imageComponent;
	private Renderer _rendererComponent;

	// 登り
	[SerializeField]
	private DOTweenAnimation _animationMove;
	// 拡大
	[SerializeField]
	private DOTweenAnimation _animationScale;

	[SerializeField]
	private Animator _animatorController;
	public int _graphIndex;

    // シェーダーのプロパティID
    int _property_Alpha;
    /// <summary>
    /// Property IDs are cached in Awake so the per-frame SetFloat calls skip string lookups.
    /// </summary>
    int _property_Value1;
    int _property_Value2;
    int _property_Value3;
    int _property_Value4;
    int _property_Value5;
    /// <summary>
    /// Blocks repeated title triggers; Awake and ClearAnimation reset it.
    /// </summary>
    bool _isStartTitleAnimation;
    // 元座標
    Vector3 _basePos;
    /// <summary>
    /// _basePos and _baseScale are captured in Start. The rise tween targets them, and
    /// ClearBigMoonAnimation restores them.
    /// </summary>
    Vector3 _baseScale;

    /// <summary>
    /// The rise animation snaps to this position and scale, then tweens back to the base values
    /// over the duration with the chosen ease.
    /// </summary>
    [SerializeField]
    [Header("登りアニメーション 開始座標")]
    Vector3 _riseAnimationStartPos = new Vector3(0,3.3f,0);
    [SerializeField]
    [Header("登りアニメーション 開始スケール")]
    Vector3 _riseAnimationStartScale = new Vector3(1.4f,1.4f,1.4f);
    [SerializeField]
    [Header("登りアニメーション 時間")]
    float _riseAnimationDuration = 6;
    [SerializeField]
    [Header("登りアニメーション Ease")]
    Ease _riseAnimationEase = Ease.OutQuad;

    /// <summary>
    /// A negative value makes the getter compute the hash on its next call.
    /// </summary>
    int _inGameAnimationStateNameHash = -1;



    /// <summary>
    /// シングルトンを返す
    /// </summary>
    /// <returns></returns>
    public static ObjMoon GetInstance()
    {
        if (!_instance)
        {
            // The first call needs an active scene object named ObjMoon, because GameObject.Find
            // only returns active objects.
            _instance = GameObject.Find("ObjMoon").GetComponent<ObjMoon>();
        }
        return _instance;
    }

	/// <summary>
	/// SpriteRendererコンポーネント
	/// </summary>
	/// <value>The sprite renderer component.</value>
	public SpriteRenderer SpriteRendererComponent
	{
		get
		{
			if (null == _spriteRendererComponent) {
				_spriteRendererComponent = gameObject.GetComponent<SpriteRenderer> ();	
			}
			return _spriteRendererComponent;
		}
	}

    /// <summary>
    /// ゲーム中のアニメーションのステートの名前のハッシュを返す
    /// </summary>
    /// <value>The in game animator state name hash.</value>
    public int InGameAnimationStateNameHash
    {
        get
        {
            if (0 > _inGameAnimationStateNameHash)
            {
                _inGameAnimationStateNameHash = Animator.StringToHash("isInGame");
            }
            return _inGameAnimationStateNameHash;
        }
    }



	/// <summary>
	/// アウェイク
	/// </summary>
	void Awake()
	{
        _isStartTitleAnimation = false;
        _property_Alpha = Shader.PropertyToID("_Alpha");
        _property_Value1 = Shader.PropertyToID("_Value1");
        _property_Value2 = Shader.PropertyToID("_Value2");
        _property_Value3 = Shader.PropertyToID("_Value3");
        _property_Value4 = Shader.PropertyToID("_Value4");
        _property_Value5 = Shader.PropertyToID("_Value5");

		// Both component types are cached. When a SpriteRenderer exists, material writes go
		// through the generic Renderer fetched below; otherwise they go through the Image.
		_imageComponent = gameObject.GetComponent<Image>();
        _spriteRendererComponent = gameObject.GetComponent<SpriteRenderer>();
        _rendererComponent = GetComponent<Renderer>();
		if (_imageComponent != null)
		{
			CanvasImage = _imageComponent;
		}

        // This one shader is reused for every temporary material and is forced onto ForceMaterial.
        _shader = Shader.Find(_shaderName);
	}

	/// <summary>
	/// 開始時処理
	/// </summary>
	void Start()
	{
		// セットアップいらない
		ShaderChange = 0;

		// 元座標記録
		_basePos = transform.position;
		_baseScale = transform.localScale;
	}


	/// <summary>
	/// 表示をセットする
	/// </summary>
	/// <param name="isDisplay">true/表示。</param>
	public void SetDisplay(bool isDisplay)
	{
        SpriteRendererComponent.enabled = isDisplay;
		if (isDisplay)
		{
			// On show, the in-game animation is rewound to its start and the shader values are
			// pushed at once instead of on the next frame.
			SetInGameAnimationRate(0f);
			Update();
		}
	}

	/// <summary>
	/// タイトルアニメーションを開始する
	/// </summary>
	public void StartTitleAnimation()
	{
        // アニメーション中ならすぐ帰る
        if (_isStartTitleAnimation)
        {
            return;
        }


        // アニメーター開始
        _animatorController.ResetTrigger("isClear");
        // Resetting isClear first keeps a pending clear trigger from firing after the title state
        // starts.
        _animatorController.SetTrigger("isStartTitle");

        _isStartTitleAnimation = true;
	}

	/// <summary>
	/// 大きくする月のアニメーションを開始する
	/// </summary>
	public void StartBigMoonAnimation()
	{
		// Restarts both DOTweenAnimation components from their beginning; ClearBigMoonAnimation
		// rewinds them and resets the transform.
		_animationMove.DORestart (false);
		_animationScale.DORestart (false);
	}

	/// <summary>
	/// 大きくする月のアニメーションをクリアする
	/// </summary>
	public void ClearBigMoonAnimation()
	{
		_animationMove.DORewind();
		_animationScale.DORewind();
		// Besides the rewind, position and scale are written back directly to the values recorded
		// in Start.
		transform.position = _basePos;
		transform.localScale = _baseScale;
	}


	/// <summary>
	/// 登る月のアニメーションをクリアする
    ///  Titleのselectendに呼ばれる
	/// </summary>
	public void ClearBigMoonRiseAnimation()
	{
        // すべての id: gameobject アニメーションをkill
        DOTween.Kill(gameObject, complete: false);
	}

	/// <summary>
	/// 登る月のアニメーションを開始する
	/// </summary>
	public void StartBigMoonRiseAnimation()
	{
        // 座標、スケールを開始地点に移動
        transform.position = _riseAnimationStartPos;
        transform.localScale = _riseAnimationStartScale;

        // 座標移動 tweenアニメ
        Tween moveTween = gameObject.transform.DOMove(_basePos, _riseAnimationDuration)
            .SetTarget(gameObject).SetEase(_riseAnimationEase);
        // Both tweens target the GameObject, so ClearBigMoonRiseAnimation's Kill on that target
        // stops them where they are instead of jumping to their end values.
        moveTween.Play();

        // スケール変更 tweenアニメ
        Tween scaleTween = gameObject.transform.DOScale(_baseScale, _riseAnimationDuration)
            .SetTarget(gameObject).SetEase(_riseAnimationEase);
        scaleTween.Play();
	}

	/// <summary>
	/// アニメーションをクリアモードに変更する
	/// </summary>
	public void ClearAnimation()
	{
        // シンプル演出なら抜ける
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
        {
            return;
        }

		// アニメーション開始フラグを戻す
        _isStartTitleAnimation = false;

		// アニメーター開始
		_animatorController.SetTrigger("isClear");
	}

	/// <summary>
	/// ゲーム中のアニメーションを開始する
	/// </summary>
	public void InGameAnimation()
    {
        // シンプル演出なら抜ける
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
        {
            return;
        }

		// アニメーター開始
        _animatorController.ResetTrigger("isClear");
		// The trigger is set through the cached hash of isInGame.
		_animatorController.SetTrigger(InGameAnimationStateNameHash);
	}

    /// <summary>
    /// ゲーム中のアニメーションを開始する
    /// </summary>
    /// <param name="rate">Rate.</param>
    public void SetInGameAnimationRate(float rate)
    {
        // シンプル演出なら抜ける
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
        {
            return;
        }

        // Jumps layer 0 to the named state at a normalized time, where 0 is the start of the clip
        // and 1 its end.
        _animatorController.Play("ObjMoonInGameAnimation", 0, rate);
    }

	/// <summary>
	/// 更新処理を呼び出す
	/// </summary>
	public void CallUpdate()
	{
		Update ();
	}


	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
        // シンプル演出なら抜ける
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
        {
            return;
        }

		if (_imageComponent != null && CanvasImage == null)
		{
			CanvasImage = _imageComponent;
		}

		// Example: 1.3 becomes 1 and -0.2 becomes 0, so the background rate and _Value1 both stay
		// within 0..1.
		if (BarProgress > 1)
		{
			BarProgress = 1;
		}

		if (BarProgress < 0)
		{
			BarProgress = 0;
		}

		CtrlBg.GetInstance ().SetBgColorRate (BarProgress);

		if (ShaderChange == 0)
		{
			if (ForceMaterial != null)
			{
				// 変更
				ShaderChange = 1;
				// 一時マテリアルを消す
				if (tempMaterial != null)
				{
					// DestroyImmediate is used because this component also runs in edit mode,
					// where Destroy is not allowed.
					DestroyImmediate(tempMaterial);
				}
				// マテリアルをセットアップする
				if (_spriteRendererComponent != null)
				{
                    // SpriteRenderer
                    _rendererComponent.sharedMaterial = ForceMaterial;
				}
				else if (_imageComponent != null)
				{
					CanvasImage.material = ForceMaterial;
				}
				// 強制マテリアルのフラグを初期化する
				ForceMaterial.hideFlags = HideFlags.None;
				// 強制シェーダーを再設定
				ForceMaterial.shader = _shader;
			}
		}
		else
		{

			if (ForceMaterial == null)
			{
                if (ShaderChange == 1) {
                    // 一時マテリアルを消す
					if (tempMaterial != null)
					{
						DestroyImmediate(tempMaterial);
					}

					// シェーダーを設定する
					tempMaterial = new Material(_shader);
					// 一時マテリアルのフラグを初期化する
					tempMaterial.hideFlags = HideFlags.None;

					if (_spriteRendererComponent != null)
					{
                        // Assigned through sharedMaterial, so the renderer uses this material
                        // without Unity making a per-renderer copy.
                        _rendererComponent.sharedMaterial = tempMaterial;
					}
					else if (_imageComponent != null)
					{
						CanvasImage.material = tempMaterial;
					}
					// 変更停止
					ShaderChange = 0;
				}
			}
		}

		if (ActiveChange)
		{
			if (_spriteRendererComponent != null)
			{
                // These writes go to the shared material, so every renderer using it sees the
                // values. _Alpha, _Value2 and _Value3 receive 1 minus their fields, and the other
                // three properties receive the fields as they are.
                _rendererComponent.sharedMaterial.SetFloat(_property_Alpha, 1 - _Alpha);
                _rendererComponent.sharedMaterial.SetFloat(_property_Value1, BarProgress);
                _rendererComponent.sharedMaterial.SetFloat(_property_Value2, 1 - _Value2);
                _rendererComponent.sharedMaterial.SetFloat(_property_Value3, 1 - _Value3);
                _rendererComponent.sharedMaterial.SetFloat(_property_Value4, _Value4);
                _rendererComponent.sharedMaterial.SetFloat(_property_Value5, _Value5);
			}
			else if (_imageComponent != null)
			{
				// The Image branch writes the same six values through Graphic.material.
				CanvasImage.material.SetFloat(_property_Alpha, 1 - _Alpha);
                CanvasImage.material.SetFloat(_property_Value1, BarProgress);
                CanvasImage.material.SetFloat(_property_Value2, 1 - _Value2);
                CanvasImage.material.SetFloat(_property_Value3, 1 - _Value3);
                CanvasImage.material.SetFloat(_property_Value4, _Value4);
                CanvasImage.material.SetFloat(_property_Value5, _Value5);
			}
		}
	}


	/// <summary>
	/// 破棄する
	/// </summary>
	void OnDestroy()
	{
		if (_imageComponent != null && CanvasImage == null)
		{
			CanvasImage = _imageComponent;
		}

		// EDITMODE
		if (!UnityEngine.Application.isPlaying && UnityEngine.Application.isEditor)
		{
			// This is edit-mode teardown only: the temporary material is destroyed and the default
			// material is restored.
			if (tempMaterial != null)
			{
				DestroyImmediate(tempMaterial);
			}

			// マテリアルをもとに戻す
			if (gameObject.activeSelf && defaultMaterial != null)
			{
				if (_spriteRendererComponent != null)
				{
                    _rendererComponent.sharedMaterial = defaultMaterial;
					_rendererComponent.sharedMaterial.hideFlags = HideFlags.None;
				}
				else if (_imageComponent != null)
				{
					CanvasImage.material = defaultMaterial;
					CanvasImage.material.hideFlags = HideFlags.None;
				}
			}
		}
	}

    /// <summary>
    /// 無効時処理
    /// </summary>
	void OnDisable()
	{
		if (_imageComponent != null && CanvasImage == null)
		{
			CanvasImage = _imageComponent;
		}

        // マテリアルをもとに戻す
        if (gameObject.activeSelf && defaultMaterial != null)
        {
            // Restoring requires the GameObject itself to be active. When the object is
            // deactivated directly, activeSelf is already false, so the current material stays in
            // place.
            if (_spriteRendererComponent != null)
            {
                _rendererComponent.sharedMaterial = defaultMaterial;
                _rendererComponent.sharedMaterial.hideFlags = HideFlags.None;
            }
            else if (_imageComponent != null)
            {
                CanvasImage.material = defaultMaterial;
                CanvasImage.material.hideFlags = HideFlags.None;
            }
		}
	}

    /// <summary>
    /// 有効時処理
    /// </summary>
	void OnEnable()
	{
		if (_imageComponent != null && CanvasImage == null)
		{
			CanvasImage = _imageComponent;
		}

		if (defaultMaterial == null)
		{
            // Created once per component lifetime; later enables reuse it.
            defaultMaterial = new Material (Shader.Find("Sprites/Default"));
		}

		if (ForceMaterial == null)
		{
			// With no ForceMaterial a fresh temporary material is created on each enable; the
			// earlier one is destroyed first, so materials do not pile up.
			ActiveChange = true;
			if (tempMaterial != null)
			{
				DestroyImmediate(tempMaterial);
			}
			// シェーダーを設定する
			tempMaterial = new Material(_shader);
			// 一時マテリアルのフラグを初期化する
			tempMaterial.hideFlags = HideFlags.None;
			if (_spriteRendererComponent != null)
			{
                _rendererComponent.sharedMaterial = tempMaterial;
			}
			else if (_imageComponent != null)
			{
				CanvasImage.material = tempMaterial;
			}
		}
		else
		{
			// The ForceMaterial path overwrites that asset's shader with the moon shader and
			// assigns the material directly, with no temporary copy.
			ForceMaterial.shader = _shader;
			ForceMaterial.hideFlags = HideFlags.None;
			if (_spriteRendererComponent != null)
			{
                _rendererComponent.sharedMaterial = ForceMaterial;
			}
			else if (_imageComponent != null)
			{
				CanvasImage.material = ForceMaterial;
			}
		}
	}
}
