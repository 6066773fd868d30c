/*
 * Bridges the game to native Android code and to a game server. It speaks text through a call on
 * the current activity, and it checks installed packages and stream volumes through Android system
 * services. It also runs login, payment, purchase and ranking exchanges over HTTP. Play throttles
 * speech using the time of the previous utterance and a single pending coroutine, then hands the
 * text to Android_Speak. Login runs Android_Login, then Unity_Login_State (which stores the
 * session fields), then SendPostLogin (which fetches the player id); the later server requests
 * reuse those fields, so they need a completed login first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;
using LitJson;

using DG.Tweening;

public class CtrlTTS : MonoBehaviour {
	/// <summary>
	/// When true, most Android bridge methods skip the native call and either log or feed fixed
	/// data into the callbacks, so login and payment flows can run without the device side;
	/// Android_Speak still calls native code.
	/// </summary>
	public static bool iSText = false;
	/// <summary>
	/// When false, ChakBuyItemState returns at once and leaves the saved purchase flags unchanged.
	/// </summary>
	public static bool iSSDK = true;

    /// <summary>
    /// Session fields are filled only by Unity_Login_State on state_code 300; they stay null until
    /// then and are sent with the server requests.
    /// </summary>
    string sessionId;
	string channelId;
	string platformname;
	string deviceUniqueID;
	string gameId;
	string pmtChannelId;
	string verifyId;
	/// <summary>
	/// Server-side player id, set from result.iosId in SendPostLogin or fixed in test mode; it is
	/// zero until login completes and is sent as roleId in payment, purchase and ranking requests.
	/// </summary>
	int mPlayerId;

	/// <summary>
	/// Base address for every request path; GetGameURL replaces it at run time, and requests that
	/// already built their URL keep the old address.
	/// </summary>
	public string GameURL_address = "http://203.0.113.10:7070";
	bool b_Success = false;

    /// <summary>
    /// Maps an index to each purchasable item name; ChakBuyItemState and TestChakBuyItemState
    /// iterate the values to reset all eight items, and each value must match a case in
    /// UpdataItemState or it is only logged.
    /// </summary>
    Dictionary<int,string> itemIdList = new Dictionary<int, string>(){ {0,"English.zhaungru"},
        {1,"English.qcad"},
        {2,"English.wujinkaoshi"},
        {3,"English.wujinpaiming"},
        {4, "English.danci"},
        {5, "English.wutai"},
        {6, "English.beijing"},
        {7,"English.wujinfuxi"}};

    static CtrlTTS _instance;

	public string GetChannelId{
		get{
			return channelId;
		}
		private set{ channelId = value;}
	}

	public string GetPmtChannelId{
		get{
			return pmtChannelId;
		}
		private set{ pmtChannelId = value;}
	}

	public string GetGameId{
		get{
			return gameId;
		}
		private set{ gameId = value;}
	}

	public int GetPlayerId{
		get{
			return mPlayerId;
		}
		private set{ mPlayerId = value;}
	}

    public bool GetiSText {
        get {
            return iSText;
        }
    }

	public bool GetiSSDK {
		get {
			return iSSDK;
		}

	}

    public static CtrlTTS GetInstance() {
		return _instance;
	}

    void Awake() {
		// The singleton is the CtrlTTS attached to the object named GameSystem, not necessarily
		// this component; GetInstance returns null until some CtrlTTS has run Awake, and a missing
		// GameSystem object makes GetComponent throw a null reference.
		_instance = GameObject.Find("GameSystem").GetComponent<CtrlTTS>();
	}

    [SerializeField]
	private float _volume = 1.0f;
	public float Volume {
		get{
			return _volume;
		}
		// Clamps into 0 to 1, so 1.3 is stored as 1.0 and -0.2 as 0; Play treats 0 as mute and
		// returns before speaking.
		set{
			_volume = value;
			if (0 > _volume) { _volume = 0; }
			if (1.0f < _volume) { _volume = 1.0f; }
		}
	}
    [SerializeField]
    private float _pitch = 1.0f;
	public float Pitch {
		get{
			return _pitch;
		}
		// Clamps into 0.5 to 2.0, so 0.3 becomes 0.5 and 2.5 becomes 2.0.
		set{
			_pitch = value;
			if (0.5f > _pitch) { _pitch = 0.5f; }
			if (2.0f < _pitch) { _pitch = 2.0f; }
		}
	}

	// TTSインストールチェックに使用するフラグ
	private bool _isTtsInstall = true; // 起動前に不許可と判明しているか
	/// <summary>
	/// Starts true and turns false only when CheckPkg runs a check and does not find the engine
	/// package; Play skips ducking while it is false.
	/// </summary>
	public bool IsTtsInstall {
		get {
			return _isTtsInstall;
		}
	}
    [SerializeField]
    [Header("TTS環境チェック要求 再表示期間間隔(N時間)")]
    private int _requestDateTimeHour = 72;

    [SerializeField]
    [Header("Emopar環境チェック要求 再表示期間間隔(N時間)")]
    private int _requestEmoparDateTimeHour = 96;


	// 自動再生頻度調整関連
	private const float AutoCtrlRateDiffCancelSec = 0.15f;
	/// <summary>
	/// Minimum gap in seconds between utterances; Play delays speech by whatever part of this gap
	/// has not yet passed.
	/// </summary>
	private const double PlayTtsMinInterval = 0.5; //自動再生時の200ms間隔待ちの代わり
	/// <summary>
	/// realtimeSinceStartup of the last Play that got past the volume check; it is 0 after Init, so
	/// the first Play usually sees a large gap and speaks at once.
	/// </summary>
	private double _playTtsPrevTime = 0.0;
	private const float DefaultRate = 0.5f;
	private const float AutoCtrlRateFast = DefaultRate + 0.3f;
	/// <summary>
	/// Holds the one pending delayed utterance; a new delayed Play stops it, so at most one queued
	/// text waits at a time.
	/// </summary>
	private IEnumerator _coroutine = null;

	// Sharp端末TTS関連
	private bool _isEmopaVolumeCheckResult = false; // true:WarningShow済み flase:npop送信判定済 or emoparなし

    public bool IsEmopaVolumeLow
    {
        get { return _isEmopaVolumeCheckResult; }
    }

	// Google TTS パッケージ名
	public const string GOOGLE_TTS_PACKAGE_NAME = "com.google.android.tts";
	public const string HAMARU1_PACKAGE_NAME = "jp.co.alrenor32";

	// パッケージチェック用定数
	private const int STREAM_VOICE_CALL   = 0x00000000;
	private const int STREAM_SYSTEM       = 0x00000001;
	private const int STREAM_RING         = 0x00000002;
	private const int STREAM_MUSIC        = 0x00000003;
	private const int STREAM_ALARM        = 0x00000004;
	private const int STREAM_NOTIFICATION = 0x00000005;
	private const int STREAM_DTMF         = 0x00000008;
	private const int STREAM_EMOPAR       = 0x00000009;


    /// <summary>
    /// 初期化
    /// </summary>
	public void Init()
	{
		// ボリュームは一時的に、ここでConfigから受け取る（Configは1項目ずつ読む処理なので、グローバルで持たず都度読むための措置）
		// ※EASY2017用の暫定対応
		Volume = CtrlSaveData.GetInstance().LoadVolumeVoice();
		// The saved volume goes through the Volume setter, so an out-of-range saved value is
		// clamped; then the speech helper is set up for en-US with the engine package, and the
		// previous-utterance time is reset so the next Play is not delayed.
		EasyTTSUtil.Initialize("en-US", GOOGLE_TTS_PACKAGE_NAME);
		_playTtsPrevTime = 0.0;
        UnityEngine.Debug.Log("[ms020] CtrlTTS Initialize");
	}

    public void PrintCheckPkgFlag()
    {
        UnityEngine.Debug.Log("[ms020] PrintCheckPkgFlag _isTtsInstall:" + _isTtsInstall);
    }

	/// <summary>
    /// TTSインストール確認
    /// </summary>
    public void CheckPkg()
    {
        // If the saved next-check time is still in the future, nothing is checked and
        // _isTtsInstall keeps its current value, which is true on a fresh start.
        if (CtrlSaveData.GetInstance().LoadCheckTtsDateTime() > DateTime.Now)
        {
            UnityEngine.Debug.Log("[ms020] CtrlTTS LoadCheckTtsDateTime() false");
            return;
        }
        
        // A found engine schedules the next check _requestDateTimeHour hours ahead (72 by
        // default); a missing engine saves no date, so every later CheckPkg checks again.
        if (_isExistPkg())
        {
            _isTtsInstall = true; // インストールされている（GoogleTTSがインストールされている場合、falseになることはない）
            UpdateCheckTtsDateTime();
            return;
        }
                
        _isTtsInstall = false; // インストールされていない
        return;
    }

    public bool CheckPkgHamaru()
    {
        // Scans the installed applications for HAMARU1_PACKAGE_NAME; unlike CheckPkg, no saved
        // date limits how often this runs.
        return _isPackageInstalled(HAMARU1_PACKAGE_NAME);
    }


	/// <summary>
	/// EasyTTSを使ってTTS環境のチェックを行う
	/// </summary>
	/// <returns>true:TTS環境OK false:NG</returns>
	private bool _isExistPkg()
	{
		// Returns true only if the engine list contains exactly GOOGLE_TTS_PACKAGE_NAME; other
		// engines in the list count as missing, and a null list counts as no engine.
		string[] pkgArray = EasyTTSUtil.GetEnginePkgArray();

        if (null == pkgArray)
        {
            UnityEngine.Debug.Log("[ms020] CtrlTTS pkgArray is Null");
            return false;
        }

        UnityEngine.Debug.Log("[ms020] CtrlTTS TTSGetEnginePkg num : " + pkgArray.Length);
		for(int i=0;i<pkgArray.Length;i++) {
            UnityEngine.Debug.Log("[ms020] CtrlTTS TTSGetEnginePkg : " + pkgArray[i]);
		}
		
		for(int i=0;i<pkgArray.Length;i++) {
            UnityEngine.Debug.Log("[ms020] CtrlTTS pkg : " + pkgArray[i]);
			// いずれかのTTSパッケージがインストールされているか
			if(GOOGLE_TTS_PACKAGE_NAME == pkgArray[i])
			{
                UnityEngine.Debug.Log("[ms020] CtrlTTS pkg is install OK! : " + pkgArray[i]);
				return true;
			}
		}
        UnityEngine.Debug.Log("[ms020] CtrlTTS pkg no install... : " + GOOGLE_TTS_PACKAGE_NAME);
		return false;
	}

    /// <summary>
    /// 前回発声からの経過時間を計算し返却。前回発声時間の更新はしない
    /// </summary>
    /// <param name="prevTime">前回発声時間</param>
    /// <returns>経過時間</returns>
	private double _getPrevDiffTime(double prevTime)
	{
		// Seconds since prevTime on the unscaled clock, so changing Time.timeScale does not change
		// the measured gap.
		return Time.realtimeSinceStartup - prevTime;
	}

    /// <summary>
    /// 再生速度調整した再生速度を計算し返却します
    /// </summary>
    /// <param name="autoCtrlRate">再生速度調整ON/OFF</param>
    /// <param name="diff">前回発声からの経過時間</param>
    /// <returns>再生速度</returns>
	private float _getPlayRate(bool autoCtrlRate, double diff)
	{
		// The gap is not consulted: the rate is DefaultRate 0.5 when adjustment is off and
		// AutoCtrlRateFast 0.8 when it is on.
		if(false == autoCtrlRate) { return DefaultRate; }
        return AutoCtrlRateFast;
	}

    /// <summary>
    /// 再生依頼発声したい文字列、ダッキング ON/OFF、自動再生速度調整 ON/OFF を引数に取る
    /// </summary>
    /// <param name="str">発声したい文字列</param>
    /// <param name="ducking">ダッキング ON/OFF</param>
    /// <param name="autoCtrlRate">再生速度調整 ON/OFF</param>
    /// <param name="flush">再生速度調整 ON/OFF</param>
    public void Play(string str, bool ducking, bool autoCtrlRate, bool flush) {
        UnityEngine.Debug.Log("Play  %^" + str + "," + ducking + "," + autoCtrlRate + "," + flush);
        // ダッキング処理
        if (_isTtsInstall && CtrlSaveData.GetInstance().LoadDucking() && ducking && 0.0f < Volume ) {
			// Ducking starts before the mute return and the rate-cancel check below, so it can
			// start for a call that then speaks nothing.
			CtrlSound.GetInstance ().StartDucking ();
		}

		// emoparとの兼ね合いで、ここでハイフンを置換しておく
		if (-1 < str.IndexOf("‐", StringComparison.Ordinal))
		{
			// Replaces the Unicode hyphen character with an ASCII hyphen-minus; the IndexOf guard
			// only skips the Replace when none is present.
			str = str.Replace("‐", "-");
		}

		// ボリューム0は単に何もしない
        if (0 >= Volume)
        {
            // A muted call returns before _playTtsPrevTime is updated, so it does not count toward
            // the gap of the next call.
            return;
        }

		// ここから音声処理部（既存のstrの生成からは切り離した方がよいかもしれない）
        double diff = _getPrevDiffTime(_playTtsPrevTime);
        // The time is recorded before the cancel check, so a run of rapid auto-rate calls keeps
        // moving the reference forward: with calls 0.1 s apart, every call after the first is
        // dropped.
        _playTtsPrevTime = Time.realtimeSinceStartup;

        // 自動発声レート調整かつ前回発声から一定時間経っていない場合は発声しない
        if (autoCtrlRate && AutoCtrlRateDiffCancelSec > diff) { return; }

        // 発声の速度決定
        float rate = _getPlayRate(autoCtrlRate, diff);

        // 200ms以上時間が経過していない場合のwait時間を計算
        // （間に余分なwaitの入るのを防ぐため、すでに200ms以上時間は空いているチェック外す）
        double delay = PlayTtsMinInterval - diff;

		// Worked example: a gap of 0.6 s gives a delay of -0.1, so the text is spoken now; a gap
		// of 0.3 s gives a delay of 0.2, so the text waits 0.2 s in a coroutine; with auto rate
		// on, a gap of 0.1 s was already cancelled above.
		if (0 >= delay) { Android_Speak(str); }
		else
		{
			// Stopping the pending coroutine drops its text unspoken; only the newest delayed text
			// survives.
			if (null != _coroutine) { StopCoroutine(_coroutine);	}
			_coroutine = _play ((float)delay, str, _volume, rate, _pitch, flush);
			StartCoroutine (_coroutine);
		}

    }

	/// <summary>
    /// コルーチン再生
    /// </summary>
    private IEnumerator _play(float delay, string str, float volume, float rate, float pitch, bool flush)
    {
        yield return new WaitForSeconds(delay);

		Android_Speak(str);

        // Cleared after speaking so a later Play does not try to stop a finished coroutine.
        _coroutine = null;
	}

    public void Reset() {
		// Stops every coroutine on this component, including a pending utterance and any running
		// server requests such as order polling.
		StopAllCoroutines ();
	}

    /// <summary>
    /// Esayの不許可設定で起動したとき等のメッセージ出力判定
    /// </summary>
    /// <returns>True:出力要求 False:出力不要</returns>
    public bool IsCheckTtsInstallMessage()
    {
        if (!_isTtsInstall)
        {
            return false;	// 出さないとき
        }
        return false;
    }

    /// <summary>
    /// Ttsのパイプラインチェック日時を更新
    /// </summary>
    public void UpdateCheckTtsDateTime()
    {
        
        // Pushes the next TTS check _requestDateTimeHour hours ahead; CheckPkg skips checking
        // until then.
        CtrlSaveData.GetInstance().SaveCheckTtsDateTime(_requestDateTimeHour);
    }
	/// <summary>
	/// Sharp EMOPAR ワーニング表示ダイアログ出力判定
	/// </summary>
    /// <returns>True:出力要求 False:出力不要</returns>
	public bool IsCheckEmoparMessage()
	{
        // The flag is reset on every call, so it reflects only this check; an early return or an
        // exception leaves it false.
        _isEmopaVolumeCheckResult = false;
        try
        {

            if ( CtrlSaveData.GetInstance().LoadCheckEmoparDateTime() > DateTime.Now)
            {
                UnityEngine.Debug.Log("[ms020] CtrlTTS LoadCheckEmoparDateTime() false");

                return false;
            }
            // Without the package, the check date is moved ahead through
            // DisableCheckEmoparDateTime, so later calls stop at the date test.
            if(!_isEmoparInstalled())
            {
                DisableCheckEmoparDateTime();
                UnityEngine.Debug.Log("[ms020] CtrlTTS _isEmoparInstalled false");
                return false;
            }

            float rate = _getEmopaVolumeRate();
            UnityEngine.Debug.Log("[ms020] CtrlTTS EmoparVolumeRate : " + rate);
            // Worked example: a current volume of 5 with a max of 15 gives 0.33, below 0.4, so the
            // warning is requested and no date is saved, and the next call warns again. A volume
            // of 6 of 15 gives exactly 0.4, which passes and schedules the next check
            // _requestEmoparDateTimeHour hours later (96 by default).
            if(rate<0.4f)
            {
                UnityEngine.Debug.Log("[ms020] CtrlTTS EmoparVolumeCheck : warning!");
                _isEmopaVolumeCheckResult = true;
                return true;
            }
            UpdateCheckEmoparDateTime();
        }
        catch(Exception e)
        {
            // Any failure, for example in the Java calls, is only logged and the method returns
            // false.
            UnityEngine.Debug.Log(e);
        }
        return false;
	}
	/// <summary>
	/// チェック時刻更新
	/// </summary>
	public void UpdateCheckEmoparDateTime()
	{
		CtrlSaveData.GetInstance().SaveCheckEmoparDateTime(_requestEmoparDateTimeHour);
	}
	/// <summary>
	/// エモパワーニング表示工程をスキップする用にタイムスタンプを変える
	/// </summary>
	public void DisableCheckEmoparDateTime()
	{
		// Uses the same save call as UpdateCheckEmoparDateTime, with a fixed, much larger value in
		// place of _requestEmoparDateTimeHour.
		CtrlSaveData.GetInstance().SaveCheckEmoparDateTime(867240);
	}

	/// <summary>
	/// サウンド設定を開く
	/// </summary>
	public void OpenSoundSetting()
	{
        // Opens the system sound settings screen by starting an Intent with the SOUND_SETTINGS
        // action from the current activity.
        AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
        intent.Call<AndroidJavaObject>("setAction", "android.settings.SOUND_SETTINGS");
        activity.Call("startActivity", intent);
        intent.Dispose();
        activity.Dispose();
	}

    /// <summary>
    /// インストール済みのPkg一覧をログに出力
    /// </summary>
    private void _printInstallPkgs()
    {
        // Logs every installed application's package name, using the same enumeration as
        // _isPackageInstalled but never stopping early.
        AndroidJavaClass pm_class = new AndroidJavaClass("android.content.pm.PackageManager");
        AndroidJavaClass up_class = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = up_class.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
        int flag = pm_class.GetStatic<int>("GET_META_DATA");
        AndroidJavaObject list = packageManager.Call<AndroidJavaObject>("getInstalledApplications", flag);
        int appCount = list.Call<int>("size");
        for (int i = 0; i < appCount; i++)
        {
            AndroidJavaObject pkg = list.Call<AndroidJavaObject>("get", i);
            string packageName = pkg.Get<string>("packageName");

            UnityEngine.Debug.Log("[ms020] CtrlTTS pkg : " + packageName);
        }

    }

    /// <summary>
    /// Emoparの有無を返す
    /// </summary>
    private bool _isEmoparInstalled()
    {
        return _isPackageInstalled("jp.co.sharp.android.emopar");
    }
    public void PrintEmoparInstalled()
    {
        if (_isEmoparInstalled())
        {
            UnityEngine.Debug.Log("[ms020] CtrlTTS PrintEmoparInstalled : true");
        }
        else
        {
            UnityEngine.Debug.Log("[ms020] CtrlTTS PrintEmoparInstalled : false");
        }

    }

    /// <summary>
    /// パッケージ名があるかどうかをチェック
    /// </summary>
    private bool _isPackageInstalled(string packageName)
    {

        // Linear scan over getInstalledApplications with an exact, case-sensitive name match; it
        // returns on the first hit and returns false for an empty list.
        AndroidJavaClass pm_class = new AndroidJavaClass("android.content.pm.PackageManager");
        AndroidJavaClass up_class = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = up_class.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
        int flag = pm_class.GetStatic<int>("GET_META_DATA");
        AndroidJavaObject list = packageManager.Call<AndroidJavaObject>("getInstalledApplications", flag);
        int appCount = list.Call<int>("size");
        for (int i = 0; i < appCount; i++)
        {
            AndroidJavaObject pkg = list.Call<AndroidJavaObject>("get", i);
            string pkgName = pkg.Get<string>("packageName");

            if (pkgName == packageName)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// EMOPARのボリュームを調べて取得
    /// </summary>
    private float _getEmopaVolumeRate()
    {
        float volumeRate = 0;
        // The raw volume from _getVolume is discarded; only the ratio of current to max volume is
        // returned.
        _getVolume(STREAM_EMOPAR, out volumeRate);
        return volumeRate;
    }

    /// <summary>
    /// ボリューム名/値をログに出力
    /// </summary>
    public void PrintVolumes()
    {
        _printVolume(STREAM_VOICE_CALL, "STREAM_VOICE_CALL");
		_printVolume(STREAM_SYSTEM, "STREAM_SYSTEM");
		_printVolume(STREAM_RING, "STREAM_RING");
		_printVolume(STREAM_MUSIC, "STREAM_MUSIC");
		_printVolume(STREAM_ALARM, "STREAM_ALARM");
		_printVolume(STREAM_NOTIFICATION, "STREAM_NOTIFICATION");
		_printVolume(STREAM_DTMF, "STREAM_DTMF");
		_printVolume(STREAM_EMOPAR, "STREAM_EMOPAR");
    }

    /// <summary>
    /// ボリューム名/値をログに出力
    /// </summary>
    private void _printVolume(int stream, string streamName)
    {
        float volumeRate = 0;
        int volume = _getVolume(stream, out volumeRate);
        UnityEngine.Debug.Log(String.Format("[ms020] CtrlTTS '{0}' : volume: '{1}' rate: '{2}", streamName, volume, volumeRate));
    }

    /// <summary>
    /// Returns the raw current volume of the given stream index and sets volumeRate, using the
    /// AudioManager obtained from the application context through AUDIO_SERVICE.
    /// </summary>
    private int _getVolume(int stream, out float volumeRate)
    {

        int maxVol = 0;
        int curVol = 0;
        AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject appContext = activity.Call<AndroidJavaObject>("getApplicationContext");
        AndroidJavaClass AudioManagerClass = new AndroidJavaClass("android.media.AudioManager");
        AndroidJavaClass ContextClass = new AndroidJavaClass("android.content.Context");
        String AUDIO_SERVICE = ContextClass.GetStatic<String>("AUDIO_SERVICE");
        AndroidJavaObject audioManager = appContext.Call<AndroidJavaObject>("getSystemService", AUDIO_SERVICE);
        curVol = audioManager.Call<int>("getStreamVolume", stream);
        maxVol = audioManager.Call<int>("getStreamMaxVolume", stream);
        // Ratio of current to max, e.g. 7 of 15 gives about 0.47; a max of 0 leaves the ratio at 0
        // instead of dividing by zero.
        volumeRate = 0f;
        if (0 < maxVol)
        {
            volumeRate = ((float)curVol / (float)maxVol);
        }

        return curVol;
    }

	/// <summary>
	/// TTSの再生
	/// </summary>
	/// <param name="str">発声させる文字列</param>
    public void Android_Speak(string str) {
        // Unlike the other bridge methods, test mode here only logs and still calls the native
        // OnSpeak, so speech needs the activity method even when iSText is true.
        if (iSText) {
            UnityEngine.Debug.Log("Android_Speak : Speak");
		}

        // Calls the method named OnSpeak on the current activity; the bridge methods below follow
        // the same pattern, so each named method must exist on the Android activity or the call
        // fails at run time.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                jo.Call("OnSpeak", str);
            }
        }
    }

	/// <summary>
	/// Static, so it can be called without the singleton; it has no test-mode branch and always
	/// calls Android_USESDK on the activity.
	/// </summary>
	public static void Android_UseSDK(string str) {
        //接受到unity传递的参数，然后调用掉起SDK方法
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                jo.Call("Android_USESDK", str);
                UnityEngine.Debug.Log("掉起安卓方法");
            }
        }
	}

    /// <summary>
    /// 带有链接的反馈，给android传递带有URL链接的any+json
    /// </summary>
    public void Android_OpenURL(string url) {
        // In test mode this returns after a log line and opens nothing.
        if (iSText) {
            UnityEngine.Debug.Log("Android_Logout : logout");
            return;
        }
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                jo.Call("OnOpenURL", url);
            }
        }
    }

    public void Android_OpenShare(string shareMg) {
        if (iSText) {
            UnityEngine.Debug.Log("Android_Logout : logout");
            return;
        }
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                jo.Call("OpenShare", shareMg);
            }
        }
    }

    /// <summary>
    /// 无SDK登出，给android传递"LOGOUT"
    /// </summary>
    public void Android_Logout() {
        // In test mode the native logout is skipped and Unity_Logout_State runs directly, which
        // exits the game through CtrlMenu.
        if (iSText) {
            UnityEngine.Debug.Log("Android_Logout : logout");
            Unity_Logout_State();
            return;
        }
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                jo.Call("OnLogout");
            }
        }
    }

    /// <summary>
    /// 给android端发送登录命令，给android传递"LOGIN"
    /// </summary>
    public void Android_Login() {
        // In test mode the native login is skipped and Unity_Login_State runs at once; the string
        // passed here is replaced there with fixed JSON.
        if (iSText) {
            Unity_Login_State("test");
            return;
        }
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                UnityEngine.Debug.LogError("Android OnLogin");
                jo.Call("OnLogin");
            }
        }
    }

    /// <summary>
    /// 支付充值，传递参数Any
    /// </summary>
    public void Android_OnPay(string payinfo) {
        // In test mode payment is simulated by calling Unity_Pay_FinishPayOrder, which then
        // substitutes its own order id.
        if (iSText) {
            UnityEngine.Debug.LogError("%%%%%%%%%%" + payinfo);
            Unity_Pay_FinishPayOrder("1111");
            return;
        }
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                jo.Call("OnPay", payinfo);
            }
        }
    }

    /// <summary>
    /// 调取安卓广告方法,调用安卓方法的API
    /// </summary>
    /// <param name="channel">Channel.</param>
    public void Android_OnShowAD(string channel) {
        if (iSText) {
            UnityEngine.Debug.LogWarning("调取了Android_OnShowAD方法==============");
            return;
        }
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                jo.Call("OnShowAD", channel);
            }
        }
    }

    /// <summary>
    /// 调取安卓插屏广告方法,调用安卓方法的API
    /// </summary>
    /// <param name="isShow">isShow.</param>
		public void Android_OnShowInsertAD (string isShow)
		{
				if (iSText) {
						UnityEngine.Debug.LogWarning ("调取了Android_OnShowInsertAD方法==============");
						return;
				}
				using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
						using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
								jo.Call ("OnShowInsertAD", isShow);
						}
				}
		}

    /// <summary>
    /// 关闭全部广告
    /// </summary>
    public void Android_OnCloseAD() {
        if (iSText) {
            UnityEngine.Debug.LogWarning("调取了Android_OnCloseAD方法==============");
            return;
        }
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                jo.Call("OnCloseAD");
            }
        }
    }

    public void Android_GetLog(string str) {
        if (iSText) {
            UnityEngine.Debug.Log("Android_GetLog : Android_GetLog");
            return;
        }
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                jo.Call("GetLog", str);
            }
        }
    }

    ///////////////////////////////从android接收回调或返回参数的Unity方法////////////////////////////////
    /// <summary>
    /// TEST登录成功后的回调方法
    /// </summary>
    /// <param name="loginInfo">Json</param>
    public void Unity_Login_State(string loginInfo) {
        if (iSText) {
            // Test mode ignores the incoming argument and parses fixed JSON with state_code 300.
            loginInfo = "{\"state_code\":300,\"message\":\"登录成功\",\"data\":{\"sessionId\":\"SESSION_ID_PLACEHOLDER\",\"channelId\":\"1000\",\"verifyId\":\"VERIFY_ID_PLACEHOLDER\",\"platformname\":\"自然注册\",\"deviceUniqueID\":\"DEVICE_ID_PLACEHOLDER\",\"gameId\":\"891\",\"pmtChannelId\":\"0\",\"IsSDKLogin\":\"1\"}}";
        }
        // Parsing and the state_code read sit outside the try, so malformed JSON or a missing
        // state_code throws to the caller; only the data field reads are caught.
        JsonData jd = JsonMapper.ToObject(loginInfo);
        int key = (int)jd["state_code"];
        // Only state_code 300 counts as success; each data field must be a JSON string, and on a
        // bad field the error is logged and the fields assigned before it keep their new values.
        if (key == 300) {
            try {
                JsonData ddd = jd["data"];
                sessionId = (string)ddd["sessionId"];
                channelId = (string)ddd["channelId"];
                platformname = (string)ddd["platformname"];
                deviceUniqueID = (string)ddd["deviceUniqueID"];
                gameId = (string)ddd["gameId"];
                pmtChannelId = (string)ddd["pmtChannelId"];
                verifyId = (string)ddd["verifyId"];
                // The server login starts only after all seven fields were read.
                StartCoroutine(SendPostLogin());
            } catch (Exception) {
                UnityEngine.Debug.LogError("解析数据异常！");
                return;
            }
        } else {
            UnityEngine.Debug.LogError("登录失败！");
        }
    }


    /// <summary>
    /// 给服务器发送登录成功信息
    /// </summary>
    IEnumerator SendPostLogin() {
        // Test mode fixes the player id and marks the menu as logged in without contacting the
        // server, then refreshes purchases; it does not re-check a saved order.
        if(iSText){
            mPlayerId = 1159;
            ObjMenuTitle.GetInstance().UpDataLoginState(true);
            StartCoroutine(ChakBuyItemState());
        }else{
            string mUrl = GameURL_address +"/game/teachlogin";
            UnityEngine.Debug.LogWarning("连接的服务器地址是：" + mUrl);
            WWWForm form = new WWWForm();
            form.AddField("gameId",gameId);
            form.AddField("channelId",channelId);
            form.AddField("sessionId",sessionId);
            form.AddField("deviceUniqueID",deviceUniqueID);
            form.AddField("pmtChannelId",pmtChannelId);
            form.AddField("verifyId",verifyId);

            // Sends the session fields as a POST form to /game/teachlogin; a transport error ends
            // the coroutine with the login state unchanged.
            WWW getData = new WWW(mUrl,form);
            yield return getData;
            UnityEngine.Debug.LogError("SendPostLogin:"+getData);
            if (getData.error != null) {
                UnityEngine.Debug.LogError("Error Code :" + getData.error);
                yield break;
            } else {
                JsonData js = JsonMapper.ToObject(getData.text);
                UnityEngine.Debug.LogError("SendPostLoginText:" + getData.text);
                // Key 10001 is the success code in every server reply here. The player id comes
                // from result.iosId and must be an integer; then the saved OrderID is re-checked
                // and the purchase flags are refreshed, both as parallel coroutines.
                if ((string)js["key"] == "10001") {
                    JsonData result = js["result"];
                    mPlayerId = (int)result["iosId"];
                    ObjMenuTitle.GetInstance().UpDataLoginState(true);
                    StartCoroutine(ChackOrderState(GetLocalOrder()));
                    StartCoroutine(ChakBuyItemState());
                } else {
                    UnityEngine.Debug.LogError("SendPostLoginFail:" + getData.text);
                }
            }
        }
    }

	string GetLocalOrder(){
        UnityEngine.Debug.LogWarning("读取订单号============");
        string OrderID = string.Empty;
		// Returns string.Empty when no OrderID is stored; the result goes to ChackOrderState as
		// is.
		if (PlayerPrefs.HasKey ("OrderID")) {
            UnityEngine.Debug.LogWarning("进入读取订单号============");
            OrderID = PlayerPrefs.GetString ("OrderID");
            UnityEngine.Debug.LogWarning("读取订单号完成============"+OrderID);
        }
		return OrderID;
	}

    /// <summary>
    /// 获取服务器地址
    /// </summary>
    public void GetGameURL(string address) {
        // Requests build their URL from this field when they start, so the address must be set
        // before login for the login request to use it.
        GameURL_address = address;
        UnityEngine.Debug.LogWarning("传回的服务器地址是：" + GameURL_address);
    }

    /// <summary>
    /// 安卓调用方法 调用用户中心显示后的回调方法，无SDK登出到游戏登录界面
    /// </summary>
    public void Unity_Logout_State() {
        UnityEngine.Debug.Log("Unity_Logout_State : Logout_State : SDK Not Logout");
        CtrlMenu.GetInstance().GameExit();
    }

    /// <summary>
    /// 支付失败的回调信息.Any
    /// </summary>
    public void Unity_Pay_Failed(string payInfo) {
		UnityEngine.Debug.Log("Unity_Pay_FailedOrder : Pay_Failed :" + payInfo);
        // Only shows the failure view; no order or purchase state is changed.
        ObjMenuShop.GetInstance().ShowBuyFail();
    }

    /// <summary>
    /// 回调的订单号
    /// </summary>
    /// <param name="orderID">Order I.</param>
    public void Unity_Pay_FinishPayOrder(string orderID) {
        // Both branches start the same order check; test mode only replaces the incoming order id
        // with a fixed one.
        if (iSText) {
            orderID ="19070315445400568910018033";
            StartCoroutine(ChackOrderState(orderID));
        } else {
            StartCoroutine(ChackOrderState(orderID));
        }
    }

    IEnumerator ChackOrderState(string order) {
        if (iSText) {
            // Test mode skips the confirmation poll and goes straight to ReceiveItem, which still
            // makes a real request.
            StartCoroutine(ReceiveItem(order));
        } else {
            // Polls /pay/clientNoity up to 5 times, one second apart. On key 10001, index becomes
            // 0 and ReceiveItem starts, then the wait and the decrement end the loop. Any other
            // key shows the failure view and polls again, so a never-confirmed order shows it up
            // to 5 times; a transport error shows it once and stops.
            int index = 5;
            b_Success = false;
            while (index > 0) {
                UnityEngine.Debug.Log("ChackOrderState:" + order);
                string mUrl =GameURL_address + "/pay/clientNoity";
                UnityEngine.Debug.LogWarning("连接的服务器地址是：" + mUrl);
                WWWForm form = new WWWForm();
                UnityEngine.Debug.LogWarning("orderId============" + order);
                UnityEngine.Debug.LogWarning("roleId============" + mPlayerId);
                UnityEngine.Debug.LogWarning("channelId============" + channelId);
                UnityEngine.Debug.LogWarning("gameId============" + gameId);
                form.AddField("orderId", order);
                form.AddField("roleId", mPlayerId);
                form.AddField("channelId", channelId);
                form.AddField("gameId", gameId);

                WWW getData = new WWW(mUrl, form);
                yield return getData;
                if (getData.error != null) {
                    UnityEngine.Debug.LogError("Error 获取订单状态 getData.error:" + getData.error);
                    ObjMenuShop.GetInstance().ShowBuyFail();
                    yield break;
                } else {
                    JsonData js = JsonMapper.ToObject(getData.text);
                    UnityEngine.Debug.LogError("获取订单状态 :" + getData.text);
                    if ((string)js["key"] == "10001") {
                        b_Success = true;
                        index = 0;
                        StartCoroutine(ReceiveItem(order));
                    } else {
                        UnityEngine.Debug.LogError("Error 获取订单状态 :" + (string)js["key"]);
                        ObjMenuShop.GetInstance().ShowBuyFail();
                    }
                }
                yield return new WaitForSeconds(1);
                index--;
            }
        }
    }

    /// <summary>
    /// Claims the reward for a confirmed order; on key 10001 the item named by result.goodsName is
    /// unlocked and the success view is shown, while any other key is only logged and no failure
    /// view appears.
    /// </summary>
    IEnumerator ReceiveItem(string orderID) {
		UnityEngine.Debug.Log("Unity_Pay_FinishPayOrder : FinishPayOrder :" + orderID);
        string mUrl =GameURL_address + "/pay/clientReward";
        UnityEngine.Debug.LogWarning("连接的服务器地址是：" + mUrl);
        WWWForm form = new WWWForm();
        form.AddField("orderId", orderID);
        form.AddField("roleId", mPlayerId);
        form.AddField("channelId", channelId);
        form.AddField("gameId", gameId);

        WWW getData = new WWW(mUrl, form);
        yield return getData;
        if (getData.error != null) {
            UnityEngine.Debug.LogError("Error Code :" + getData.error);
            ObjMenuShop.GetInstance().ShowBuyFail();
            yield break;
        } else {
            JsonData js = JsonMapper.ToObject(getData.text);
            UnityEngine.Debug.LogError("获取领取状态 :" + getData.text);
            if ((string)js["key"] == "10001") {
                JsonData result = js["result"];
                UpdataItemState((string)result["goodsName"], true, true);
            } else {
                UnityEngine.Debug.LogError("Error Code :" + (string)js["key"]);
            }
        }
    }

    public void UpdataItemState(string itemName,bool value,bool Success) {
        // An empty name does nothing, not even the success view; an unknown name is logged in the
        // default case, yet Success still shows the success view.
        if (itemName != string.Empty) {
            switch (itemName) {
                // Each case saves the item flag and then its timestamp; the case strings must
                // match itemIdList and the server's goodsName and IsBuy values exactly.
                case "English.qcad":
                    CtrlSaveData.GetInstance().SavePurchaseAdDisable(value);
                    CtrlSaveData.GetInstance().SavePurchaseAdDisableDateTime();
                    break;
                case "English.wujinkaoshi":
                    CtrlSaveData.GetInstance().SavePurchaseExamStageFreePass(value);
                    CtrlSaveData.GetInstance().SavePurchaseExamStageFreePassDateTime();
                    break;
                case "English.wujinpaiming":
                    CtrlSaveData.GetInstance().SavePurchaseRankingFreePass(value);
                    CtrlSaveData.GetInstance().SavePurchaseRankingFreePassDateTime();
                    break;
                case "English.zhaungru":
                    CtrlSaveData.GetInstance().SavePurchaseAllInPack(value);
                    CtrlSaveData.GetInstance().SavePurchaseAllInPackDateTime();
                    break;
                case "English.danci":
                    CtrlSaveData.GetInstance().SavePurchaseSlowModeFreePass(value);
                    CtrlSaveData.GetInstance().SavePurchaseSlowModeFreePassDateTime();
                    break;
                case "English.wutai":
                    CtrlSaveData.GetInstance().SavePurchaseUnlockAllStageFreePass(value);
                    CtrlSaveData.GetInstance().SavePurchaseUnlockAllStageFreePassDateTime();
                    break;
                case "English.beijing":
                    CtrlSaveData.GetInstance().SavePurchaseScreenColorFreePass(value);
                    CtrlSaveData.GetInstance().SavePurchaseScreenColorFreePassDateTime();
                    break;
                case "English.wujinfuxi":
                   CtrlSaveData.GetInstance().SavePurchaseBrushUpStageFreePass(value);
                   CtrlSaveData.GetInstance().SavePurchaseBrushUpStageFreePassDateTime();
                   break;
                default:
                    UnityEngine.Debug.LogError("Not Found item id :" + itemName);
                    break;
            }
            if (Success) {
                ObjMenuShop.GetInstance().ShowBuySuccess();
            }
        }
    }

	/// <summary>
	/// 检查道具购买状态
	/// </summary>
	/// <returns>The item state.</returns>    
	public IEnumerator ChakBuyItemState() {
		if (!iSSDK) { yield break; }
        string mUrl = GameURL_address+ "/game/IsBuy";
        UnityEngine.Debug.LogWarning("连接的服务器地址是：" + mUrl);
        WWWForm form = new WWWForm();
        form.AddField("gameId", gameId);
        form.AddField("roleId", mPlayerId);

        WWW getData = new WWW(mUrl, form);
        yield return getData;
        if (getData.error != null) {
            UnityEngine.Debug.LogError("Error Code :" + getData.error);
            yield break;
        } else {
			UnityEngine.Debug.LogWarning("Error Code :" + getData.error);
            JsonData js = JsonMapper.ToObject(getData.text);
            if ((string)js["key"] == "10001") {
                JsonData result = js["result"];
                // All eight items are cleared before the server's list is applied, so the saved
                // flags end up matching the result array exactly, and every clear also saves a
                // timestamp; a failed request or a non-success key leaves the flags untouched.
                foreach (var item in itemIdList) {
                    UpdataItemState(item.Value, false,false);
                }
                if (result.Count > 0) {
					UnityEngine.Debug.LogWarning("已购买的项目数："+result.Count);
                    for (int i = 0; i < result.Count; i++) {
						UnityEngine.Debug.LogWarning("已购买的项目："+result[i]);
                        // Each element must be a JSON string item name; an empty array leaves
                        // every item cleared.
                        UpdataItemState((string)result[i], true,false);
                    }
                }
            } else {
                UnityEngine.Debug.LogError("Error Code :" + (string)js["key"]);
                yield break;
            }
        }
    }

    /// <summary>
    /// 强制清除道具状态测试
    /// </summary>
    public void TestChakBuyItemState() {
        // Clears all saved purchase flags locally without asking the server, as ChakBuyItemState
        // does before applying its list.
        foreach (var item in itemIdList) {
            UpdataItemState(item.Value, false,false);
        }
    }


    public void SendRankScore(int score, string roleid) {
        StartCoroutine(SendRoleRankScore(score, roleid));
    }
 
    /// <summary>
    /// 给服务器发送登录成功信息，提交排行榜分数
    /// </summary>
    public IEnumerator SendRoleRankScore(int score, string roleid) {
        // GET request with query parameters joined by concatenation; the role id in the query
        // comes from mPlayerId.
        string mUrl = GameURL_address+"/game/addRank?grade="+"1" + "&roleid=" + mPlayerId.ToString() + "&values=" + score.ToString() + "&channelId=" + channelId + "&gameId=" + gameId;
        UnityEngine.Debug.LogError("SendRoleRankScore :" + mUrl);
        UnityEngine.Debug.LogWarning("连接的服务器地址是：" + mUrl);
        WWW getData = new WWW(mUrl);
        yield return getData;
        if (getData.error != null) {
            UnityEngine.Debug.LogError("Error Code :" + getData.error);
            yield break;
        } else {
            JsonData js = JsonMapper.ToObject(getData.text);
            if ((string)js["key"] == "10001") {
                // On success, result is an integer rank passed straight to SetMyRank, whereas
                // RequestMyRank adds 1 to its result.
                int list = (int)js["result"];
                ObjMenuRankingList.GetInstance().SetMyRank(list);
            } else {
                UnityEngine.Debug.LogError("Error Code :" + (string)js["key"]);
            }
        }
    }

    /// <summary>
    /// 获取排行榜信息
    /// </summary>
    public void RequestRank() {
        // Both requests run concurrently, so their replies can arrive in either order.
        StartCoroutine(RequestRoleRank());
        StartCoroutine(RequestMyRank());
    }

    /// <summary>
    /// 向服务器发送命令，获取排行榜信息
    /// </summary>
    public IEnumerator RequestRoleRank() {
        Dictionary<int, int> myDictionary = new Dictionary<int, int>();
        // Asks for grade 1 entries from start 0 to end 7.
        string url = GameURL_address +"/game/selRank?grade=" + "1" + "&start=0&end=7" +"&channelId=" + channelId + "&gameId=" + gameId;
        UnityEngine.Debug.LogError("RoleRank :" + mPlayerId);
        UnityEngine.Debug.LogWarning("连接的服务器地址是：" + url);
        WWW getData = new WWW(url);
        yield return getData;
        if (getData.error != null) {
            UnityEngine.Debug.LogError("Error Code :" + getData.error);
            yield break;
        } else {
            JsonData js = JsonMapper.ToObject(getData.text);
            if ((string)js["key"] == "10001") {
                UnityEngine.Debug.LogError("RoleRank:" + getData.text);
                JsonData result = js["result"];
                for (int i = 0; i < result.Count; i++) {
                    JsonData temp = result[i];
                    int roleId = (int)temp["roleId"];
                    double maxScore = (double)temp["maxScore"];
                    // maxScore is read as a double and truncated to int, so 1234.9 becomes 1234;
                    // Dictionary.Add throws on a repeated roleId, which ends the coroutine before
                    // any results are passed on.
                    myDictionary.Add(roleId, (int)maxScore);
                }
                // The backend always receives the map, even when it is empty; the list view is
                // updated only when at least one entry came back.
                CtrlRankingBackend.GetInstance().SetRankRecords(myDictionary);
                if (result.Count > 0) {
                    ObjMenuRankingList.GetInstance().SetRankData(myDictionary);
                }
            } else {
                UnityEngine.Debug.LogError("Error Code :" + (string)js["key"]);
                yield break;
            }
        }
    }
    /// <summary>
    /// 向服务器发送命令，获取玩家个人排行信息
    /// </summary>
    public IEnumerator RequestMyRank() {
        Dictionary<int, int> myDictionary = new Dictionary<int, int>();
        string url = GameURL_address + "/game/selMyRank?grade=" + "1" + "&roleid=" + mPlayerId + "&channelId=" + channelId + "&gameId=" + gameId;
        UnityEngine.Debug.LogWarning("连接的服务器地址是：" + url);
        WWW getData = new WWW(url);
        yield return getData;
        if (getData.error != null) {
            UnityEngine.Debug.LogError("Error Code :" + getData.error);
            yield break;
        } else {
            JsonData js = JsonMapper.ToObject(getData.text);
            if ((string)js["key"] == "10001") {
                UnityEngine.Debug.LogError("MyRank:" + getData.text);
                int result = (int)js["result"];
                // The server value is shifted by one before display, so 0 becomes rank 1 and 4
                // becomes 5; a non-success key reports 0 to the backend instead.
                ObjMenuRankingList.GetInstance().SetMyRank(result + 1);
                CtrlRankingBackend.GetInstance().SetRequestRankingResult(result + 1);
            } else {
                UnityEngine.Debug.LogError("Error Code :" + (string)js["key"]);
                CtrlRankingBackend.GetInstance().SetRequestRankingResult(0);
                yield break;
            }
        }
    }
}
