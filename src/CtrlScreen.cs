/*
 * Controls screen-wide display settings. Init records the original resolution and may lower it,
 * sets the target frame rate, and adapts canvases and cameras to screens narrower than 9:16. It
 * then applies the saved visual level, brightness overlay and colour filter. Other code reads the
 * flag and offsets computed for narrow screens, and calls the Aadjust methods to shift UI rects by
 * them. The class also averages the frame rate since the last ResetFps and maps the visual level
 * to bloom on or off and to particle count rates.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CtrlScreen : MonoBehaviour
{
	/// <summary>
	/// SetScreenColor and ChangeScreenColor cast a saved int to this enum. Inserting or reordering
	/// members therefore changes what existing saved values select. Max marks the end of the cycle
	/// in ChangeScreenColor.
	/// </summary>
	public enum EScreenColor
	{
		Default = 0,

		// ウインドウカラー調整.
		ChampagneGold,	// シャンパンゴールド.
		Dark,			// ダーク.
		DeepBlue,		// ディープブルー.
		CherryPink,		// チェリーピンク.
		Green,			// グリーン.
		White,			// 白.
		RubyRed,		// ルビーレッド.
		EmeraldGreen,	// エメラルドグリーン.
		Framboise,		// フランボワーズ.
		LimeGreen,		// ライムグリーン.
		Halloween,      // ハロウィン.
		GrayScale,      // グレースケール.

		Max
	}

	//--------------------------------------------------------------------------

    public enum EVisualLevel
	{
		/// <summary>
		/// GetCurrentVisualLevel casts the saved int to this enum. UpdateVisualLevel treats any
		/// value other than Normal or Simple as Low.
		/// </summary>
		Simple=0, // 一番軽い. ビジュアルレベル：Simple.
		Low,    // 軽め. ビジュアルレベル：Low.
		Normal, // 標準. ビジュアルレベル：Normal.
	}

	//--------------------------------------------------------------------------

	private static CtrlScreen _instance = null;

    /// <summary>
    /// Overlay alpha per brightness level, indexed by the level. SetBrightness hides the overlay at
    /// the last index instead of applying that entry's value.
    /// </summary>
    [SerializeField]
    [Header("画面の明るさレベル")]
    private float[] _brightnessArray;
    
	/// <summary>
	/// Full-screen image whose alpha SetBrightness sets. A higher value makes the overlay more
	/// opaque.
	/// </summary>
	[SerializeField]
    [Header("画面の明るさ調整用薄板")]
    private UnityEngine.UI.Image _brightnessImage;

    // 画面キャプチャ処理. 背景カメラを動的に調整したい場合.
    [SerializeField]
    private CameraFilterPack_Color_Switching _cameraFilterPack_Color_Switching;

    /// <summary>
    /// SetScreenColor disables this filter and the five filter fields around it first, then each
    /// colour case turns on one of them.
    /// </summary>
    [SerializeField]
    private CameraFilterPack_Colors_Adjust_ColorRGB _cameraFilterPack_Colors_Adjust_ColorRGB;

    [SerializeField]
    private CameraFilterPack_Colors_Adjust_FullColors _cameraFilterPack_Colors_Adjust_FullColors;

    [SerializeField]
    private CameraFilterPack_Color_YUV _cameraFilterPack_Color_YUV;

    [SerializeField]
    private CameraFilterPack_Colors_RgbClamp _cameraFilterPack_Colors_RgbClamp;

    [SerializeField]
    private CameraFilterPack_Color_GrayScale _cameraFilterPack_Color_grayScale;
    

    // 画面を縦長解像度として使用しているかどうか.
    private bool _verticallyLongResolution;

    // 画面サイズ.
    private float _aspectRatio;

    // 横長解像度のアスペクト比 9:16
    private const float AspectRatio9_16 = 9f / 16f;

    // 基本縦長解像度.
    // StartSceneのキャンパス幅からいただいている.
    private const float baseCanvasX = 540;
    /// <summary>
    /// Together with baseCanvasX this forms the 540x960 reference canvas, exactly the 9:16 ratio
    /// that _setupVerticallyLongResolution compares the screen against.
    /// </summary>
    private const float baseCanvasY = 960;

    // iPhone_X_XSチェックしない方向だけ安全域.
    public const float iPhoneXBottomSafeSize = 20;

    // 縦長解像度時の、追加Y座標.
    private float _verticallyLongResolutionAddY;
    // 縦長解像度時の、追加ずらし量.
    private float _adjustOffset;

    //--------------------------------------------------------------------------

    /// <summary>
    /// インスタンス取得.
    /// </summary>
    public static CtrlScreen GetInstance()
    {
        // Unity's object truth test also treats a destroyed component as missing, so in that case
        // it is looked up again on the GameSystem object.
        if (!_instance)
        {
            _instance = GameObject.Find("GameSystem").GetComponent<CtrlScreen>();
        }

        return _instance;
    }
    //--------------------------------------------------------------------------

    /// <summary>
    /// VisualLevelParticleCountRate.
    /// </summary>
    public float VisualLevelParticleCountRate { get { return _visualLevelParticleCountRate; } set { _visualLevelParticleCountRate = value; } }

    /// <summary>
    /// VisualLevelBgParticleCountRate.
    /// </summary>
    public float VisualLevelBgParticleCountRate { get { return _visualLevelBgParticleCountRate; } set { _visualLevelBgParticleCountRate = value; } }
    //--------------------------------------------------------------------------

    /// <summary>
    /// 画面を縦長解像度に変更.
    /// </summary>
    public bool VerticallyLongResolution
    {
        // Read-only. Only _setupVerticallyLongResolution sets it, when width divided by height is
        // below 9/16. While it is false, every Aadjust method returns without changing anything.
        get
        {
            return _verticallyLongResolution;
        }
    }

    /// <summary>
    /// 縦長解像度時の、追加Y座標.
    /// </summary>
    public float VerticallyLongResolutionAddY
    {
        get
        {
            return _verticallyLongResolutionAddY;
        }
    }

    /// <summary>
    /// 縦長解像度時の、追加ずらし量.
    /// </summary>
    public float AdjustOffset
    {
        get
        {
            return _adjustOffset;
        }
    }

    /// <summary>
    /// Screenサイズ.
    /// </summary>
    private float _screenWidthOriginal;
    /// <summary>
    /// Init captures these sizes before AutoResolutionScreen may lower the resolution, so they keep
    /// the device's starting size.
    /// </summary>
    public float ScreenWidthOriginal { get { return _screenWidthOriginal; } }

    private float _screenHeightOriginal;
    public float ScreenHeightOriginal { get { return _screenHeightOriginal; } }
    //--------------------------------------------------------------------------

    /// <summary>
    /// 画面サイズを変更.
    /// </summary>
    public void ScreenChange(float screenRate) 
    {
        // Scales the current resolution and truncates it, keeping the fullscreen mode. For
        // example, 1080x1920 at 0.5 becomes 540x960.
        int width = (int)(Screen.width * screenRate);
        int height = (int)(Screen.height * screenRate);

        Screen.SetResolution(width, height, Screen.fullScreen);
    }

    // 解像度自動調整の割合
    [SerializeField]
    private float _autoResolutionRate = 0.5f;

    // 解像度自動調整の最小サイズ
    [SerializeField]
    private int _autoResolutionMinWidth = 540;
    
    /// <summary>
    /// 自動で解像度自動調整する処理.
    /// 端末ごとに解像度が対応していない場合があるので、
    /// 読み込んだ解像度サイズから取りうる解像度を計算して、
    /// 使用して起動したいサイズの半分の解像度で起動するようにしたい。
    /// </summary>
    public void AutoResolutionScreen(float targetRate, int minWidth)
    {
        // Screens already at or below minWidth keep their resolution unchanged.
        if (Screen.width <= minWidth)
        {
            Debug.Log("AutoFixScreenResolution : PASS");
            return;
        }

        // 1440x2560 at a rate of 0.5 gives 720x1280, which is above the minimum and is used as is.
        int width = (int)(Screen.width * targetRate);
        int height = (int)(Screen.height * targetRate);

        // If scaling would drop below minWidth, the rate is raised so the width lands on minWidth.
        // For 1000x1778 at 0.5 the width would be 500, so the new rate 0.54 gives 540x960.
        if (minWidth > width)
        {
            Debug.Log("CtrlScreen : minWidth > width oldRate : " + targetRate + " oldWidth:" + width + " oldHeight:" + height);
            float newRate = (float)minWidth / (float)Screen.width;

            width = (int)(Screen.width * newRate);
            height = (int)(Screen.height * newRate);
            Debug.Log("CtrlScreen : minWidth > width newRate : " + newRate + " newWidth:" + width + " newHeight:" + height);
        }

        Debug.Log("CtrlScreen : AutoFixScreenResolution " + Screen.width + "," + Screen.height + " -> " + width + "," + height
            + " targetRate:" + targetRate + " minWidth:" + minWidth);

        Screen.SetResolution(width, height, Screen.fullScreen);
    }

    /// <summary>
    /// Runs only from Init. It leaves everything untouched unless the screen is narrower than 9:16,
    /// so the offsets stay 0 on other screens.
    /// </summary>
    private void _setupVerticallyLongResolution()
    {
        // 画面のアスペクト比を計算する
        _aspectRatio = (float)Screen.width / (float)Screen.height;

        Debug.Log("XXXXXXXXX aspectRatio:" + _aspectRatio + " width:" + Screen.width + ", height:" + Screen.height);
        float canvasX = baseCanvasX;
        float canvasY = baseCanvasY;

        // For 1125x2436 the ratio is about 0.462, below 0.5625, so the narrow-screen layout is
        // applied.
        if (_aspectRatio < AspectRatio9_16)
        {
            _verticallyLongResolution = true;

            var gameSystemScene = SceneManager.GetSceneByName("GameSystem");
            var rootGameObjects = gameSystemScene.GetRootGameObjects();

            Debug.Log("    rootGameObjects.Length:" + rootGameObjects.Length);
            for(int i = 0; i < rootGameObjects.Length; ++i)
            {
                GameObject rootGameObject = rootGameObjects[i];
                Debug.Log("    name:" + rootGameObject.name);

                // Covers every CanvasScaler under the GameSystem scene's roots, including inactive
                // ones.
                var canvasScalers = rootGameObject.GetComponentsInChildren<UnityEngine.UI.CanvasScaler>(true);
                foreach (var canvasScaler in canvasScalers)
                {
                    // Width-only matching makes the 540-wide layout fill the screen width, so the
                    // extra height becomes free space that the Aadjust methods use.
                    canvasScaler.matchWidthOrHeight = 0f;
                    Debug.Log("XXXXXXXXX CanvasScaler:" + canvasScaler.gameObject.name
                        + " canvasScaler.matchWidthOrHeight:" + canvasScaler.matchWidthOrHeight);
                }
            }

            // The orthographic size grows by ten times the ratio gap. For 0.462 the gap is about
            // 0.101, so both cameras grow by about 1.01. Camera.main and
            // CtrlOffScreen.OffScreenCamera must both exist at this point.
            float addPerspectiveSize = (AspectRatio9_16 - _aspectRatio) * 10f;
            Camera.main.orthographicSize += addPerspectiveSize;
            CtrlOffScreen.OffScreenCamera.orthographicSize += addPerspectiveSize;

            // This is the canvas height at a width of 540. For a ratio of 0.462 it is about 1169,
            // giving an extra Y of about 209 and _adjustOffset of about 105.
            float changeCanvasY = canvasX / _aspectRatio;
            _verticallyLongResolutionAddY = changeCanvasY - canvasY;

            Debug.Log("!!!!!!!!! _verticallyLongResolutionAddY:" + _verticallyLongResolutionAddY);
            _adjustOffset = _verticallyLongResolutionAddY * 0.5f;
        }
    }

    //--------------------------------------------------------------------------

    [SerializeField]
    [Header("ターゲットFPS")]
    private int _targetFps = 30;

    public void Init()
    {
        // The original size is read before the optional auto-resolution below. Brightness and
        // colour come last, both loaded from save data.
        _screenWidthOriginal = Screen.width;
        _screenHeightOriginal = Screen.height;

        // Auto-resolution runs only when the saved setting is on. It uses the serialized rate and
        // minimum width, which default to 0.5 and 540.
        if (CtrlSaveData.GetInstance().LoadAutoResolution())
        {
            AutoResolutionScreen(_autoResolutionRate, _autoResolutionMinWidth);
        }

		ResetTargetFps();

        _setupVerticallyLongResolution();

        // UpdateVisualLevel also asks CtrlBg to recount background particles, so that instance
        // must be reachable during Init.
        UpdateVisualLevel();

        // 画面明るさの読み込み.
        {
            int brightnessLevel = CtrlSaveData.GetInstance().LoadBrightnessLevel();
            SetBrightness(brightnessLevel);
        }

        // 画面カラー.
        {
            int screenColor = CtrlSaveData.GetInstance().LoadScreenColor();

			GetInstance().SetScreenColor(screenColor);
        }
    }
	//--------------------------------------------------------------------------

	public void ResetTargetFps()
	{
		// Restores the serialized target, 30 by default, after ChangeTargetFps has set another
		// value.
		ChangeTargetFps(_targetFps);
	}

    public void ChangeTargetFps(int fps)
    {
        Application.targetFrameRate = fps;
	}
	//--------------------------------------------------------------------------
    // FPS計測

    float _accum   = 0; // FPS accumulated over the interval
    int _frames  = 0; // Frames drawn over the interval

    // Update is called once per frame
    void Update()
    {
        // Measure average frames per second
        _accum += Time.timeScale / Time.deltaTime;
        // _accum sums the per-frame rates Time.timeScale / Time.deltaTime, and GetFps returns
        // their mean. At time scale 1, frames of 1/30 s and 1/60 s average to 45. A time scale of
        // 0 adds rates of 0 and lowers the average.
        ++_frames;
    }

    /// <summary>
    /// Restarts the averaging window, using the current frame's rate as its single sample.
    /// </summary>
    public void ResetFps()
    {
        _accum = Time.timeScale / Time.deltaTime;
        _frames = 1;
    }

    public float GetFps()
    {
        float fps = _accum / _frames;

        Debug.Log(string.Format(
            "[ms020]CtrlScreen GetFps fps: '{0}' _accum: '{1}' _frames: '{2}' ", fps, _accum, _frames));

        return fps;
    }
    //--------------------------------------------------------------------------
    
    public EVisualLevel GetCurrentVisualLevel()
    {
        // The saved int is cast without a range check and is interpreted by the Is... helpers and
        // by UpdateVisualLevel.
        int visualLevel = CtrlSaveData.GetInstance().LoadVisualLevel();
        return (EVisualLevel)visualLevel;
    }

    /// <summary>
    /// Normal is the default visual level and the only one that keeps bloom on.
    /// </summary>
    public bool IsDefaultCurrentVisualLevel()
    {
        // ビジュアルレベル調整
        if (GetCurrentVisualLevel() == EVisualLevel.Normal)
        {
            return true;
        }

        return false;
    }

    public bool IsSimpleCurrentVisualLevel()
    {
        // ビジュアルレベル調整
        if (GetCurrentVisualLevel() == EVisualLevel.Simple)
        {
            return true;
        }

        return false;
    }

	public void SetBloomSetting(bool enable)
	{
		CtrlMainCamera.GetInstance().SetFxPro(enable);
	}

    // 球体のブルーム値.
    public void ResetBloomIntensity()
    {
		// 1.51 is the base bloom intensity. SetScreenColor restores it before each colour, and
		// only Cherry Pink, Dark and White lower it afterwards.
		SetBloomIntensity(1.51f);
    }

    public void SetBloomIntensity(float value)
    {
        CtrlMainCamera.GetInstance().SetFxProIntensity(value);
    }
    //--------------------------------------------------------------------------

    [SerializeField]
    [Header("ビジュアルが標準以下時の、パーティクル出力数割合")]
    private float _lowLevelVisualParticleCountRate = 0.3f;
    [SerializeField]
    [Header("ビジュアルが標準以下時の、パーティクル出力数割合(背景用)")]
    private float _lowLevelVisualBgParticleCountRate = 0.05f;

    /// <summary>
    /// ビジュアルレベルを適用.
    /// </summary>
    public void UpdateVisualLevel()
    {
        // Normal turns bloom on at full particle rates. Simple turns bloom off and sets both rates
        // to 0. Any other level turns bloom off and uses the serialized low rates, 0.3 and 0.05 by
        // default. CtrlBg then recounts its background particles from the new rates.
        if (IsDefaultCurrentVisualLevel())
        {
            SetBloomSetting(true);

            VisualLevelParticleCountRate = 1f;
            VisualLevelBgParticleCountRate = 1f;
        }
        else if (GetInstance().IsSimpleCurrentVisualLevel())
        {
            SetBloomSetting(false);

            VisualLevelParticleCountRate = 0f;
            VisualLevelBgParticleCountRate = 0f;
        }
        else // low
        {
            SetBloomSetting(false);

            VisualLevelParticleCountRate = _lowLevelVisualParticleCountRate;
            VisualLevelBgParticleCountRate = _lowLevelVisualBgParticleCountRate;
        }

        // 背景パーティクル数更新
        CtrlBg.GetInstance().ResetBgParticleCount();
    }
    //--------------------------------------------------------------------------

    private float _visualLevelParticleCountRate = 1f;
    /// <summary>
    /// Both rates stay at 1, full particle output, until UpdateVisualLevel replaces them.
    /// </summary>
    private float _visualLevelBgParticleCountRate = 1f;

    //--------------------------------------------------------------------------

    //--------------------------------------------------------------------------

    /// <summary>
    /// 明るさ調整index => 数値変換.
    /// </summary>
    private float _indexToBrightness(int brightnessIndex)
    {
        return _brightnessArray[brightnessIndex];
    }

    /// <summary>
    /// 最大の明るさLevel取得.
    /// </summary>
    public int GetMaxBrightnessLevel()
    {
        // The last array index is the brightest level and hides the overlay.
        return _brightnessArray.Length - 1;
    }

    /// <summary>
    /// 画面の明るさ変更.
    /// インデックスの値で暗くなる.
    /// </summary>
    public void SetBrightness(int brightnessIndex)
    {
        // The lookup happens before the maximum check, so even the maximum level must index the
        // array. With {0.6, 0.4, 0.2, 0}, level 3 hides the overlay and level 1 shows it at alpha
        // 0.4.
        float brightness = _indexToBrightness(brightnessIndex);

        // 最大の明るさはオフにしちゃう.
        if (brightnessIndex == GetMaxBrightnessLevel())
        {
            _brightnessImage.gameObject.SetActive(false);
            return;
        }

        _brightnessImage.gameObject.SetActive(true);
        
        Color col = _brightnessImage.color;
        col.a = brightness;

        _brightnessImage.color = col;
    }

    /// <summary>
    /// 画面の色味を変更.
    /// </summary>
    public void SetScreenColor(int colorIndex)
    {
        // Save data or ChangeScreenColor supplies this int. It is cast without a range check and
        // picks a case below.
        EScreenColor eColorType = (EScreenColor)colorIndex;

        // 一旦フィルタを無効にさせて、めんどい初期化をする（仕様で、Disableしても色が残るので）.
        ResetBloomIntensity();
        _cameraFilterPack_Color_Switching.enabled = false;
        _cameraFilterPack_Colors_Adjust_FullColors.enabled = false;
        _cameraFilterPack_Colors_Adjust_ColorRGB.enabled = false;
        _cameraFilterPack_Color_YUV.enabled = false;
        _cameraFilterPack_Colors_RgbClamp.enabled = false;
        _cameraFilterPack_Color_grayScale.enabled = false;

        // Each case enables one filter and sets its parameters. Default, Max and any int without a
        // case leave every filter off at the base bloom intensity.
        switch(eColorType)
        {
            case EScreenColor.Halloween: // Halloween(ハロウィン）
                _cameraFilterPack_Color_YUV.enabled = true;
                _cameraFilterPack_Color_YUV._Y = -0.327f;
                _cameraFilterPack_Color_YUV._U = 0.283f;
                _cameraFilterPack_Color_YUV._V = 0.021f;
                break;
            case EScreenColor.LimeGreen: // Lime（ライムグリーン）.
                _cameraFilterPack_Color_YUV.enabled = true;
                _cameraFilterPack_Color_YUV._Y = -0.358f;
                _cameraFilterPack_Color_YUV._U = -0.345f;
                _cameraFilterPack_Color_YUV._V = -0.065f;
                break;
            case EScreenColor.ChampagneGold: // Champagne（シャンパンゴールド）.
                _cameraFilterPack_Colors_Adjust_ColorRGB.enabled = true;
                _cameraFilterPack_Colors_Adjust_ColorRGB.Red = -0.342f;
                _cameraFilterPack_Colors_Adjust_ColorRGB.Green = -0.338f;
                _cameraFilterPack_Colors_Adjust_ColorRGB.Blue = 0.06f;
                _cameraFilterPack_Colors_Adjust_ColorRGB.Brightness = 0.144f;
                break;
            case EScreenColor.RubyRed: // Ruby. （ルビー.）
                _cameraFilterPack_Colors_Adjust_ColorRGB.enabled = true;
                _cameraFilterPack_Colors_Adjust_ColorRGB.Red = 0.08f;
                _cameraFilterPack_Colors_Adjust_ColorRGB.Green = -0.11f;
                _cameraFilterPack_Colors_Adjust_ColorRGB.Blue = 0.03f;
                _cameraFilterPack_Colors_Adjust_ColorRGB.Brightness = -0.151f;
                break;
            case EScreenColor.EmeraldGreen: // Emerald.（エメラルドグリーン.）
                _cameraFilterPack_Colors_Adjust_ColorRGB.enabled = true;
                _cameraFilterPack_Colors_Adjust_ColorRGB.Red = -0.15f;
                _cameraFilterPack_Colors_Adjust_ColorRGB.Green = 0.32f;
                _cameraFilterPack_Colors_Adjust_ColorRGB.Blue = 0.5f;
                _cameraFilterPack_Colors_Adjust_ColorRGB.Brightness = -0.29f;
                break;
            case EScreenColor.Green: // Green.（グリーン.）
                _cameraFilterPack_Colors_RgbClamp.enabled = true;
                _cameraFilterPack_Colors_RgbClamp.Red_Start = 0f;
                _cameraFilterPack_Colors_RgbClamp.Red_End = 0f;

                _cameraFilterPack_Colors_RgbClamp.Green_Start = 0f;
                _cameraFilterPack_Colors_RgbClamp.Green_End = 1f;
                _cameraFilterPack_Colors_RgbClamp.Blue_Start = 0f;
                _cameraFilterPack_Colors_RgbClamp.Blue_End = 1f;
                _cameraFilterPack_Colors_RgbClamp.RGB_Start = 0f;
                _cameraFilterPack_Colors_RgbClamp.RGB_End = 1f;

                break;

            case EScreenColor.CherryPink: // Cherry Pink（チェリーピンク）.
                // Cherry Pink, Dark and White also set their own bloom intensity below the 1.51
                // base.
                SetBloomIntensity(1.039f);
                _cameraFilterPack_Colors_Adjust_FullColors.enabled = true;
                _cameraFilterPack_Colors_Adjust_FullColors.Red_R = 130f;
                _cameraFilterPack_Colors_Adjust_FullColors.Red_G = 63f;
                _cameraFilterPack_Colors_Adjust_FullColors.Red_B = 27f;
                _cameraFilterPack_Colors_Adjust_FullColors.Red_Constant = -35.5f;

                _cameraFilterPack_Colors_Adjust_FullColors.Green_R = 0f;
                _cameraFilterPack_Colors_Adjust_FullColors.Green_G = 100f;
                _cameraFilterPack_Colors_Adjust_FullColors.Green_B = 0f;
                _cameraFilterPack_Colors_Adjust_FullColors.Green_Constant = -8.2f;

                _cameraFilterPack_Colors_Adjust_FullColors.Blue_R = 105f;
                _cameraFilterPack_Colors_Adjust_FullColors.Blue_G = 120f;
                _cameraFilterPack_Colors_Adjust_FullColors.Blue_B = -93f;
                _cameraFilterPack_Colors_Adjust_FullColors.Blue_Constant = -77.5f;
                break;

            case EScreenColor.Dark: // Dark（ダーク）.
                SetBloomIntensity(0.791f);
                _cameraFilterPack_Colors_Adjust_FullColors.enabled = true;
                _cameraFilterPack_Colors_Adjust_FullColors.Red_R = 100f;
                _cameraFilterPack_Colors_Adjust_FullColors.Red_G = 100f;
                _cameraFilterPack_Colors_Adjust_FullColors.Red_B = 100f;
                _cameraFilterPack_Colors_Adjust_FullColors.Red_Constant = -85f;

                _cameraFilterPack_Colors_Adjust_FullColors.Green_R = 100f;
                _cameraFilterPack_Colors_Adjust_FullColors.Green_G = 100f;
                _cameraFilterPack_Colors_Adjust_FullColors.Green_B = 100f;
                _cameraFilterPack_Colors_Adjust_FullColors.Green_Constant = -86f;

                _cameraFilterPack_Colors_Adjust_FullColors.Blue_R = 100f;
                _cameraFilterPack_Colors_Adjust_FullColors.Blue_G = 100f;
                _cameraFilterPack_Colors_Adjust_FullColors.Blue_B = 100f;
                _cameraFilterPack_Colors_Adjust_FullColors.Blue_Constant = -91f;
                break;

            case EScreenColor.White: // White（ホワイト）.
                SetBloomIntensity(0.691f);
                _cameraFilterPack_Colors_Adjust_FullColors.enabled = true;
                _cameraFilterPack_Colors_Adjust_FullColors.Red_R = -58f;
                _cameraFilterPack_Colors_Adjust_FullColors.Red_G = -58f;
                _cameraFilterPack_Colors_Adjust_FullColors.Red_B = -58f;
                _cameraFilterPack_Colors_Adjust_FullColors.Red_Constant = 103f;

                _cameraFilterPack_Colors_Adjust_FullColors.Green_R = -60f;
                _cameraFilterPack_Colors_Adjust_FullColors.Green_G = -60f;
                _cameraFilterPack_Colors_Adjust_FullColors.Green_B = -60f;
                _cameraFilterPack_Colors_Adjust_FullColors.Green_Constant = 99f;

                _cameraFilterPack_Colors_Adjust_FullColors.Blue_R = -61f;
                _cameraFilterPack_Colors_Adjust_FullColors.Blue_G = -61f;
                _cameraFilterPack_Colors_Adjust_FullColors.Blue_B = -62f;
                _cameraFilterPack_Colors_Adjust_FullColors.Blue_Constant = 99f;
                break;

            case EScreenColor.DeepBlue: // deepBlue（ディープブルー）.
                _cameraFilterPack_Color_Switching.enabled = true;
                _cameraFilterPack_Color_Switching.Color = 4;
                break;
            case EScreenColor.Framboise: // framboise（フランボワーズ）.
                _cameraFilterPack_Color_Switching.enabled = true;
                _cameraFilterPack_Color_Switching.Color = 2;
                break;

            case EScreenColor.GrayScale: // GrayScale（グレースケール）.
                _cameraFilterPack_Color_grayScale.enabled = true;
                break;
            default:
                break;            
        }
    }

    /// <summary>
	/// ScrollGameObjの位置を自動で調整する.
    /// 縦長解像度時には、+_adjustOffsetの方向にずらす.
	/// </summary>
	public void AadjustScrollRectTransform(GameObject scrollGameObj)
    {
        // With no offset given, the rect's top edge is moved by -_adjustOffset. On a 0.462 screen
        // this lowers it by about 105 units.
        AadjustScrollRectTransform(scrollGameObj, -_adjustOffset);
    }

    public void AadjustScrollRectTransform(GameObject scrollGameObj, float offset)
    {
        if (!VerticallyLongResolution)
        {
            return;
        }

        // The scrollGameObj object itself is where the RectTransform is read from.
        RectTransform rectTransform = scrollGameObj.gameObject.GetComponent<RectTransform>();
        AadjustScrollRectTransform(rectTransform, offset);
    }

    /// <summary>
    /// The bottom offset is set to the fixed 20-unit safe size, not added to it. Only the top edge
    /// is shifted by offset.
    /// </summary>
    public void AadjustScrollRectTransform(RectTransform rectTransform, float offset)
    {
        if (!VerticallyLongResolution)
		{
			return;
		}

        var offsetMin = rectTransform.offsetMin;
        offsetMin.y = iPhoneXBottomSafeSize;
        rectTransform.offsetMin = offsetMin;

        var offsetMax = rectTransform.offsetMax;
        offsetMax.y += offset;
        rectTransform.offsetMax = offsetMax;
    }

    /// <summary>
    /// The offset is subtracted, so a positive value moves the button down. Nothing changes unless
    /// the screen was found to be narrower than 9:16.
    /// </summary>
    public void AadjustButtonTransform(RectTransform rectTransform, float offset)
    {
        if (!VerticallyLongResolution)
		{
			return;
		}

        var anchoredPosition = rectTransform.anchoredPosition;
        anchoredPosition.y -= offset;
        rectTransform.anchoredPosition = anchoredPosition;
	}
	//--------------------------------------------------------------------------

    [ContextMenu("ChangeScreenColor")]
	private void ChangeScreenColor()
	{
		// Editor-only menu action. It applies the currently saved colour, then saves the next
		// index and wraps from Max back to 0. Each use therefore shows the colour saved by the
		// previous use.
		int screenColor = CtrlSaveData.GetInstance().LoadScreenColor();
		GetInstance().SetScreenColor(screenColor);

		screenColor += 1;
		if(EScreenColor.Max == (EScreenColor)screenColor)
		{
            screenColor = 0;
		}
        CtrlSaveData.GetInstance().SaveScreenColor(screenColor);
	}
	//--------------------------------------------------------------------------

}
