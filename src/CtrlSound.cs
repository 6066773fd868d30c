/*
 * Plays all sound effects and background music through two CRI Atom sources added in Init: one
 * shared by every effect, one for music. Before each cue, effects reset the shared source's pan,
 * pitch and volume, and several pick a cue ID by adding a combo level or counter to a base ID.
 * Music plays without looping while a watcher coroutine calls PlayBGM again when a track ends.
 * That either repeats the chosen ID or steps through a shuffled list. Volumes come from
 * CtrlSaveData and are set per category; ducking lowers both categories and tweens them back. Init
 * must run before any play call, because the sources are null until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

// サウンド管理クラス
public class CtrlSound : MonoBehaviour
{
    enum enumCueNameList
    {
        wood,		     // シートID:0
        glass,		     // シートID:1
        synth,           // シートID:2
        bgm0,            // シートID:3
        bgm1,            // シートID:4
    }

    #region Variables

    // このクラスの唯一のインスタンス.
    private static CtrlSound _instance = null;

    CriAtomSource atomSourceSe;
    CriAtomSource atomSourceBGM;

    const string cueSheetName = "CueMain";
    List<string> cueNameList = new List<string>();

    public const int BgmNum = 17;
    /// <summary>
    /// Range is 0 to BgmNum - 1 for a fixed track; any negative value selects the shuffled order in
    /// PlayBGM.
    /// </summary>
    int _bgmId = 0; // -1 ならシャッフル

    [SerializeField]
    [Header( "間違い音" )]
    int _seIdMistake = 1001;

    [SerializeField]
    [Header( "間違い音サブ" )]
    int _seIdMistakeSub = 1078;

    [SerializeField]
    [Header( "日本語破壊音" )]
    int _seIdBreakWordJp = 1005;

    [SerializeField]
    [Header( "日本語破壊音" )]
    int _seIdBreakWordJpSub = 1023;

    [SerializeField]
    [Header( "ヒット音(comboベースID)" )]
    int _seIdHit = 2000;

    [SerializeField]
    [Header( "和単語発射音(comboベースID)" )]
    int _seIdTrail = 2100;

    [SerializeField]
    [Header( "ヒット音(combo MAX時のサブ0)" )]
    int _seIdHitSub = 1001;

    /// <summary>
    /// Alternates between 0 and 1 on each max-combo hit, so the sub cue switches between
    /// _seIdHitSub1 and the ID after it.
    /// </summary>
    int _seIdHitSubFlipIndex = 0;

    [SerializeField]
    [Header( "ヒット音(combo MAX時のサブ1)" )]
    int _seIdHitSub1 = 1080;

    [SerializeField]
    [Header( "ヒット音(combo MAX時のサブ2)" )]
    int _seIdHitSub2 = 1081;

    [SerializeField]
    [Header( "和単語発射音(combo MAX時のサブ)" )]
    int _seIdTrailSub = 1057;

    [SerializeField]
    [Header( "画面遷移時の割れ音(通常時)" )]
    int _seIdBreakScreen = 2000;

    [SerializeField]
    [Header( "画面遷移時の割れ音(戻る時)" )]
    int _seIdPrevBreakScreen = 2000;

    [SerializeField]
    [Header( "画面遷移時の割れ音(ゲーム開始時)" )]
    int _seIdBreakScreenForStart = 2005;

    [SerializeField]
    [Header( "画面遷移時の割れ音(ゲーム終了時)" )]
    int _seIdBreakScreenForFinish = 2009;

    int _breakScreenCount = 0;

    [SerializeField]
    [Header( "画面フェード時" )]
    int _seIdFade = 2009;

    /// <summary>
    /// Counts Japanese-word shots; it indexes the writing-mode cue arrays and is reset to 0 by
    /// ResetAlphabetComboForWritingMode.
    /// </summary>
    int _alphabetComboForWritingMode = 0;

    [SerializeField]
    [Header( "ライティングモード用和単語発射音配列(メイン)" )]
    int[] _seIdJpShotForWritingModeArray;

    [SerializeField]
    [Header( "ライティングモード用和単語発射音配列(サブ)" )]
    int[] _seIdJpSubShotForWritingModeArray;

    [SerializeField]
    [Header( "ライティングモード用和単語ヒット音配列(メイン)" )]
    int[] _seIdJpHitForWritingModeArray;

    [SerializeField]
    [Header( "ライティングモード用和単語ヒット音配列(サブ)" )]
    int[] _seIdJpSubHitForWritingModeArray;

    [SerializeField]
    [Header( "ポーズ音(開始)" )]
    int _seIdPauseStart = 1046;

    [SerializeField]
    [Header( "ポーズ音(終了)" )]
    int _seIdPauseFinish = 1046;

    [SerializeField]
    [Header( "ボタンクリック音(選べない場合)" )]
    int _seIdButtonNonActive = 1018;

    [SerializeField]
    [Header( "スター発生音" )]
    int _seIdStar = 2000;

    [SerializeField]
    [Header( "褒め音(星1)" )]
    int _seIdRewardLv0 = 1075;

    [SerializeField]
    [Header( "褒め音(星2)" )]
    int _seIdRewardLv1 = 1055;

    [SerializeField]
    [Header( "褒め音(星3)" )]
    int _seIdRewardLv2 = 1061;

    [SerializeField]
    [Header( "褒め音(星4)" )]
    int _seIdRewardLv3 = 1060;

    [SerializeField]
    [Header( "褒め音(星5)" )]
    int _seIdRewardLv4 = 1058;

    [SerializeField]
    [Header( "ステージクリア音" )]
    int _seStageClear = 1058;

    [SerializeField]
    [Header( "トグル音(ON)" )]
    int _seIdToggleOn = 2000;

    [SerializeField]
    [Header( "トグル音(OFF)" )]
    int _seIdToggleOff = 2000;

    [SerializeField]
    [Header( "モーダルなどの通知音" )]
    int _seIdInfomation = 2000;

    [SerializeField]
    [Header( "ステージロックアイコン表示オン" )]
    int _seIdLock = 1063;

    [SerializeField]
    [Header( "広告などの通知音" )]
    int _seIdAd = 2000;

    [SerializeField]
    [Header( "一覧での単語発生音(スクロールダウン)" )]
    int _seIdViewUnit = 2000;

    [SerializeField]
    [Header( "一覧での単語発生音(スクロールアップ)" )]
    int _seIdViewUnitScrollUp = 2000;

    [SerializeField]
    [Header( "メニュースライド音" )]
    int _seIdSlideMenu = 2000;

    [SerializeField]
    float _enablePlayViewUnitDuration = 1.5f;

    [SerializeField]
    [Header( "スコアカウントアップ音" )]
    int _seIdScore = 2000;

    /// <summary>
    /// Follows the stored SE volume and is scaled by ducking; it is the "se" category's volume, so
    /// sources play at their own rate of it.
    /// </summary>
    float _seVolumeBase = 1.0f;		// サウンド音量調整用(Public)

    /// <summary>
    /// Fraction of the stored volumes that ducking drops to before tweening back to 1; 0.5 halves
    /// both categories.
    /// </summary>
    float _duckingVolumeRate = 0.5f;
    float _duckingTime = 1.0f;
    Ease _duckingEaseType = Ease.InSine;

    Tween _tweenDucking;

    /// <summary>
    /// Handle of the running end-of-track watcher, kept so PlayBGM can stop it before starting a
    /// new one.
    /// </summary>
    IEnumerator _coroutineBgmPlay = null;
    IEnumerator _coroutineSoundOffPlayViewUnit = null;

    /// <summary>
    /// Position of the next track in _bgmIdShuffleArray; reaching BgmNum triggers a fresh shuffle.
    /// </summary>
    int _bgmIdShuffleArrayIndex = 0;
    int[] _bgmIdShuffleArray = new int[ BgmNum ];
    #endregion

    #region Accessor

    // The absolute instance of this class.
    public static CtrlSound GetInstance()
    {
        // Searches for the object named CtrlSound only while no instance is cached.
        if (!_instance)
        {
            _instance = GameObject.Find( "CtrlSound" ).GetComponent<CtrlSound>();
        }

        return _instance;
    }

    public int BgmId
    {
        get
        {
            return _bgmId;
        }

        // Values of BgmNum or more wrap to 0 (17 becomes 0); negative values are kept because they
        // mean shuffle.
        set
        {
            _bgmId = value;

            if (CtrlSound.BgmNum <= _bgmId)
            {
                _bgmId = 0;
            }
        }
    }

    /// <summary>
    /// 黙々モードの和単語文字コンボのリセット
    /// </summary>
    public void ResetAlphabetComboForWritingMode()
    {
        _alphabetComboForWritingMode = 0;
    }

    /// <summary>
    /// ダッキングの接触音量割合
    /// </summary>
    /// <value>The ducking volume rate.</value>
    public float DuckingVolumeRate
    {
        get
        {
            return _duckingVolumeRate;
        }

        set
        {
            _duckingVolumeRate = value;
        }
    }

    /// <summary>
    /// ダッキング処理にかかる時間
    /// </summary>
    /// <value>The ducking time.</value>
    public float DuckingTime
    {
        get
        {
            return _duckingTime;
        }

        set
        {
            _duckingTime = value;
        }
    }

    /// <summary>
    /// ダッキング処理の inout メソッド
    /// </summary>
    /// <value>Type of the ducking ease.</value>
    public Ease DuckingEaseType
    {
        get
        {
            return _duckingEaseType;
        }

        set
        {
            _duckingEaseType = value;
        }
    }

    #endregion

    /// サウンドの初期化処理.
    public void Init()
    {
        // シート内のCueID一覧を取得
        CriAtomExAcb acb = CriAtom.GetAcb( cueSheetName );
        // The cue names are stored in cueNameList; playback itself uses numeric cue IDs.
        CriAtomEx.CueInfo[] cueInfoArray = acb.GetCueInfoList();
        foreach (CriAtomEx.CueInfo info in cueInfoArray)
        {
            cueNameList.Add( info.name );
        }

        atomSourceSe = gameObject.AddComponent<CriAtomSource>();
        atomSourceSe.cueSheet = cueSheetName;
        atomSourceSe.use3dPositioning = false;

        atomSourceBGM = gameObject.AddComponent<CriAtomSource>();
        atomSourceBGM.cueSheet = cueSheetName;
        atomSourceBGM.use3dPositioning = false;

        // The shuffle array must be filled before PlayBGM, which may read from it.
        _resetBgmIdShuffleArray();

        UpdateVolumeBgm();

        UpdateVolumeSe();

        PlaySeInit();

        // Goes through the BgmId setter, so an out-of-range saved ID becomes 0 before the first
        // PlayBGM.
        BgmId = CtrlSaveData.GetInstance().LoadBgmId();

        PlayBGM();
    }

    #region SE

    /// <summary>
    /// Every effect shares atomSourceSe, so this resets the pan, volume and pitch that an earlier
    /// call may have changed.
    /// </summary>
    private void PlaySeInit()
    {
        atomSourceSe.pan3dAngle = 0;
        atomSourceSe.pitch = 0;
        atomSourceSe.volume = 1.0f;
    }

    /// <summary>
    /// Pans 30 degrees left or right of center on the shared source.
    /// </summary>
    private void PlaySePan( bool left )
    {
        if (left)
        {
            atomSourceSe.pan3dAngle = -30;
        }
        else
        {
            atomSourceSe.pan3dAngle = 30;
        }
    }

    public void PlayTrail()
    {
        PlaySeInit();

        // A negative combo level counts as 0. At level 3 the cue is _seIdTrail + 3, which is 2103
        // with the default base.
        int comboLv = CtrlCombo.GetInstance().ComboLevel > 0 ? CtrlCombo.GetInstance().ComboLevel : 0;
        int seIdTrail = _seIdTrail + comboLv;
        atomSourceSe.Play( seIdTrail );

        if (CtrlCombo.ComboLevelMax == CtrlCombo.GetInstance().ComboLevel)
        {
            // A negative sub ID turns the extra layer off; the same check guards each optional cue
            // below.
            if (0 <= _seIdTrailSub)
            {
                atomSourceSe.Play( _seIdTrailSub );
            }
        }
    }

    public void PlayHit( bool left = true )
    {
        PlaySeInit();

        PlaySePan( left );

        int comboLv = CtrlCombo.GetInstance().ComboLevel > 0 ? CtrlCombo.GetInstance().ComboLevel : 0;
        int seIdHit = _seIdHit + comboLv;
        atomSourceSe.Play( seIdHit );

        if (CtrlCombo.ComboLevelMax == CtrlCombo.GetInstance().ComboLevel)
        {
            if (0 <= _seIdHitSub)
            {
                atomSourceSe.Play( _seIdHitSub );
            }

            if (0 <= _seIdHitSub1)
            {
                // The first max-combo hit plays _seIdHitSub1 and the next plays _seIdHitSub1 + 1,
                // then the pattern repeats.
                atomSourceSe.Play( _seIdHitSub1 + _seIdHitSubFlipIndex );

                if (_seIdHitSubFlipIndex == 0)
                {
                    _seIdHitSubFlipIndex = 1;
                }
                else
                {
                    _seIdHitSubFlipIndex = 0;
                }
            }
        }
    }

    public void PlayHitForWritingMode( bool left )
    {
        _playIdArray( _seIdJpHitForWritingModeArray, _alphabetComboForWritingMode, left );
    }

    public void PlayJpShot( bool left )
    {
        // The shot cue is chosen before the counter advances, so the first shot uses array entry
        // 0.
        _playIdArray( _seIdJpShotForWritingModeArray, _alphabetComboForWritingMode, left );

        _alphabetComboForWritingMode++;
    }

    public void PlayJpShotForWritingMode( bool left )
    {
        _playIdArray( _seIdJpShotForWritingModeArray, _alphabetComboForWritingMode, left );

        _playIdArray( _seIdJpSubShotForWritingModeArray, _alphabetComboForWritingMode, left );

        _alphabetComboForWritingMode++;
    }

    /// <summary>
    /// An index past the end is clamped to the last entry, so a 4-entry table plays entry 3 from
    /// the fourth shot on. An empty table or a negative entry plays nothing.
    /// </summary>
    public void _playIdArray( int[] tbl, int index, bool left )
    {
        if (tbl.Length == 0)
        {
            return;
        }

        // キューのインデックスにあわせる
        if (tbl.Length <= index)
        {
            index = tbl.Length - 1;
        }

        int id = tbl[ index ];
        if (0 > id)
        {
            return;
        }

        PlaySeInit();

        PlaySePan( left );

        atomSourceSe.Play( id );
    }

    public void PlayMistakekWordJp( bool left )
    {
        // Stopping first halts whatever effects are still playing on the shared source before the
        // mistake cues start.
        atomSourceSe.Stop();

        PlaySeInit();

        PlaySePan( left );

        atomSourceSe.Play( _seIdMistake );
        atomSourceSe.Play( _seIdMistakeSub );
    }

    public void PlayBreakWordJp( bool left )
    {
        PlaySeInit();

        PlaySePan( left );

        atomSourceSe.Play( _seIdBreakWordJp );
        atomSourceSe.Play( _seIdBreakWordJpSub );
    }

    public void PlayBreakScreen()
    {
        // On the simple visual level every screen-break sound is replaced by the fade cue.
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
        {
            PlayFade();

            return;
        }

        PlaySeInit();

        // Clamped to 5, so with the default base the cue is one of 2000 to 2005.
        if (5 < _breakScreenCount)
        {
            _breakScreenCount = 5;
        }

        atomSourceSe.volume = 0.5f;

        atomSourceSe.Play( _seIdBreakScreen + _breakScreenCount );
    }

    public void PlayPrevBreakScreen()
    {
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
        {
            PlayFade();

            return;
        }

        PlaySeInit();

        // Clamped at 0 so the offset cannot drop below the base ID.
        if (0 > _breakScreenCount)
        {
            _breakScreenCount = 0;
        }

        atomSourceSe.volume = 0.5f;

        atomSourceSe.Play( _seIdPrevBreakScreen + _breakScreenCount );
    }

    public void PlayBreakScreenForStart()
    {
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
        {
            PlayFade();

            return;
        }

        PlaySeInit();
        atomSourceSe.Play( _seIdBreakScreenForStart );

        // Resets the offset so the next break after a game start begins from the base cue.
        _breakScreenCount = 0;
    }

    public void PlayBreakScreenForFinish()
    {
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
        {
            PlayFade();

            return;
        }

        atomSourceSe.Stop();

        PlaySeInit();
        atomSourceSe.Play( _seIdBreakScreenForFinish );

        _breakScreenCount = 0;
    }

    public void PlayFade()
    {
        PlaySeInit();
        atomSourceSe.Play( _seIdFade );
    }

    public void PlayPauseStart()
    {
        PlaySeInit();
        atomSourceSe.Play( _seIdPauseStart );
    }

    public void PlayPauseFinish()
    {
        PlaySeInit();
        atomSourceSe.Play( _seIdPauseFinish );
    }

    public void PlayButtonNonActive()
    {
        PlaySeInit();
        atomSourceSe.Play( _seIdButtonNonActive );
    }

    public void PlayStar()
    {
        PlaySeInit();
        atomSourceSe.Play( _seIdStar );
    }

    public void PlayStageClear()
    {
        PlaySeInit();
        atomSourceSe.Play( _seStageClear );
    }

    public void PlayReward( int starNum, float duration = 0.0f )
    {
        // starNum 1 to 4 selects Lv0 to Lv3. Any other value, such as 0, negative or 5 and above,
        // uses Lv4.
        int index = starNum - 1;

        int id = 0;
        switch (index)
        {
            case 0:
                id = _seIdRewardLv0;
                break;
            case 1:
                id = _seIdRewardLv1;
                break;
            case 2:
                id = _seIdRewardLv2;
                break;
            case 3:
                id = _seIdRewardLv3;
                break;
            default:
                id = _seIdRewardLv4;
                break;
        }

        // The delay runs in a coroutine, so even with duration 0 the cue plays after this call
        // returns.
        StartCoroutine( _playSe( id, duration ) );
    }

    private IEnumerator _playSe( int id, float duration )
    {
        yield return new WaitForSeconds( duration );

        PlaySeInit();
        atomSourceSe.Play( id );
    }

    public void PlayToggle( int index )
    {
        int id = _seIdToggleOn;

        // Even index plays the off cue and odd index plays the on cue: 0 is off, 1 is on.
        if (0 == (index % 2))
        {
            id = _seIdToggleOff;
        }

        PlaySeInit();
        atomSourceSe.Play( id );
    }

    public void PlayInfomation()
    {
        PlaySeInit();
        atomSourceSe.Play( _seIdInfomation );
    }

    public void PlayLock()
    {
        PlaySeInit();

        // 音量も下げておきたい
        atomSourceSe.volume = 0.01f;

        atomSourceSe.Play( _seIdLock );

        CriAtom.SetCategoryVolume( "se", _seVolumeBase );
    }

    public void PlayAd()
    {
        PlaySeInit();
        atomSourceSe.Play( _seIdAd );
    }

    public void PlayScore()
    {
        PlaySeInit();
        atomSourceSe.Play( _seIdScore );
    }
    #endregion

    #region BGM
    public void PlayBGM()
    {
        if (_coroutineBgmPlay != null)
        {
            StopCoroutine( _coroutineBgmPlay );
        }
        _coroutineBgmPlay = null;
        atomSourceBGM.Stop();

        // Looping is off so the source reaches PlayEnd, which the watcher coroutine uses to start
        // the next track.
        atomSourceBGM.loop = false;


        int bgmId = this._bgmId; // 指定のBGM
        if (0 > _bgmId) // ランダムなBGM
        {
            // On the very first play, the index moves to where track 0 sits in the shuffled array,
            // so the first shuffled track is 0.
            if (CtrlSaveData.GetInstance().LoadPlayBgmCount() == 0)
            {
                _changeStepBgmIdShuffleArray( 0 );
            }

            bgmId = _getNextBgmIdShuffleArray();
        }


        CtrlSaveData.GetInstance().AddPlayBgmCount();

        // The watcher's status starts as Playing and is first read a frame later, so it does not
        // end before Play starts.
        _coroutineBgmPlay = _bgmPlayEndCheck();
        StartCoroutine( _coroutineBgmPlay );

        atomSourceBGM.Play( bgmId );
    }

    private IEnumerator _bgmPlayEndCheck()
    {
        CriAtomSource.Status status = CriAtomSource.Status.Playing;

        while (status != CriAtomSource.Status.PlayEnd)
        {
            yield return null;
            status = atomSourceBGM.status;
        }

        // Starts the next track; PlayBGM replaces this coroutine with a new watcher.
        PlayBGM();

        yield return null;
    }

    public void PauseBGM()
    {
        atomSourceBGM.Pause( true );
    }

    public void ResumeBGM()
    {
        atomSourceBGM.Pause( false );
    }

    public void UpdateVolumeBgm()
    {
        var volume = CtrlSaveData.GetInstance().LoadVolumeBgm();
        CriAtom.SetCategoryVolume( "bgm", volume );
    }

    public void UpdateVolumeSe()
    {
        var volume = CtrlSaveData.GetInstance().LoadVolumeSe();
        _seVolumeBase = volume;

        CriAtom.SetCategoryVolume( "se", volume );
    }

    #endregion

    #region Ducking

    public void StartDucking()
    {
        if (_tweenDucking != null)
        {
            _tweenDucking.Kill();
        }

        // Drops both categories to the stored volume times the rate right away. Stored BGM 0.8 at
        // rate 0.5 gives 0.4, which then rises back to 0.8.
        _resetVolue( _duckingVolumeRate );

        float tmpRate = _duckingVolumeRate; // dummy

        // tmpRate is a local the tween animates from the ducking rate up to 1.0, reapplying the
        // volumes at each step.
        _tweenDucking = DOTween.To( () => tmpRate, ( value ) =>
        {
            tmpRate = value;

            _resetVolue( tmpRate );
        },
        1.0f, _duckingTime )
        .SetEase( _duckingEaseType )
        .OnComplete( () =>
        {
            // Sets exactly full stored volume at the end so easing cannot leave a fraction behind.
            _resetVolue( 1.0f );
        } );
    }

    private void _resetVolue( float rate )
    {
        var volume = CtrlSaveData.GetInstance().LoadVolumeBgm() * rate;
        CriAtom.SetCategoryVolume( "bgm", volume );

        volume = CtrlSaveData.GetInstance().LoadVolumeSe() * rate;
        // Keeps _seVolumeBase at the ducked value, which PlayLock reapplies to the se category.
        _seVolumeBase = volume;
        CriAtom.SetCategoryVolume( "se", volume );
    }
    #endregion

    #region BGM_IdShuffle
    public void ResetBgmIdShuffleArray()
    {
        _resetBgmIdShuffleArray();
    }

    /// <summary>
    /// BGM数に伴いシャフルした配列を適宜 pop して指定のBGMを順番なく再生するための機構の初期化
    /// </summary>
    private void _resetBgmIdShuffleArray()
    {
        _bgmIdShuffleArrayIndex = 0;
        for (int i = 0; CtrlSound.BgmNum > i; i++)
        {
            _bgmIdShuffleArray[ i ] = i;
        }
        // Fills 0 to 16 in order and then keeps the shuffled array that Shuffle returns.
        _bgmIdShuffleArray = _bgmIdShuffleArray.Shuffle();
    }

    /// <summary>
    /// シャフルしたBGMリストから順番に返す
    /// </summary>
    /// <returns>The next bgm identifier shuffle array.</returns>
    private int _getNextBgmIdShuffleArray()
    {
        // Returns the current entry and then advances; after the 17th track the array is
        // reshuffled and the index restarts at 0.
        int ret = _bgmIdShuffleArray[ _bgmIdShuffleArrayIndex ];

        _bgmIdShuffleArrayIndex++;
        // 回し終わったら新たにシャッフルして再利用
        if (CtrlSound.BgmNum <= _bgmIdShuffleArrayIndex)
        {
            _resetBgmIdShuffleArray();
        }

        return ret;
    }

    /// <summary>
    /// Moves the index to the position holding bgmId, so the next _getNextBgmIdShuffleArray call
    /// returns that track. If the ID is absent, the index is unchanged.
    /// </summary>
    private void _changeStepBgmIdShuffleArray( int bgmId )
    {
        for (int i = 0; i < CtrlSound.BgmNum; i++)
        {
            if (bgmId == _bgmIdShuffleArray[ i ])
            {
                _bgmIdShuffleArrayIndex = i;
                break;
            }
        }
    }
    #endregion
}
