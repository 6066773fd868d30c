/*
 * Exposes game settings, save-data switches and test actions to an in-game debug panel as
 * properties and methods of one partial class, grouped by Category and ordered by Sort attributes.
 * Most getters read live state from a controller singleton or from the save store, and setters
 * write it back, so the panel shows the current value each time it reads. Setters that call
 * OnValueChanged log the new value and then raise PropertyChanged with the name they pass in.
 * Flags with no other owner live in static fields declared in the other part of the class, where
 * gameplay code reads them through static getters. The nested attribute classes hold the range,
 * step, order and label metadata placed on these members.
 */
using System;
using UnityEngine;
using SRF;
using System.ComponentModel;
using SRDebugger;
using SRDebugger.Services;
using DG.Tweening;

//
// このクラスで指定したメンバがデバッグ画面で表示される
//
public partial class SROptions
{
	/// <summary>
	/// Backed by save data, not by a field here, so the chosen start stage persists across
	/// sessions. The event fires before the save call.
	/// </summary>
	[Category("Stage")]
	[Sort(0)]
	public int StartStageNum {
		get {
			return CtrlSaveData.GetInstance ().LoadDebugStageId ();
		}
		set {
			OnValueChanged ("StartStageNum", value);
			CtrlSaveData.GetInstance ().SaveDebugStageId (value);
		}
	}

	/// <summary>
	/// Writes the static flag that the static IsForceLockCategoryOff getter returns, so gameplay
	/// code can read it without a panel instance. Like the other field-backed flags it lives only
	/// in memory and resets to false on the next launch.
	/// </summary>
	[Category("Stage")]
	[Sort(10)]
	public bool ForceLockCategoryOff {
		get {
			return _isForceLockCategoryOff;
		}
		set {
			OnValueChanged ("ForceLockCategoryOff", value);
			_isForceLockCategoryOff = value;
		}
	}

	[Category("Stage")]
	[Sort(20)]
	public bool ForceLockStageOff {
		get {
			return _isForceLockStageOff;
		}
		set {
			OnValueChanged ("ForceLockStageOff", value);
			_isForceLockStageOff = value;
		}
	}

	/// <summary>
	/// Reads and writes the persisted tutorial-clear flag directly, so toggling it changes the
	/// saved state, not only the current session.
	/// </summary>
	[Category("Stage")]
	[Sort(30)]
	[DisplayName("チュートリアルクリアフラグ")]
	public bool ClearTutorial {
		get {
			return CtrlSaveData.GetInstance().LoadClearTutorial();
		}
		set {
			OnValueChanged ("ClearTutorial", value);
			CtrlSaveData.GetInstance().SaveClearTutorial(value);
		}
	}

	/// <summary>
	/// Proxies the EditWordMasterRate field on the ObjMenuViewUnits singleton; nothing is stored in
	/// this class.
	/// </summary>
	[Category("Stage")]
	[Sort(40)]
	[DisplayName("マスター率編集許可")]
	public bool EditWordMasterRate {
		get {
			return ObjMenuViewUnits.GetInstance().EditWordMasterRate;
		}
		set {
			OnValueChanged ("EditWordMasterRate", value);
			ObjMenuViewUnits.GetInstance().EditWordMasterRate = value;
		}
	}

	//--------------------------------------------
	// InGame カテゴリーに関する設定
	//--------------------------------------------

	[Category("InGame")]
	[Sort(0)]
	[DisplayName("英単語シャッフル禁止")]
	public bool QuestionEnWordShuffleDisable {
		get {
			return _isQuestionEnWordShuffleDisable;
		}
		set {
			// The name passed here, "IsQuestionEnWordShuffleDisable", is what the log line and
			// PropertyChanged subscribers receive. It is not the property name, and handlers that
			// match on names must use this string.
			OnValueChanged ("IsQuestionEnWordShuffleDisable", value);
			_isQuestionEnWordShuffleDisable = value;
		}
	}

	[Category("InGame")]
	[Sort(10)]
	[DisplayName("和単語シャッフル禁止")]
	public bool QuestionJpWordShuffleDisable {
		get {
			return _isQuestionJpWordShuffleDisable;
		}
		set {
			OnValueChanged ("IsQuestionJpWordShuffleDisable", value);
			_isQuestionJpWordShuffleDisable = value;
		}
	}

	[Category("InGame")]
	[Sort(20)]
	[DisplayName("強制的に正解単語をタップ")]
	public bool ForceCorrect {
		get {
			return _isForceCorrect;
		}
		set {
			OnValueChanged ("IsForceCorrect", value);
			_isForceCorrect = value;
		}
	}

	/// <summary>
	/// NumberRange and Increment only describe the panel control; the setter does not clamp, so any
	/// float assigned from code reaches CtrlCombo unchanged. Here the controller field is written
	/// before the event fires, the reverse of the Stage flags.
	/// </summary>
	[Category("InGame")]
	[Sort(30)]
	[DisplayName("1文字数毎に増える連鎖受付増分(秒)")]
	[NumberRange(0.05f, 2.0)]
	[Increment(0.05f)]
	public float BorderCountTimeAddCharNum {
		get{
			return CtrlCombo.GetInstance ()._borderCountTimeAddCharNum;
		}
		set {
			CtrlCombo.GetInstance ()._borderCountTimeAddCharNum = value;
			OnValueChanged ("_borderCountTimeAddCharNum", value);
		}
	}

