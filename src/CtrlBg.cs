/*
 * Controls the background in two ways. It scales the particle system's maximum count by the screen
 * controller's visual-level rate, and it tints the background plane's shared material between two
 * serialized colors. The original particle cap is captured once, so repeated resets scale from it
 * instead of compounding. The material and its color property id are looked up on the first color
 * change and then cached.
 */
using UnityEngine;

/// <summary>
/// CtrlBg 
/// </summary>
public class CtrlBg : MonoBehaviour {

	/// <summary>
	/// Finds the GameObject named CtrlBg on the first call. Unity's bool check on _instance also
	/// triggers a new lookup after the cached component is destroyed.
	/// </summary>
	public static CtrlBg GetInstance()
	{
        if (!_instance)
        {
            _instance = GameObject.Find("CtrlBg").GetComponent<CtrlBg>();
        }
		return _instance;
	}

    // 背景パーティクル
    [SerializeField]
    private GameObject _particleBgObj;
    public GameObject ParticleBgObj { get { return _particleBgObj; } }

    [SerializeField]
    private ParticleSystem _particleBg;
    private int _particleCount;


    // 背景の面
    [SerializeField]
    private GameObject _planeBgObj;
	private Material _planeBgObjMaterial;
    public GameObject PlaneBgObj { get { return _planeBgObj; } }


    // 背景の色調整
    [SerializeField]
    private Color _bgStartColor;
    [SerializeField]
    private Color _bgEndColor;

    private int _planeBgObjMaterialColorPropertyId = -1;


    // シングルトン
	private static CtrlBg _instance = null;


    void Start()
    {
        ResetBgParticleCount();
    }

    private void _initStartParticleCount()
    {
        // A nonzero count means the original cap is already stored. Re-reading maxParticles after
        // scaling would give cap 100, rate 0.5 → 50, then 25 on the next reset.
        if (_particleCount != 0)
        {
            return;
        }
        _particleCount = _particleBg.maxParticles;
    }

    public void ResetBgParticleCount()
    {
        _initStartParticleCount();
        // Example: a stored cap of 200 at rate 0.5 gives maxParticles 100. The cast truncates, so
        // a cap of 3 at rate 0.5 gives 1.
        _particleBg.maxParticles = (int)(_particleCount * CtrlScreen.GetInstance().VisualLevelBgParticleCountRate);
    }


    // 背景のマテリアルを取得
    private Material _getBgMaterial()
    {
        if (null != _planeBgObjMaterial)
        {
            return _planeBgObjMaterial;
        }

        Renderer rend = _planeBgObj.GetComponent<Renderer>();
        if (rend && rend.sharedMaterial)
        {
            // Because this is the shared material, a color change affects every renderer that uses
            // it.
            _planeBgObjMaterial = rend.sharedMaterial;
			_planeBgObjMaterialColorPropertyId = Shader.PropertyToID("_Color");

            return _planeBgObjMaterial;
        }
        return null;
    }


    // 背景の色を　0から１の間で変化させる
    public void SetBgColorRate(float rate)
    {
        // Lerp runs from end to start, so rate 1 gives _bgStartColor and rate 0 gives _bgEndColor.
        // Color.Lerp clamps rate, so 1.5 acts as 1.
        SetBgColor(Color.Lerp(_bgEndColor, _bgStartColor, rate));
    }


    // 背景の色を変化させる 
    public void SetBgColor(Color col)
    {
        // The color property id is set in the same step that caches the material, so it is ready
        // whenever a material comes back.
        Material mat = this._getBgMaterial();
		mat.SetColor( _planeBgObjMaterialColorPropertyId ,col);
    }












}
