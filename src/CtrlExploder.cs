/*
 * Shatters the game screen into prebuilt fragments. Init caches the screen material, sizes a
 * capture texture from the screen and hides the fragment root. OrderBreakScreen raises the capture
 * and in-process flags and picks the menu or game-end fade. ExplodeScreen copies the current frame
 * onto the screen material and starts a coroutine that triggers every fragment, shows them, tweens
 * the break material's _Intensity, clears the in-process flag and later hides the root. Init must
 * run first, because ExplodeScreen uses the texture and material it sets.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Exploder;
using UnityEngine;

//fragment spread for Unspecified Object like field screen.
public class CtrlExploder : MonoBehaviour
{
    /// <summary>
    /// Fragment prefab Path.a
    /// </summary>
    public const string PrefabScreenObjPath = "ObjBreakScreenFragments/fragments0";

    /////////////////////////////////////
    // prop.
    /////////////////////////////////////
    public static CtrlExploder GetInstance() { return GameSystem.GetInstance().CtrlExploder; }

    bool _isLoadFinish;
    public bool IsLoadFinish { get { return _isLoadFinish; } }

    [SerializeField]
    GameObject _prefabScreenObj = null;
    [SerializeField]
    GameObject _screenObj = null;
    [Header("スクリーン破壊関連")]

    //Screen Material.
    [SerializeField]
    MeshRenderer _targetMeshRenderer = null;
    public Material _targetMaterial = null;

    //Prepare Break Screens.
    bool _isCaptureOrder;
    public bool IsCaptureOrder { get { return _isCaptureOrder; } }

    //prevent dual-processing.
    public Texture2D _renderTexture;
    Rect _renderTextureRect;
    [Range(0.1f, 1.0f)]
    [SerializeField]
    [Header("実機のスクリーンに対するRenderTextureのスケール割合")]
    float _renderTextureScale = 1f;

    bool _isBreakScreenProcess;
    public bool IsBreakScreenProcess { get { return _isBreakScreenProcess; } }

    //fragment Material.
    //張り付く前提!! Holder以下のfragmentsからランダムで傷が出来たようになる
    [SerializeField]
    Material _materialBreakScreen = null;

    [SerializeField]
    float _materialFadeDurationTransitionMenu = 0.5f;
    [SerializeField]
    float _materialFadeIntensityTransitionMenu;
    [SerializeField]
    float _materialFadeIntensityTargetTransitionMenu = -0.5f;
    [SerializeField]
    Ease _materialFadeEaseTransitionMenu = Ease.InBack;
    [SerializeField]
    float _materialFadeDurationGameEnd = 0.5f;
    [SerializeField]
    float _materialFadeIntensityGameEnd;
    [SerializeField]
    float _materialFadeIntensityTargetGameEnd = 0.5f;
    [SerializeField]
    Ease _materialFadeEaseGameEnd = Ease.InBack;

    //generated screens.
    [SerializeField]
    List<Fragment> _fragmentObjectList = new List<Fragment>();
    bool _isTransitionMenu = true;
    [SerializeField]
    [Header("破壊開始からrootをdisableにするまでの時間")]
    float _durationActiveOff = 1.5f;
    bool _skipExploder;
    public bool SkipExploder { get { return _skipExploder; } set { _skipExploder = value; } }

    //もしかすると画面によっては最初に生成した時とは違うスクリーンになっているかも
    //そうならSS取る→axe生成する、という手順で生成する

    /////////////////////////////////////
    // public.
    /////////////////////////////////////

    //first read.
    public void Init()
    {
        //Screen Material Set.
        _targetMaterial = _targetMeshRenderer.sharedMaterial;

        //Preparation Capture.
        _createRenderTexture();

        //Fragments parent.
        _screenObj.SetActive(false);
    }
    void _createRenderTexture()
    {
        // With a 1920 by 1080 screen and scale 0.5 the capture is 960 by 540; the size is fixed
        // when Init runs.
        int renderWidth = (int)(Screen.width * _renderTextureScale);
        int renderheight = (int)(Screen.height * _renderTextureScale);
        _renderTexture = new Texture2D(renderWidth, renderheight, TextureFormat.RGB24, false);
        _renderTextureRect = new Rect(0, 0, renderWidth, renderheight);
    }
    /// <summary>
    /// 対象スクリーンのキャプチャを生成し、対象スクリーンを破壊可能状態にする.
    /// </summary>
    public void OrderBreakScreen(bool isTransitionMenu)
    {
        // Callers poll IsCaptureOrder and IsBreakScreenProcess; both stay raised until
        // ExplodeScreen or its coroutine clears them.
        _isCaptureOrder = true;
        _isBreakScreenProcess = true;
        _isTransitionMenu = isTransitionMenu;
    }

    /// <summary>
    /// 破壊する.
    /// </summary>
	public void ExplodeScreen()
	{
        //ローエンドの時は普通に無視をする
		if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
		{
			return;
		}

        //粉々コルーチン・変形コルーチンを全て殺し
		StopAllCoroutines();

        //敢えて破壊欄r回とあり
		if (SkipExploder)
		{
			// Skipping clears both flags without touching the screen, which releases callers
			// waiting on them.
			_isCaptureOrder = false;
			_isBreakScreenProcess = false;
			return;
		}

        //すでに予約されているものとみなして次に進む
		_isCaptureOrder = false;
		// ReadPixels copies from the active render target into the texture from its bottom-left
		// corner, and Apply uploads the result so the material can show it.
		_renderTexture.ReadPixels(_renderTextureRect, 0, 0, false);
		_renderTexture.Apply();
		_targetMaterial.mainTexture = _renderTexture;
		// Earlier coroutines were stopped above, so a previous break cannot hide this fragment
		// root on its old timer.
		StartCoroutine(_resetScreenFragment(_screenObj));

    }

    private IEnumerator _resetScreenFragment(GameObject fragmentRoot)
    {
        //復習してフラグメントの生成可否をはかる.
        fragmentRoot.SetActive(false);
        yield return null;

        foreach (Fragment fragment in _fragmentObjectList)
        {
            // Destroyed entries compare equal to null in Unity and are skipped.
            if (null == fragment) { continue; }

            fragment.ApplyExplosion(Vector3.zero);
        }

        fragmentRoot.SetActive(true);

        //ゲームオブジェクトの各operationで以下を呼び出し
        _materialAnimation();
        yield return null;
        // The in-process flag drops one frame after the fragments appear, not when they are
        // hidden.
        _isBreakScreenProcess = false;

        // WaitForSeconds runs on scaled time, so slow motion delays hiding the root beyond
        // _durationActiveOff in real time.
        yield return new WaitForSeconds(_durationActiveOff);
        fragmentRoot.SetActive(false);

    }

    void _materialAnimation()
    {

		// Killing the tweens targeted at this object first keeps a repeated break from leaving two
		// tweens writing _Intensity.
		DOTween.Kill( this.gameObject, false );
		Material mat = _materialBreakScreen;

		if( _isTransitionMenu )
		{
			// By default the menu case tweens toward -0.5 over 0.5 s with InBack, and the game-end
			// case tweens toward 0.5.
			mat.SetFloat("_Intensity", _materialFadeIntensityTransitionMenu);
			DOTween.To( ()=> mat.GetFloat("_Intensity"), (value)=> mat.SetFloat( "_Intensity", value ), _materialFadeIntensityTargetTransitionMenu, _materialFadeDurationTransitionMenu )
				.SetTarget( this.gameObject ).SetEase( _materialFadeEaseTransitionMenu );
		}else{
			mat.SetFloat("_Intensity", _materialFadeIntensityGameEnd);
			DOTween.To( ()=> mat.GetFloat("_Intensity"), (value)=> mat.SetFloat( "_Intensity", value ), _materialFadeIntensityTargetGameEnd, _materialFadeDurationGameEnd )
				.SetTarget( this.gameObject ).SetEase( _materialFadeEaseGameEnd );

		}
    }

}