	/// <summary>
	/// Only a step of 10 is given and no range, so the panel metadata sets no bounds for this int.
	/// </summary>
	[Category("InGame")]
	[Sort(40)]
	[DisplayName("writingモードの点数加算ベース値")]
	[Increment(10.0)]
	public int BaseAddScoreForWritingMode {
		get{
			return CtrlScore.GetInstance().BaseAddScoreForWritingMode;
		}
		set {
			CtrlScore.GetInstance().BaseAddScoreForWritingMode = value;
			OnValueChanged ("BaseAddScoreForWritingMode", value);
		}
	}

	//制限時間を無視するフラグ
	[Category("InGame")]
	[Sort(50)]
	[DisplayName("時間制限無視")]
	public bool GameTimeLoopEnable {
		get {
			return _isGameTimeLoopEnable;
		}
		set {
			// Logged and raised under the backing field's name "_isGameTimeLoopEnable" rather than
			// the property name.
			OnValueChanged ("_isGameTimeLoopEnable", value);
			_isGameTimeLoopEnable = value;
		}
	}

	/// <summary>
	/// The two fuzzy-tap entries share the same 0.05 to 5.0 range and step. The second one maps
	/// onto CtrlFuzzyTap.DistanceObjWordJpTapPosRate, a member whose name differs from this
	/// property's.
	/// </summary>
	[Category("InGame")]
	[Sort(60)]
	[DisplayName("ファジータップ距離FuzzyTapObj")]
	[NumberRange(0.05f, 5.0)]
	[Increment(0.05f)]
	public float DistanceObjFuzzyTapPos {
		get{
			return CtrlFuzzyTap.GetInstance ().DistanceObjFuzzyTapPos;
		}
		set {
			CtrlFuzzyTap.GetInstance ().DistanceObjFuzzyTapPos = value;
			OnValueChanged ("DistanceObjFuzzyTapPos", value);
		}
	}

	[Category("InGame")]
	[Sort(70)]
	[DisplayName("ファジータップ距離ObjWordJp")]
	[NumberRange(0.05f, 5.0)]
	[Increment(0.05f)]
	public float DistanceObjWordJpTapPos {
		get{
			return CtrlFuzzyTap.GetInstance ().DistanceObjWordJpTapPosRate;
		}
		set {
			CtrlFuzzyTap.GetInstance ().DistanceObjWordJpTapPosRate = value;
			OnValueChanged ("DistanceObjWordJpTapPos", value);
		}
	}

	//--------------------------------------------
	// Purchase カテゴリーに関する設定
	//--------------------------------------------

	[Category("Purchase")]
	[Sort(0)]
	[DisplayName("課金アイテム 広告削除")]
	public bool PurchaseAdDisable {
		// Each Purchase entry below reads and writes its own save-data flag, so toggling one
		// grants or removes that item in the stored state. No purchase call is made here.
		get{
			return CtrlSaveData.GetInstance().LoadPurchaseAdDisable();
		}
		set {
			OnValueChanged ("PurchaseAdDisable", value);
			CtrlSaveData.GetInstance().SavePurchaseAdDisable(value);
		}
	}
	[Category("Purchase")]
	[Sort(10)]
	[DisplayName("課金アイテム 試験チケット")]
	public bool PurchaseExamStageFreePass {
		get{
			return CtrlSaveData.GetInstance().LoadPurchaseExamStageFreePass();
		}
		set {
			OnValueChanged ("PurchaseExamStageFreePass", value);
			CtrlSaveData.GetInstance().SavePurchaseExamStageFreePass(value);
		}
	}
	[Category("Purchase")]
	[Sort(20)]
	[DisplayName("課金アイテム ランキングチケット")]
	public bool PurchaseRankingFreePass {
		get{
			return CtrlSaveData.GetInstance().LoadPurchaseRankingFreePass();
		}
		set {
			OnValueChanged ("PurchaseRankingFreePass", value);
			CtrlSaveData.GetInstance().SavePurchaseRankingFreePass(value);
		}
	}
	[Category("Purchase")]
	[Sort(30)]
	[DisplayName("課金アイテム 全部入りパック")]
	public bool PurchaseAllInPack {
		get{
			return CtrlSaveData.GetInstance().LoadPurchaseAllInPack();
		}
		set {
			OnValueChanged ("PurchaseAllInPack", value);
			CtrlSaveData.GetInstance().SavePurchaseAllInPack(value);
		}
	}
	[Category("Purchase")]
	[Sort(40)]
	[DisplayName("課金アイテム 速度チケット")]
	public bool PurchaseSlowModeFreePass {
		get{
			return CtrlSaveData.GetInstance().LoadPurchaseSlowModeFreePass();
		}
		set {
			OnValueChanged ("PurchaseSlowModeFreePass", value);
			CtrlSaveData.GetInstance().SavePurchaseSlowModeFreePass(value);
		}
	}
	[Category("Purchase")]
	[Sort(50)]
	[DisplayName("課金アイテム 全ステージ開放チケット")]
	public bool PurchaseUnlockAllStageFreePass {
		get{
			return CtrlSaveData.GetInstance().LoadPurchaseUnlockAllStageFreePass();
		}
		set {
			OnValueChanged ("PurchaseUnlockAllStageFreePass", value);
			CtrlSaveData.GetInstance().SavePurchaseUnlockAllStageFreePass(value);
		}
	}
	[Category("Purchase")]
	[Sort(60)]
	[DisplayName("課金アイテム 復習ステージチケット")]
	public bool PurchaseBrushUpStageFreePass {
		get{
			return CtrlSaveData.GetInstance().LoadPurchaseBrushUpStageFreePass();
		}
		set {
			OnValueChanged ("PurchaseBrushUpStageFreePass", value);
			CtrlSaveData.GetInstance().SavePurchaseBrushUpStageFreePass(value);
		}
	}
	[Category("Purchase")]
	[Sort(70)]
	[DisplayName("課金アイテム 画面のカラー全開放チケット")]
	public bool PurchaseScreenColorFreePass {
		get{
			return CtrlSaveData.GetInstance().LoadPurchaseScreenColorFreePass();
		}
		set {
			OnValueChanged ("PurchaseScreenColorFreePass", value);
			CtrlSaveData.GetInstance().SavePurchaseScreenColorFreePass(value);
		}
	}

	/// <summary>
	/// This entry and TrialSubscription share Sort(100), so the panel's ordering rule for equal
	/// priorities decides which appears first.
	/// </summary>
	[Category("Purchase")]
	[Sort(100)]
	[DisplayName("課金アイテム プレミアムサービス")]
	public bool PurchaseSubscription {
		get{
			return CtrlSaveData.GetInstance().LoadPurchaseSubscription();
		}
		set {
			OnValueChanged ("PurchaseSubscription", value);
			CtrlSaveData.GetInstance().SavePurchaseSubscription(value);
		}
	}

	[Category("Purchase")]
	[Sort(100)]
	[DisplayName("トライアルフラグ")]
	public bool TrialSubscription {
		get{
			return CtrlSaveData.GetInstance().LoadTrialSubscription();
		}
		set {
			OnValueChanged ("TrialSubscription", value);
			CtrlSaveData.GetInstance().SaveTrialSubscription(value);
		}
	}

	// サブスクリプションをクリアする
	[Category("Purchase")]
	[Sort(110)]
	[DisplayName("サブスクリプションログクリア")]
	public void ClearModelLogIap()
	{
		// Stores an empty string through the save controller rather than deleting the entry;
		// PrintModelLogIap afterwards prints whatever ModelLogIap produces from the stored value.
		CtrlSaveData.GetInstance ().SaveModelLogIap ("");
	}

	[Category("Purchase")]
	[Sort(110)]
	[DisplayName("サブスクリプションログをコンソール表示")]
	public void PrintModelLogIap()
	{
		ModelLogIap.PrintJson ();
	}

	//--------------------------------------------
	// Score カテゴリーに関する設定
	//--------------------------------------------

	//アプリ起動時のスコア値が初期化されるタイミングの数値を設定
	//例えば60が設定されている場合、60ゲーム開始時にスコア値が０になる
	[Category("Score")]
	[Increment(10000)]
	public int StartScoreNum {
		// Has no Sort attribute, so its position in the Score category is left to the panel. The
		// setter writes the static _startScoreNum that GetStartScoreNum returns.
		get {
			return _startScoreNum;
		}
		set {
			OnValueChanged ("StartScoreNum", value);
			_startScoreNum = value;
		}
	}

	// 背景に関する
			
	[Category("BG")]
	public bool VisibleBg{
		get {
			// activeSelf is the object's own active flag, so this reads true even when a parent
			// object is inactive and the background is not visible.
			return CtrlBg.GetInstance().PlaneBgObj.activeSelf;
		}
		set {
			OnValueChanged ("VisibleBg", value);	// ログに出す
			CtrlBg.GetInstance().PlaneBgObj.SetActive (value);
		}
	}
	[Category("BG")]
	public bool VisibleBgParticle{
		get {
			return CtrlBg.GetInstance().ParticleBgObj.activeSelf;
		}
		set {
			OnValueChanged ("VisibleBgParticle", value);	// ログに出す
			CtrlBg.GetInstance().ParticleBgObj.SetActive (value);
		}
	}

	//--------------------------------------------
	// ImageEffect カテゴリーに関する設定
	//--------------------------------------------

	[Category("ImageEffect")]
	[Sort(0)]
	[DisplayName("FxPro Bloom ON/OFF")]
	public bool BloomEnabled{
		// Wraps the main camera controller's GetFxPro and SetFxPro calls; nothing is saved, so the
		// setting lasts only for the session.
		get {
			return CtrlMainCamera.GetInstance().GetFxPro();
		}
		set {
			OnValueChanged ("BloomEnabled", value);	// ログに出す
			CtrlMainCamera.GetInstance().SetFxPro(value);
		}
	}
	
	[Category("ImageEffect")]
	[Sort(10)]
	[DisplayName("ScreenColor")]
	[NumberRange(0, 12)]
	public int ScreenColor{
		// Range 0 to 12 is panel metadata only. The setter saves the value first and then applies
		// it through CtrlScreen, so the stored and displayed colour change together.
		get {
			return CtrlSaveData.GetInstance().LoadScreenColor();
		}
		set {
			OnValueChanged ("ScreenColor", value);	// ログに出す
			CtrlSaveData.GetInstance().SaveScreenColor(value);
			CtrlScreen.GetInstance().SetScreenColor(value);
		}
	}

	[Category("ImageEffect")]
	public FxProNS.EffectsQuality BloomEffectsQuality{
		// GetComponent runs on every read and write with no null check, so the main camera object
		// must carry an FxPro component or this throws.
		get {
			FxPro fxpro = CtrlMainCamera.GetInstance().GetComponent<FxPro>();
			return fxpro.BloomParams.Quality;
		}
		set {
			// Order matters here: the quality is written into the camera's BloomParams, those
			// params are handed to the shared BloomHelper, and Init runs last so the helper works
			// with the new value.
			FxPro fxpro = CtrlMainCamera.GetInstance().GetComponent<FxPro>();
			OnValueChanged ("BloomEffectsQuality", value);	// ログに出す
			fxpro.BloomParams.Quality = value;
			FxProNS.Singleton<FxProNS.BloomHelper>.Instance.SetParams(fxpro.BloomParams);
			FxProNS.Singleton<FxProNS.BloomHelper>.Instance.Init();
		}
	}

	/// <summary>
	/// Same read and apply sequence as BloomEffectsQuality: edit BloomParams on the camera's FxPro,
	/// pass them to BloomHelper, then call Init. The threshold range stops at 0.99.
	/// </summary>
	[Category("ImageEffect")]
	[NumberRange(0, 0.99f)]
	[Increment(0.05f)]
	public float BloomEffectsThreshold{
		get {
			FxPro fxpro = CtrlMainCamera.GetInstance().GetComponent<FxPro>();
			return fxpro.BloomParams.BloomThreshold;
		}
		set {
			FxPro fxpro = CtrlMainCamera.GetInstance().GetComponent<FxPro>();
			OnValueChanged ("BloomEffectsThreshold", value);	// ログに出す
			fxpro.BloomParams.BloomThreshold = value;
			FxProNS.Singleton<FxProNS.BloomHelper>.Instance.SetParams(fxpro.BloomParams);
			FxProNS.Singleton<FxProNS.BloomHelper>.Instance.Init();
		}
	}

	/// <summary>
	/// Same sequence as the threshold entry; the intensity range runs from 0 to 3.
	/// </summary>
	[Category("ImageEffect")]
	[NumberRange(0, 3)]
	[Increment(0.1f)]
	public float BloomEffectsIntensity{
		get {
			FxPro fxpro = CtrlMainCamera.GetInstance().GetComponent<FxPro>();
			return fxpro.BloomParams.BloomIntensity;
		}
		set {
			FxPro fxpro = CtrlMainCamera.GetInstance().GetComponent<FxPro>();
			OnValueChanged ("BloomEffectsIntensity", value);	// ログに出す
			fxpro.BloomParams.BloomIntensity = value;
			FxProNS.Singleton<FxProNS.BloomHelper>.Instance.SetParams(fxpro.BloomParams);
			FxProNS.Singleton<FxProNS.BloomHelper>.Instance.Init();
		}
	}

	/// <summary>
	/// Same sequence again; the lower bound is 0.01 rather than 0, unlike threshold and intensity.
	/// </summary>
	[Category("ImageEffect")]
	[NumberRange(0.01f, 3)]
	[Increment(0.1f)]
	public float BloomEffectsSoftness{		// ぼかし強さ
		get {
			FxPro fxpro = CtrlMainCamera.GetInstance().GetComponent<FxPro>();
			return fxpro.BloomParams.BloomSoftness;
		}
		set {
			FxPro fxpro = CtrlMainCamera.GetInstance().GetComponent<FxPro>();
			OnValueChanged ("BloomEffectsSoftness", value);	// ログに出す
			fxpro.BloomParams.BloomSoftness = value;
			FxProNS.Singleton<FxProNS.BloomHelper>.Instance.SetParams(fxpro.BloomParams);
			FxProNS.Singleton<FxProNS.BloomHelper>.Instance.Init();
		}
	}

	[Category("ImageEffect")]
	[Sort(60)]
	[DisplayName("NewBloom On/Off")]
	public bool SleekRenderOnOff{		// NewBloom
		get {
			return CtrlMainCamera.GetInstance().GetBloom();
		}
		set {
			// Logged and raised as "SleekRenderOn/Off", which differs from the property name
			// SleekRenderOnOff.
			OnValueChanged ("SleekRenderOn/Off", value);	// ログに出す
			CtrlMainCamera.GetInstance().SetBloom(value);
		}
	}

	//--------------------------------------------
	// TTS カテゴリーに関する設定
	//--------------------------------------------


	[Category("TTS")]
	[Sort(10)]
	[NumberRange(0.1f, 1)]
	[Increment(0.1f)]
	public float TTSVolume{
		// Volume and pitch proxy CtrlTTS directly and are not saved from here.
		get {
			return CtrlTTS.GetInstance().Volume;
		}
		set {
			OnValueChanged ("TTSVolume", value);	// ログに出す
			CtrlTTS.GetInstance().Volume = value;
		}
	}

	[Category("TTS")]
	[Sort(20)]
	[NumberRange(0.5f, 2f)]
	[Increment(0.1f)]
	public float TTSPitch{
		get {
			return CtrlTTS.GetInstance().Pitch;
		}
		set {
			OnValueChanged ("TTSPitch", value);	// ログに出す
			CtrlTTS.GetInstance().Pitch = value;
		}
	}

	[Category("TTS")]
	[DisplayName("OpenTTSSetting")]
	[Sort(40)]
	public void TTSOpenTTSSetting() {
		EasyTTSUtil.OpenTTSSetting();
	}

	[Category("TTS")]
	[DisplayName("OpenSoundSetting")]
	[Sort(41)]
	public void TTSOpenSoundSetting() {
		CtrlTTS.GetInstance().OpenSoundSetting();
	}

	[Category("TTS")]
	[DisplayName("TTSGetEnginePkg")]
	[Sort(50)]
	public void TTSGetEnginePkg() {
		// Logs the entry count first and then each entry in order; an empty array produces only
		// the count line.
		string[] strArr = EasyTTSUtil.GetEnginePkgArray ();
		Debug.Log ("#TTSGetEnginePkg num : " + strArr.Length);
		for (int i=0; i<strArr.Length; ++i) {
			Debug.Log (strArr [i]);
		}
	}

	[Category("TTS")]
	[DisplayName("TTSGetEngineName")]
	[Sort(51)]
	public void TTSGetEngineName() {
		// Same logging pattern as TTSGetEnginePkg, over the engine name array.
		string[] strArr = EasyTTSUtil.GetEngineNameArray ();
		Debug.Log ("#TTSGetEngineName num : " + strArr.Length);
		for (int i=0; i<strArr.Length; ++i) {
			Debug.Log (strArr [i]);
		}
	}

	// TTSチェックパッケージ
	[Category("TTS")]
	[DisplayName("TTSCheckPkg")]
	[Sort(53)]
	public void TTSCheckPkg() {
		// CheckPkg runs before PrintCheckPkgFlag, so the printed flags follow a fresh check.
		CtrlTTS.GetInstance ().CheckPkg ();
		CtrlTTS.GetInstance ().PrintCheckPkgFlag ();
	}

	// エモパー導入済みチェック
	[Category("TTS")]
	[DisplayName("PrintEmoparInstalled")]
	[Sort(55)]
	public void PrintEmoparInstalled() {
		CtrlTTS.GetInstance().PrintEmoparInstalled();
	}

	// Volume
	[Category("TTS")]
	[DisplayName("PrintVolumes")]
	[Sort(56)]
	public void PrintVolumes() {
		CtrlTTS.GetInstance().PrintVolumes();
	}

	// TTSチェック日時クリア
	[Category("TTS")]
	[Sort(60)]
	[DisplayName("TTS環境チェック日時クリア")]
	public void ClearCheckTts() {
		CtrlSaveData.GetInstance().SaveCheckTtsDateTime(-240);
	}

	// エモパーチェック日時クリア
	[Category("TTS")]
	[Sort(60)]
	[DisplayName("エモパー環境チェック日時クリア")]
	public void ClearCheckEmopar() {
		CtrlSaveData.GetInstance().SaveCheckEmoparDateTime(-240);
	}

	[Category("TTS")]
	[Sort(70)]
	[NumberRange(0.1f, 1)]
	[Increment(0.1f)]
	public float DuckingVolumeRate{
		// The three ducking settings proxy fields on CtrlSound. Each setter writes the field
		// before logging, and nothing is saved.
		get {
			return CtrlSound.GetInstance().DuckingVolumeRate;
		}
		set {
			CtrlSound.GetInstance().DuckingVolumeRate = value;
			OnValueChanged ("DuckingVolumeRate", value);	// ログに出す
		}
	}
	[Category("TTS")]
	[Sort(80)]
	[NumberRange(0f, 5)]
	[Increment(0.1f)]
	public float DuckingTime{
		get {
			return CtrlSound.GetInstance().DuckingTime;
		}
		set {
			CtrlSound.GetInstance().DuckingTime = value;
			OnValueChanged ("DuckingTime", value);	// ログに出す
		}
	}
	[Category("TTS")]
	[Sort(90)]
	public Ease DuckingEaseType{
		get {
			return CtrlSound.GetInstance().DuckingEaseType;
		}
		set {
			CtrlSound.GetInstance().DuckingEaseType = value;
			OnValueChanged ("DuckingEaseType", value);	// ログに出す
		}
	}

	// 画面のサイズ
	private void _screenChange(float screenRate){
		// Shared by the SCREEN preset actions, which pass the fractions 0.9, 0.8, 0.7, 0.5 and
		// 0.3.
		CtrlScreen.GetInstance().ScreenChange(screenRate);
	}

	[Category("SCREEN")]
	[Sort(0)]
	public void ScreenChange90Per(){
		_screenChange(0.9f);
	}
	[Category("SCREEN")]
	[Sort(10)]
	public void ScreenChange80Per(){
		_screenChange(0.8f);
	}
	[Category("SCREEN")]
	[Sort(20)]
	public void ScreenChange70Per(){
		_screenChange(0.7f);
	}
	[Category("SCREEN")]
	[Sort(30)]
	public void ScreenChange50Per(){
		_screenChange(0.5f);
	}
	[Category("SCREEN")]
	[Sort(40)]
	public void ScreenChange30Per(){
		_screenChange(0.3f);
	}
	[Category("SCREEN")]
	[Sort(50)]
	public int ScreenFps{
		// The setter saves the rate and also sets Application.targetFrameRate, so the change
		// applies immediately as well as after a restart.
		get {
			return CtrlSaveData.GetInstance().LoadTargetFps();
		}
		set {
			OnValueChanged ("TargetFps", value);	// ログに出す
			CtrlSaveData.GetInstance().SaveTargetFps(value);
			Application.targetFrameRate = value;
		}
	}
	[Category("SCREEN")]
	[Sort(70)]
	public bool AutoResolution{
		get {
			// Only saved; nothing changes at runtime here, which is why the log label notes that a
			// reboot is needed.
			return CtrlSaveData.GetInstance().LoadAutoResolution();
		}
		set {
			OnValueChanged ("AutoResolution(need reboot)", value);	// ログに出す
			CtrlSaveData.GetInstance().SaveAutoResolution(value);
		}
	}

	[Category("SCREEN")]
	[Sort(80)]
	[DisplayName("強制的にスクリーン破壊をスキップする")]
	public bool SkipExploder{
		// This setter does not call OnValueChanged, so changes are neither logged nor raised
		// through PropertyChanged.
		get {
			return CtrlExploder.GetInstance ().SkipExploder;
		}
		set {
			CtrlExploder.GetInstance ().SkipExploder = value;
		}
	}

	[Category("SCREEN")]
	[Sort(900)]
	public bool FullScreen{
		get {
			// Maps directly onto Unity's Screen.fullScreen and is not saved.
			return Screen.fullScreen;
		}
		set {
			OnValueChanged ("VFullScreen", value);	// ログに出す
			Screen.fullScreen = value;
		}
	}

	[Category("SaveData")]
	[Sort(0)]
	[DisplayName("TestSaveDataFile")]
	public void TestSaveDataFile()
	{
		// Runs the local file existence check before the load, in that order, through the save
		// controller.
		CtrlSaveData.GetInstance ().CheckExistLocalSaveDataFile ();
		CtrlSaveData.GetInstance ().LoadSaveDataFileFromDropBox();

	}

	[Category("SaveData")]
	[Sort(10)]
	[DisplayName("ClearMsgBoxCategoryInfo")]
	public void ClearMsgBoxCategoryInfo()
	{
		// Stores false for the flag, so the message box counts as not yet viewed.
		CtrlSaveData.GetInstance ().SaveViewMsgBoxMenuCategoryInfo (false);
	}

	[Category("SaveData")]
	[Sort(20)]
	[DisplayName("ClearMsgBoxPracticeInfo")]
	public void ClearMsgBoxPracticeInfo()
	{
		CtrlSaveData.GetInstance ().SaveViewMsgBoxMenuPracticeInfo (false);
	}

	[Category("SaveData")]
	[Sort(30)]
	[DisplayName("TIPSインデックス")]
	public int TipsIndex{
		get {
			return CtrlSaveData.GetInstance().LoadTipsIndex();
		}
		set {
			OnValueChanged ("TipsIndex", value);	// ログに出す
			CtrlSaveData.GetInstance().SaveTipsIndex(value);
		}
	}



	[Category("SaveData")]
	[Sort(40)]
	[DisplayName("強制バージョンアップチェック")]
	public void ClearLastUpdateCheckDateTime()
	{
		// ForceCheck is set and the stored last-check string is overwritten with a fixed value
		// before CheckStart runs. CheckStart therefore begins with both already in place.
		checkUpdateScript.GetInstance().ForceCheck = true;

		PlayerPrefs.SetString ("lastUpdateCheckDateTime", "2016-10-10"); 

		checkUpdateScript.GetInstance().CheckStart();
	}

	[Category("SaveData")]
	[Sort(45)]
	[DisplayName("ストアからバージョンを取得する(コンソールに表示)")]
	public void GetStoreVersion()
	{
		checkUpdateScript.GetInstance().GetStoreVersion();
	}

	[Category("SaveData")]
	[Sort(50)]
	[DisplayName("レビュー再表示までの有効期間クリア")]
	public void ClearAdOffCampaignCheckDateTime()
	{
		// Stores 0 as the review request time.
		CtrlSaveData.GetInstance ().SaveReviewRequestDateTime (0);
	}

	[Category("SaveData")]
	[Sort(50)]
	[DisplayName("最後に単語の落下速度変更した日時をクリア")]
	public void ClearLastChangeWordSpeedDateTime()
	{
		CtrlSaveData.GetInstance().ResetLastChangeWordSpeedDateTime ();
	}

	[Category("SaveData")]
	[Sort(60)]
	[DisplayName("最後に昇段試験をプレイした日時をクリア")]
	public void ClearLastRunExamStageDateTime()
	{
		CtrlSaveData.GetInstance().ResetLastRunExamStageDateTime ();
	}

	[Category("SaveData")]
	[Sort(70)]
	[DisplayName("強制的にインフォメーションの最後を未読にする")]
	public void DebugSaveInformationHistoryLastUnread()
	{
		CtrlSaveData.GetInstance().DebugSaveInformationHistoryLastUnread ();
	}

	[Category("SaveData")]
	[Sort(80)]
	[DisplayName("PlayerPrefs全削除")]
	public void AllDeletePlayerPrefs()
	{
		// Removes every PlayerPrefs key, including the update-check and backup keys that
		// PrintLogPlayerPrefs reads.
		PlayerPrefs.DeleteAll ();
	}

	[Category("SaveData")]
	[Sort(90)]
	[DisplayName("PlayerPrefs主要な内容をログ表示")]
	public void PrintLogPlayerPrefs()
	{
		// Logs only three fixed keys; a key that is absent produces no line.
		_printLogPlayerPrefsStr("lastUpdateCheckDateTime");
		_printLogPlayerPrefsStr("persistentDataPath");
		_printLogPlayerPrefsStr("BackupSaveData");
	}

	private void _printLogPlayerPrefsStr(string key) {
		// The HasKey guard skips absent keys. Every value is read with GetString, so keys stored
		// as int or float would not show their numbers here.
		if (PlayerPrefs.HasKey (key)) {
			Debug.Log ("    "+key+" : "+PlayerPrefs.GetString(key));
		}
	}

	[Category("SaveData")]
	[Sort(91)]
	[DisplayName("最後に復習ステージをプレイした日時をクリア")]
	public void ClearLastRunBrushUpStageDateTime()
	{
		CtrlSaveData.GetInstance ().ResetLastRunBrushUpStageDateTime ();
	}

	[Category("SaveData")]
	[Sort(92)]
	[DisplayName("作者のアプリ チェック日時をクリア")]
	public void ClearCheckOtherAppDateTime() {
		CtrlSaveData.GetInstance ().DebugSaveCheckOtherAppDateTime ();
	}

	[Category("SaveData")]
	[Sort(93)]
	[DisplayName("初めてプレイした日時を現在時間で上書きする")]
	public void UpdateFirstPlayDateTime()
	{
		CtrlSaveData.GetInstance().SaveFirstPlayDateTime();
	}
	[Category("SaveData")]
	[Sort(94)]
	[DisplayName("初めてプレイした日時を3日前の日時で上書きする")]
	public void UpdateFirstPlayDateTime10DaysAgo()
	{
		// The label says three days ago and the call passes -3; the method name mentions ten days.
		CtrlSaveData.GetInstance().DebugFirstPlayDateTime(-3);
	}




	[Category("Test")]
	[Sort(0)]
	[DisplayName("SendLocalNotification")]
	public void SendLocalNotification()
	{
		CtrlLocalNotification.GetInstance().SendLocalNotification("タイトルテスト", "メッセージテスト", 10); // 10秒後に送信
	}

	[Category("Test")]
	[Sort(1)]
	[DisplayName("CrashReportTest")]
	public void CrashReportTest()
	{
	}

	[Category("Test")]
	[Sort(2)]
	[DisplayName("CrashReportTest2")]
	public void CrashReportTest2()
	{
		// Writing index 15 of a 10-element array throws IndexOutOfRangeException, which escapes to
		// the caller.
		int [] intArr = new int [10];
		intArr[15] = 30;									// インデックス範囲外(0 - (10-1))
	}

	// 保証用入力コードテスト
	[Category("Test")]
	[Sort(7)]
	[DisplayName("保証用入力コードテスト")]
	public  void CheckInputCodeTest(){
		long timestamp = 12345;
		CtrlInputCode.GetInstance().CheckInputCode(timestamp);
	}

	//-----------------------------------
	// 広告に関するカテゴリ
	//-----------------------------------
	//強制的に広告を表示するフラグ
	[Category("AD")]
	[Sort(0)]
	[DisplayName("強制的に広告を表示する")]
	public bool AdForceDisplay {
		// Writes the static flag that IsAdForceDisplay returns to gameplay code.
		get {
			return _isAdForceDisplay;
		}
		set {
			OnValueChanged ("IsAdForceDisplay", value);

			_isAdForceDisplay = value;
		}
	}

	[Category("AD")]
	[Sort(5)]
	[DisplayName("AdMob動画リワード広告を読み込む")]
	public void RequestMovieAd(){
	}

	[Category("AD")]
	[Sort(10)]
	[DisplayName("AdMob動画リワード広告を表示する")]
	public void PlayMovieAd(){
	}

	//--------------------------------------------------
	// AdMob (通常広告)
	//--------------------------------------------------
	[Category("AD")]
	[Sort(20)]
	[DisplayName("AdMobインタースティシャル読み込み開始")]
	public void LoadAdMobInterstitialAd(){
	}
	[Category("AD")]
	[Sort(21)]
	[DisplayName("AdMobインタースティシャル表示")]
	public void ShopAdMobInterstitialAd(){
	}

	[Category("AD")]
	[Sort(30)]
	[DisplayName("AdMob 音量設定")]
	[NumberRange(0f, 1)]
	[Increment(0.1f)]
	public float VolumeAd{
		get {
			// Logs on every read, so each time the panel refreshes this value a console line
			// appears. The setter only saves the volume.
			float volume=CtrlSaveData.GetInstance().LoadVolumeAd();
			Debug.Log("# Ad Volume : "+volume );
			return volume;
		}
		set {
			OnValueChanged ("VolumeAd", value);	// ログに出す
			CtrlSaveData.GetInstance().SaveVolumeAd(value);
		}
	}

	/// <summary>
	/// GameObject.Find returns only active objects, so this reads true when an active object with
	/// the name exists and false otherwise.
	/// </summary>
	private bool _getCam(string name)
	{
		GameObject gObj = GameObject.Find (name);
		if (gObj) {
			return gObj.activeSelf;
		}
		return false;
	}

	/// <summary>
	/// Does nothing when no active object with that name is found.
	/// </summary>
	private void _setCam(string name, bool active)
	{
		GameObject gObj = GameObject.Find (name);
		if (gObj) {
			gObj.SetActive( active );
		}
	}

	//--------------------------------------------
	// カメラ関連
	//--------------------------------------------
	[Category("Camera")]
	[Sort(0)]
	public bool CameraMain{
		get {
			// The three camera toggles look up their objects by GameObject name through _getCam
			// and _setCam.
			return _getCam("MainCamera"); 
		}
		set {
			_setCam("MainCamera",value); 
		}
	}
	[Category("Camera")]
	[Sort(10)]
	public bool CameraOffScreen{
		get {
			return _getCam("OffScreenCamera"); 
		}
		set {
			_setCam("OffScreenCamera",value); 
		}
	}
	[Category("Camera")]
	[Sort(20)]
	public bool CameraNoFilter{
		get {
			return _getCam("NoFilterCamera"); 
		}
		set {
			_setCam("NoFilterCamera",value); 
		}
	}

	// パラメータ調整用
	[Category("パラメータ調整")]
	[Sort(0)]
	[DisplayName("パラメータ調整用変数0")]
	[Increment(0.1f)]
	public float TmpParam0{
		// Writes the static _valueTmpParam0 that ValueTmpParam0 exposes, which starts at 1.0. No
		// range is set, only a 0.1 step.
		get { 
			return _valueTmpParam0; 
		}
		set {
			_valueTmpParam0 = value;
			OnValueChanged ("tmpParam0", value);	// ログに出す
		}
	}


	//--------------------------------------------
	// AbTesting カテゴリーに関する設定
	//--------------------------------------------

	// A/Bテスト用　端末トークンを表示
	[Category("ABテスト")]
	[Sort(0)]
	[DisplayName("端末トークンをコンソール表示")]
	public void ABTestPrintDeviceToken()
	{
	}

	// A/Bテスト用　1回目プレイ時のフラグ指定
	[Category("ABテスト")]
	[Sort(0)]
	[DisplayName("初日だけ試験無制限にするか？フラグ表示")]
	public void ABTestPrintExamFreeFirstDateEnable()
	{
	}



	// 内部用:OnValueChanged
	// めんどくさいのでenumで受けずにSROptions側で判定してと仕様
	private void OnValueChanged (string name, object newValue)
	{
		// Formats the name and value, then raises PropertyChanged. Example: setting ScreenFps to
		// 30 logs "[SRDebug] TargetFps value changed to 30" and raises the event with "TargetFps".
		Debug.Log (SRF.SRFStringExtensions.Fmt ("[SRDebug] {0} value changed to {1}", name, newValue));
		OnPropertyChanged(name);
	}

	/// <summary>
	/// Returns the single shared instance. Most field-backed state is static anyway, so any
	/// instance sees the same flags.
	/// </summary>
	public static SROptions Current {
		get {
			return _current;
		}
	}

	#region You are about to obfuscate the above class

	/// <summary>
	/// Created once during type initialization and readonly, so Current never changes after that.
	/// </summary>
	static readonly SROptions _current = new SROptions();

	/// <summary>
	/// The constructor takes min first, then max, while the fields are declared in the opposite
	/// order. Float arguments widen to double, and nothing in this class enforces the bounds on the
	/// setters.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class NumberRangeAttribute : Attribute
	{
		public readonly double Max;
		public readonly double Min;

		public NumberRangeAttribute(double min, double max)
		{
			Min = min;
			Max = max;
		}
	}

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class IncrementAttribute : Attribute
	{
		/// <summary>
		/// Step size for the panel control, stored as double for both int and float properties.
		/// </summary>
		public readonly double Increment;

		public IncrementAttribute(double increment)
		{
			Increment = increment;
		}
	}


	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
	public sealed class SortAttribute : Attribute{
		/// <summary>
		/// Lower values sort earlier, going by the 0, 10, 20 pattern used throughout this class.
		/// </summary>
		public readonly int SortPriority;
		public SortAttribute(int priority){
			SortPriority = priority;
		}
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
	public sealed class DisplayNameAttribute : Attribute{
		/// <summary>
		/// The label shown in place of the member name.
		/// </summary>
		public readonly string Name;
		public DisplayNameAttribute(string name){
			Name = name;
		}
	}

	//----OnValueChanged ---------------

	public event SROptionsPropertyChanged PropertyChanged;

	/// <summary>
	/// The null check skips raising when there are no subscribers; otherwise handlers receive this
	/// instance and the name string given by the caller.
	/// </summary>
	public  void OnPropertyChanged(string propertyName)
	{
		if (PropertyChanged != null)
			PropertyChanged(this, propertyName);
	}

	#endregion
}
