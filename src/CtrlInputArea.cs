/*
 * Runs one answer area of a word quiz: it spawns a falling English word plus a row of Japanese
 * choice words, and judges taps on the choices. State moves from Entry to Wait once the choices
 * have slid in, and only Wait accepts a tap. A correct tap queues the next Entry. A wrong tap goes
 * to Retry, which rebuilds only the surviving choices. BreakWordJps explodes every choice, applies
 * the penalty and then starts a fresh Entry. Pending coroutines are kept in fields so OnDisable
 * and OnEnable can stop and restart them, and ranking stages build questions from a unit fetched
 * from CtrlRanking instead of the shared question order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Ctrl input area.
/// 入力エリア制御クラス
/// 
/// ゲームステージ毎に入力エリアを生成し
/// ゲームステージ、対応した英単語で紐づけて
/// 生成された入力エリア情報を持ち
/// 紐づけされたステージ情報を制御する。
/// </summary>
public class CtrlInputArea : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// 入力エリアで行う現在処理
    /// </summary>
    public enum EState
    {
        None,       // なにもしていない状態
        Entry,      // 問題 登録中状態
        Retry,      // 問題リトライ中             // 不正解単語のみ破壊して、再登録中状態
        Wait,       // 英語単語/和語単語の移動完了後待機状態
        Entered,    // タップされた
        Correct,    // 英単語で正解判定した瞬間
        Incorrect,  // 英単語で不正解判定した瞬間
        Failure,    // タップ、または、タイムアウトで不正解を選択し和語単語を破壊させた
    }

    /// <summary>
    /// 一度に表示される和単語最大数
    /// </summary>
    [SerializeField]
    [Header("一度に表示される和単語最大数")]
    protected int WordJpNum = 4;

    /// <summary>
    /// 入力エリア番号.
    /// </summary>
    [SerializeField]
    protected int _index = 0; public int Index { get { return _index; } }

    /// <summary>
    /// Slot positions for the Japanese words, indexed by the values in _shuffleIndexs, so it needs
    /// at least WordJpNum entries.
    /// </summary>
    [SerializeField]
    protected Vector3[] _wordJpPoss = null; public Vector3[] WordJpPoss { get { return _wordJpPoss; } }

    /// <summary>
    /// 壊せる和単語 左右順序シャッフル用
    /// </summary>
    protected int[] _shuffleIndexs;

    /// <summary>
    /// エリア共通英単語の位置
    /// </summary>
    [SerializeField]
    protected Vector3 _wordEnPos = Vector3.zero;

    /// <summary>
    /// Seconds after a wrong tap before _stateRetry rebuilds the remaining choices.
    /// </summary>
    [SerializeField]
    protected float _stateRetryDelay = 1.0f;

    /// <summary>
    /// Seconds after a correct tap before the next question pair is entered.
    /// </summary>
    [SerializeField]
    protected float _nextQuestionEntryDelay = 0.5f;

    /// <summary>
    /// Pause between each choice explosion in _BreakWordJps, used once more after the last one.
    /// </summary>
    [SerializeField]
    protected float _breakWordJpsDelay = 0.1f;

    [SerializeField]
    protected float _wordJpSlideInX = 1.5f;

    /// <summary>
    /// Slide-in delay of the first visible choice; each later one adds
    /// _wordJpSlideInDifferenceDelay, e.g. 0.1 and 0.1 over four words give 0.1, 0.2, 0.3, 0.4.
    /// </summary>
    [SerializeField]
    protected float _wordJpSlideInFirstDelay = 0.1f;

    [SerializeField]
    protected float _wordJpSlideInDifferenceDelay = 0.1f;

    /// <summary>
    /// Slide-out delay of the first remaining choice in FadeOut; each later one adds
    /// _wordJpSlideOutDifferenceDelay.
    /// </summary>
    [SerializeField]
    protected float _wordJpSlideOutFirstDelay = 0.1f;

    [SerializeField]
    protected float _wordJpSlideOutDifferenceDelay = 0.1f;

    /// <summary>
    /// With a tap-move duration of 0.8 and rate 0.5, the English word explodes over 0.4 s and
    /// returns over the other 0.4 s.
    /// </summary>
    [SerializeField]
    [Header("敵が爆発するとき、和単語のタップ移動よりどのくらい早めるかの割合")]
    protected float _wordEnExplodeDurationRate = 0.5f;

    /// <summary>
    /// The inspector value only holds until _initOptionAutoDecrease runs, because that method
    /// recomputes it from the stage type.
    /// </summary>
    [SerializeField]
    protected bool _optionAutoDecrease = true;
    /// <summary>
    /// Each entry is how many seconds of Wait time pass before one more choice is removed, e.g. {5,
    /// 3} removes one after 5 s and another 3 s later, then stops.
    /// </summary>
    [SerializeField]
    protected float[] _optionAutoDecreaseTimeArray;
    /// <summary>
    /// Seconds accumulated toward the current entry of _optionAutoDecreaseTimeArray, and the index
    /// of that entry; both reset at every question entry.
    /// </summary>
    protected float _optionAutoDecreaseTime = 0;
    protected int _optionAutoDecreaseTimeIndex = 0;

    /// <summary>
    /// Set by _fadeInWordJps to the delay after the last choice, and used as the wait before the
    /// area enters Wait.
    /// </summary>
    protected float _wordJpSlideInFinishDuration = 0.5f;

    /// <summary>
    /// Set by FadeOut to the delay after the last slid-out choice; ClearWordJps fires one second
    /// after it.
    /// </summary>
    protected float _wordJpSlideOutFinishDuration = 0.5f;

    /// <summary>
    /// One slot per position. A null slot means that choice was tapped, auto-removed or cleared,
    /// and a tap is only accepted for an object still held here.
    /// </summary>
    protected ObjWordJp[] _wordJps = new ObjWordJp[0];

    /// <summary>
    /// The English word of the current question; a retry reuses it instead of creating a new one.
    /// </summary>
    protected ObjWordEn _wordEn = null;

    [SerializeField]
    protected ObjEffectJet _objEffectJet = null;
    public ObjEffectJet ObjEffectJet { get { return _objEffectJet; } }

    /// <summary>
    /// Handles for the pending coroutines, nulled when each one finishes, so OnDisable can stop
    /// them and OnEnable can start the same enumerators again.
    /// </summary>
    protected IEnumerator _coroutineStateWait = null;
    protected IEnumerator _coroutine = null;
    protected IEnumerator _coroutineBreakWordJps = null;

    /// <summary>
    /// このエリアで、単語が生成されてから正解したとき、または、タイムアウトしたときまでの時間
    /// 正解したとき、または、タイムアウトしたとき、0に戻される
    /// こちらはランキング以外も使う
    /// </summary>
    protected float _wordEnLiveTime = 0.0f;
    /// <summary>
    /// Grows every frame in Update; reset when Wait begins and when a ranking question is fetched.
    /// </summary>
    public float WordEnLiveTime { get { return _wordEnLiveTime; } }

    // ランキング用
    // ランキングチャレンジ中に、回答して次の問題を登録するとき、
    // 本来の正解を登録しなくてはならないため問題作成の為のデータ
    protected CtrlQuestion.QuestionUnit _questionUnitForRanking = null;
    /// <summary>
    /// Ranking stage id and local question index captured at entry, passed to AddTryWordHistory
    /// instead of the order index.
    /// </summary>
    protected int _stageIdForRanking;
    protected int _questionLocalIndexForRanking;
    /// <summary>
    /// Penalty seconds built up within one question: reset at entry and raised by 10 per wrong tap.
    /// E.g. two misses then a correct tap with combo CountTime 3 record 23.
    /// </summary>
    protected float _addRatingTime = 0;
    protected const float _badAddRatingTime = 10f;      // 爆発流出時にプラスするタイム

    /// <summary>
    /// 入力エリア処理状態
    /// </summary>
    protected EState _state = EState.None;
    /// <summary>
    /// The public setter lets other code change the state directly, which bypasses the coroutines
    /// here.
    /// </summary>
    public EState State { get { return _state; } set { _state = value; } }

    /// <summary>
    ///  入力可能な和単語 登場順
    /// </summary>
    [SerializeField]
    protected int _questionOrderIndex = -1;
    /// <summary>
    /// -1 means no question yet; RefreshQuestionOrderIndexForRanking treats any negative value as a
    /// restart from _index.
    /// </summary>
    public int QuestionOrderIndex { get { return _questionOrderIndex; } }

    /// <summary>
    /// ステージ開始 単語登録ディレイ
    /// </summary>
    [SerializeField]
    [Header("ステージ開始 単語登録ディレイ")]
    protected float _stageStartEntryDelay = 0;

    /// <summary>
    /// 英単語が下に落ちるまでの秒数
    /// </summary>
    [SerializeField]
    [Header("英単語が下に落ちるまでの秒数")]
    protected float _wordEnMoveDuration = 5.0f; public float WordEnMoveDuration { set { _wordEnMoveDuration = value; } }

    /// <summary>
    /// パーティクル演出用参照
    /// </summary>
    [SerializeField]
    [Header("パーティクル演出用参照")]
    protected ObjWordParticle _objWordParticle = null;

    /// <summary>
    /// 英単語登録時に発音させるか
    /// </summary>
    [SerializeField]
    [Header("英単語登録時に発音させるか")]
    protected bool _isEntryPlayTts = true;

    // 英単語破壊時に発音させるか
    [SerializeField]
    [Header("英単語破壊時に発音させるか")]
    protected bool _isBreakPlayTts = false;

    /// <summary>
    /// ゲームステージ開始
    /// </summary>
    public void StartStage()
    {
        // Both arrays are rebuilt from WordJpNum, and the shuffle order starts as the identity
        // 0..N-1.
        _wordJps = new ObjWordJp[WordJpNum];

        _shuffleIndexs = new int[WordJpNum];
        for (int i = 0; i < WordJpNum; i++)
        {
            _shuffleIndexs[i] = i;
        }

        // Reset so the first ranking entry starts from _index and the other area's duplicate check
        // sees no stale index.
        _questionOrderIndex = -1;
        _state = EState.None;

        // Drop coroutines and DOTween tweens left over from a previous stage before the new stage
        // coroutine starts.
        StopAllCoroutines();
        DG.Tweening.DOTween.Kill(gameObject);

        _objWordParticle.EnableAll();

        // Stored in _coroutine so OnDisable and OnEnable can pause and resume it.
        _coroutine = _startStage();
        StartCoroutine(_coroutine);

    }

    protected IEnumerator _startStage()
    {

        // Outside the tutorial, the first entry waits frame by frame until the timer countdown
        // ends.
        if (!CtrlTutorial.GetInstance().IsEnable())
        {
            while (CtrlTimer.GetInstance().IsStartCountDown())
            {
                yield return null;
            }
        }

        _initOptionAutoDecrease();

        yield return new WaitForSeconds(_stageStartEntryDelay);

        // The combo timer is zeroed right before the first question, so its CountTime covers only
        // answering time.
        CtrlCombo.GetInstance().CountTime = 0;

        StateEntry(0.0f, _isEntryPlayTts);

        yield break;
    }

    /// <summary>
    /// ゲームステージ終了
    /// </summary>
    public virtual void Finish()
    {
        // Empty slots are skipped; every remaining choice is finished.
        for (int i = 0, max = _wordJps.Length; i < max; i++)
        {
            if (null == _wordJps[i])
            {
                continue;
            }
            _wordJps[i].Finish();
        }

        if (_wordEn) { _wordEn.Finish(); }
        _wordEn = null;

        if (ObjEffectJet) { ObjEffectJet.Finish(); }

        _objWordParticle.DisableAll();

        // ゲームステージ終了処理
        StopAllCoroutines();
        // Cleared after StopAllCoroutines so OnEnable won't restart stopped enumerators.
        _coroutineStateWait = null;
        _coroutine = null;
        _coroutineBreakWordJps = null;

        _initOptionAutoDecrease();
        State = EState.None;
    }

    /// <summary>
    /// Runs every frame in any state: auto-removal checks its own conditions, and the live time
    /// always grows.
    /// </summary>
    void Update()
    {
        _updateOptionAutoDecrease();
        _wordEnLiveTime += Time.deltaTime;
    }

    protected void RefreshQuestionOrderIndex()
    {
        // Takes an index from the shared question order, which also advances that shared order.
        _questionOrderIndex = _getQuestionOrderIndex();
    }

    /// <summary>
    /// ゲームの問題登場順番取得
    /// </summary>
    /// <returns></returns>
    protected int _getQuestionOrderIndex()
    {

        // 枠毎の登場順番
        int questionOrderIndex = CtrlQuestion.GetInstance().QuestionOrderIndex;

        // 特殊 左右に同じ単語を割り当てないようにする
        // 左右の登場順番が同じだったら、順番はずれちゃうけど、次の問題登場順番に変更する
        if (_checkAnotherSideInputAreaQuestionOrderIndex(questionOrderIndex))
        {

            // Skips the value the other area already shows and advances twice. E.g. shared index 5
            // held by the other area: step to 6, take 6, step to 7; otherwise take 5 and step to
            // 6.
            CtrlQuestion.GetInstance().StepNextQuestionOrderIndex();
            questionOrderIndex = CtrlQuestion.GetInstance().QuestionOrderIndex;
            CtrlQuestion.GetInstance().StepNextQuestionOrderIndex();

        }
        else
        {

            CtrlQuestion.GetInstance().StepNextQuestionOrderIndex();

        }

        return questionOrderIndex;
    }

    /// <summary>
    /// Assumes two areas, 0 and 1: any _index above 0 compares against area 0, and area 0 compares
    /// against area 1.
    /// </summary>
    protected bool _checkAnotherSideInputAreaQuestionOrderIndex(int myQuestionOrderIndex)
    {
        int another = 1;
        if (0 < _index) { another = 0; }
        CtrlInputArea inputArea = GameSystem.GetInstance().CtrlInputArea(another);
        if (myQuestionOrderIndex == inputArea.QuestionOrderIndex) { return true; }
        return false;
    }

    protected void InitQuestionOrderIndexForRanking()
    {
        // Area 0 starts at 0 and area 1 at 1. Steps of 2 then keep them on even and odd indices.
        _questionOrderIndex = _index;
    }

    protected void RefreshQuestionOrderIndexForRanking()
    {

        if (0 > _questionOrderIndex)
        {
            InitQuestionOrderIndexForRanking();
        }
        else
        {

            // Advance by 2 and wrap below 100, e.g. area 1 runs 1, 3 … 99, then 101 returns to 1.
            _questionOrderIndex += 2;
            if (100 <= _questionOrderIndex)
            {
                InitQuestionOrderIndexForRanking();
            }

        }

        CtrlRanking ctrlRanking = CtrlRanking.GetInstance();
        // The next question is computed from how long the previous word lived, and the live time
        // is then zeroed for the new one.
        _questionUnitForRanking = ctrlRanking.CalcNextQuestionData(_wordEnLiveTime);
        _stageIdForRanking = ctrlRanking.QuestionStageId;
        _questionLocalIndexForRanking = ctrlRanking.QuestionUnitIndex;
        _wordEnLiveTime = 0;
    }

    private void EntryQuestionEnWord(bool playTts)
    {
        // The particle manipulator is attached after creation because it follows the new English
        // word's transform.
        _wordEn = CtrlWordEn.GetInstance().Create(this, _wordEnPos, _questionOrderIndex, _wordEnMoveDuration, playTts);
        _setupParticleManipulatorEnWord();
    }

    private void EntryQuestionEnWordForRanking()
    {
        _wordEn = CtrlWordEn.GetInstance().CreateForRanking(this, _wordEnPos, _questionUnitForRanking.enWord, _questionOrderIndex, _wordEnMoveDuration);
        _setupParticleManipulatorEnWord();
    }

    /// <summary>
    /// 和訳単語の発光を英単語の発光に紐づける
    /// </summary>
    protected void _setupParticleManipulatorEnWord()
    {
        // The manipulator is keyed by this area's Index.
        CtrlWordParticle.GetInstance().SetManipulatorTransform(Index, _wordEn.gameObject.transform);
        CtrlWordParticle.GetInstance().SetManipulatorEnable(Index, true);
    }

    private void RetryQuestionEnWord()
    {
        _wordEn.Retry();
    }

    /// <summary>
    /// 左右順番をシャッフル
    /// </summary>
    protected void _wordJpShuffleWork()
    {
        // When the debug option or the tutorial blocks shuffling, the previous order and slot
        // contents are kept.
        if (SROptions.IsQuestionJpWordShuffleDisable) { return; }

        if (CtrlTutorial.GetInstance().IsEnable()) { return; }   // チュートリアル中であれば表示切替なし

        _shuffleIndexs = _shuffleIndexs.Shuffle();

        // After reordering, every slot is emptied so the placement loop fills it again.
        _initWordJpWork();
    }

    protected void _initWordJpWork()
    {
        // リスト初期化
        for (int i = 0, max = _wordJps.Length; i < max; ++i)
        {
            _wordJps[i] = null;
        }
    }

    /// <summary>
    /// [問題]和訳単語エントリー
    /// </summary>
    protected virtual void EntryQuestionJpWord(bool shuffle = true)
    {

        // With shuffle every slot is filled. Without it (retry), only slots still holding a choice
        // are recreated at the same position.
        if (shuffle)
        {
            _wordJpShuffleWork();
        }

        // 選択肢の語句を配置する
        for (int index = 0; index < _shuffleIndexs.Length; index++)
        {

            // index is the choice order passed to Create; shuffleIndex is the position slot. E.g.
            // order [2,0,3,1] puts choice 0 at position 2.
            int shuffleIndex = _shuffleIndexs[index];
            if (!shuffle && null == _wordJps[shuffleIndex])
            {
                continue;
            }

            ObjWordJp objWordJp = CtrlWordJp.GetInstance().Create(this, _wordJpPoss[shuffleIndex], _questionOrderIndex, index);

            objWordJp.transform.SetParent(transform, false);
            _wordJps[shuffleIndex] = objWordJp;
        }

        _fadeInWordJps();

    }

    protected void _fadeInWordJps()
    {
        // 出現演出
        float delay = _wordJpSlideInFirstDelay;
        // Empty slots get no delay step, so the stagger counts only visible choices.
        for (int i = 0, max = _wordJps.Length; i < max; ++i)
        {
            if (null == _wordJps[i])
            {
                continue;
            }
            // Only logs; the fade-in still runs for an inactive object.
            if (!_wordJps[i].gameObject.activeSelf)
            {
                Debug.Log("_fadeInWordJps!!!");
            }

            _wordJps[i].FadeIn(delay, true);
            delay += _wordJpSlideInDifferenceDelay;
        }
        _wordJpSlideInFinishDuration = delay;
    }

    /// <summary>
    /// [ランキング]和訳単語エントリー
    /// </summary>
    private void EntryQuestionJpWordForRanking(bool shuffle = true)
    {

        if (shuffle)
        {
            _wordJpShuffleWork();
        }

        // 選択肢の語句を配置する
        for (int index = 0, max = _shuffleIndexs.Length; index < max; ++index)
        {
            int shuffleIndex = _shuffleIndexs[index];

            if (!shuffle && null == _wordJps[shuffleIndex])
            {
                continue;
            }

            // 四方にワードをリストから出現させる
            string text = _questionUnitForRanking.jpWords[index];
            ObjWordJp objWordJp = CtrlWordJp.GetInstance().CreateForRanking(this, _wordJpPoss[shuffleIndex], text, _questionOrderIndex, index);
            objWordJp.transform.SetParent(transform, false);
            _wordJps[shuffleIndex] = objWordJp;
        }

        _fadeInWordJps();
    }

    /// <summary>
    /// タップされた選択肢が、正解なのか判定する
    /// </summary>
    /// <returns></returns>
    protected virtual bool _isCorrect(ObjWordJp objWordJp)
    {
        return objWordJp.IsCorrect();
    }

    /// <summary>
    /// タップ処理
    /// 正解時と不正解時とで動作を分ける
    /// </summary>
    /// <returns></returns>
    public virtual bool Tap(ObjWordJp tapedObjWordJp, Vector3 tapPos)
    {

        // Only Wait accepts taps; false tells the caller the tap was ignored.
        if (State != EState.Wait)
        {
            return false;
        }

        // A choice already dropped from _wordJps, e.g. one exploding or fading out, can't be
        // answered again.
        if (_isRemoveWordJp(tapedObjWordJp))
        {
            return false;
        }

        // Entered blocks further taps until a later Wait.
        State = EState.Entered;

        Debug.Log("CtrlInpurArea Tap[" + _index + "]  " + System.DateTime.Now);

        // Debug option: the tapped word is swapped for the correct one before judging.
        if (SROptions.IsForceCorrect)
        {
            tapedObjWordJp = _getCorrectObjWordJp();
        }

        // The tapped choice leaves its slot first, so the FadeOut and ClearWordJps calls below
        // skip it and it can't be tapped again.
        _removeWordJps(tapedObjWordJp);

        ParticleSystem ps = CtrlEffect.GetInstance().CreateObjEffectparticleTap(null, tapedObjWordJp.transform.position);
        if (ps)
        {
            ps.Play();
        }

        if (ObjEffectJet) { ObjEffectJet.Entry(tapedObjWordJp); }

        tapedObjWordJp.DisableBoxCollider();

        bool isCorrect = _isCorrect(tapedObjWordJp);

        if (isCorrect)
        {

            // --------------------------------------
            // 正解処理
            float duration = tapedObjWordJp.TapMove(_wordEn.transform.position, true);

            // 和語の演出を 255 の位置に戻す
            tapedObjWordJp.ObjWord.ResetFadeAnimation(255);

            // The recorded time is the wrong-tap penalty plus the combo timer.
            float addWordCountTime = _addRatingTime + CtrlCombo.GetInstance().CountTime;
            _addWordHistory(addWordCountTime, QuestionOrderIndex);

            int combo = CtrlCombo.GetInstance().UpdateCombo(0);
            if (0 < combo)
            {
                CtrlGameUi.GetInstance().SetCombo(combo, duration);
            }
            else
            {
                CtrlSound.GetInstance().ResetAlphabetComboForWritingMode();
            }

            // 右打ち左打ちの効果音変更処理
            bool isRightShot = true;
            // An area to the right of x = 0 plays the left-shot sound.
            if (0 < transform.position.x)
            {
                isRightShot = false;
            }
            CtrlSound.GetInstance().PlayJpShot(isRightShot);

            int addScore = CtrlScore.GetInstance().BaseAddScore;
            int totalScore = CtrlScore.GetInstance().AddScore(addScore);
            CtrlGameUi.GetInstance().SetScore(totalScore, duration);

            // テキストで説明すると、
            // questionHitDuration          = 全体
            // explodeDuration              = explode
            // toporiginalDurationmirror    = 元の位置に戻る
            float explodeDuration = duration * _wordEnExplodeDurationRate;
            // The return time is what's left of the tap move after the explosion share.
            float toProginalDurationmirror = duration - explodeDuration;
            _wordEn.HitCorrect(explodeDuration, toProginalDurationmirror, false);

            // Stop the choice glow following the English word, which is about to explode.
            CtrlWordParticle.GetInstance().SetManipulatorEnable(Index, false);

            FadeOut(true);

            // 爆発演出
            _objWordParticle.HitCorrect(explodeDuration, _wordEn, tapedObjWordJp);

            // In the tutorial no next question is queued from here.
            if (!CtrlTutorial.GetInstance().IsEnable())
            {
                StateEntry(_nextQuestionEntryDelay, _isEntryPlayTts);
            }

        }
        else
        {

            CtrlSound.GetInstance().ResetAlphabetComboForWritingMode();

            // --------------------------------------
            // 不正解判定

            float duration = tapedObjWordJp.TapMove(_wordEn.transform.position, false);

            // 和語の演出を 255 の位置に戻す
            tapedObjWordJp.ObjWord.ResetFadeAnimation(255);

            // Recorded as temporary with a time 1 s past the bad-rating border, so the miss rates
            // as bad.
            _addWordHistory(CtrlQuestion.GetInstance().WordResultRatingBadBoderTime + 1.0f, QuestionOrderIndex, true, 0, 1.0f);

            _addRatingTime += _badAddRatingTime;

            _wordEn.HitIncorrect(duration);

            FadeOut(true);

            // 爆発演出
            _objWordParticle.HitInCorrect(duration, _wordEn, tapedObjWordJp);

            // The area stays in Entered until the retry delay passes, so no tap lands meanwhile.
            StateRetry(_stateRetryDelay);
        }

        CtrlSound.GetInstance().PlayTrail();

        return true;
    }

    public void FadeOut(bool clearWords = true)
    {

        // Remaining choices slide out staggered; e.g. three choices with 0.1 and 0.1 give delays
        // 0.1, 0.2, 0.3 and a finish duration of 0.4.
        float delay = _wordJpSlideOutFirstDelay;
        foreach (ObjWordJp objWordJp in _wordJps)
        {
            if (objWordJp)
            {
                objWordJp.FadeOut(delay, true);
                objWordJp.DisableBoxCollider();
                delay += _wordJpSlideOutDifferenceDelay;
            }
        }
        _wordJpSlideOutFinishDuration = delay;
        // Finish is scheduled 1 s after the last slide-out, e.g. 1.4 s in the example above.
        if (clearWords)
        {
            // +1 は余韻を3D演出を見せるため ObjWoraJp, ObjWoraEn, Bomb とか
            ClearWordJps(_wordJpSlideOutFinishDuration + 1.0f);
        }
    }

    public void ClearWordJps(float delay)
    {

        // Only active choices are finished; inactive ones are left alone.
        foreach (ObjWordJp objWordJp in _wordJps)
        {
            if (objWordJp && objWordJp.gameObject.activeSelf)
            {
                objWordJp.Finish(delay);
            }
        }

    }

    /// <summary>
    /// 選択肢の語句を破壊する
    /// </summary>
    public void BreakWordJps()
    {

        // プレイヤーの不正解時、ランキングの問題作成に反映する ステージID、
        float addWordCountTime = _addRatingTime + _badAddRatingTime;
        // A break is recorded as the penalty so far plus one more 10 s penalty.
        _addWordHistory(addWordCountTime, QuestionOrderIndex);

        // Stops any pending entry, retry or wait coroutine, so none of them can start a question
        // while the break runs.
        StopAllCoroutines();
        // Uses the English word's position, so _wordEn must be set when this is called.
        _objWordParticle.InCorrect(_wordEn.transform.position);

        // リトライ中にみずから不正解をタップして、破壊させるとき
        // 便宜上、不正解タップで入力エリアはリトライに戻るが
        // 破壊処理フレーム中だけ、フェード演出中の和語は表示しておかないと、
        // ぜんぶの和語が消え消えで表示され変になる。
        if (State == EState.Retry)
        {
            foreach (ObjWordJp objWordJp in _wordJps)
            {
                if (objWordJp)
                {
                    objWordJp.ResetFadeAnimation();
                }
            }
        }

        // Failure keeps Tap rejecting input until the break coroutine's entry runs.
        State = EState.Failure;
        _coroutineBreakWordJps = _BreakWordJps();
        StartCoroutine(_coroutineBreakWordJps);
    }

    protected IEnumerator _BreakWordJps()
    {

        Vector3 damegePos = Vector3.zero;

        // Each remaining choice explodes 0.2 above its position, one at a time. damegePos ends at
        // the last one, or stays zero if none remain.
        foreach (ObjWordJp objWordJp in _wordJps)
        {
            if (objWordJp)
            {

                Vector3 pos = objWordJp.gameObject.transform.position;
                damegePos = pos;    // 最後の和単語をダメージ表示に渡す
                pos.y += 0.2f;

                objWordJp.Explode(pos);

                yield return new WaitForSeconds(_breakWordJpsDelay);
            }
        }

        yield return new WaitForSeconds(_breakWordJpsDelay);

        // 回答時間切れのペナルティー

        // ランキングの時はハートないのでクリア失敗終了
        if (CtrlQuestion.GetInstance().IsExamStage())
        {
            CtrlTimer.GetInstance().ForceFinish();
        }
        else if (!CtrlTutorial.GetInstance().IsEnable())
        {
            // チュートリアル中はそもそも回答時間切れ制度が無いので何もしない
            int damage = CtrlTimer.GetInstance().PenaltyDamage();

            // The damage label appears where the last choice was.
            CtrlGameUi.GetInstance().SetDamageLabel(damegePos, damage);

            // 月の実績アニメーションのセット
            float rate = CtrlTimer.GetInstance().GetGameTimeProgressRate();
            ObjMoon.GetInstance().SetInGameAnimationRate(rate);
        }

        // Immediate finish of whatever choices are still active before the next question is
        // entered.
        ClearWordJps(0.0f);

        StateEntry(0.0f, _isEntryPlayTts);

        _coroutineBreakWordJps = null;

        yield break;
    }

    protected void _removeWordJps(ObjWordJp objWordJp)
    {
        // Every slot holding this object is nulled; an object not held leaves the array unchanged.
        for (int index = 0, max = _wordJps.Length; index < max; ++index)
        {
            if (objWordJp == _wordJps[index])
            {
                _wordJps[index] = null;
            }
        }
    }

    protected void _initOptionAutoDecrease()
    {
        _optionAutoDecreaseTime = 0;
        _optionAutoDecreaseTimeIndex = 0;
        // Auto-removal is off unless this is a normal or brush-up stage outside the tutorial and
        // writing mode.
        _optionAutoDecrease = false;
        if (CtrlTutorial.GetInstance().IsEnable()) { return; }
        if (GameSystem.GetInstance().IsModeWriting()) { return; }
        if (CtrlQuestion.GetInstance().IsNormalStage() || CtrlQuestion.GetInstance().IsBrushUpStage()) { _optionAutoDecrease = true; }
    }

    protected void _updateOptionAutoDecrease()
    {

        if (!_optionAutoDecrease)
        {
            return;
        }

        // All scheduled removals for this question are used up.
        if (_optionAutoDecreaseTimeIndex == _optionAutoDecreaseTimeArray.Length)
        {
            return;
        }

        if (State != EState.Wait)
        {
            return;
        }

        // Time doesn't count while any choice is still tweening, so the timer starts only after
        // the slide-in settles.
        for (int index = 0, max = _wordJps.Length; index < max; ++index)
        {
            if (_wordJps[index] && _wordJps[index].IsTweenActive())
            {
                return;
            }
        }

        _optionAutoDecreaseTime += Time.deltaTime;

        float duration = _optionAutoDecreaseTimeArray[_optionAutoDecreaseTimeIndex];

        // Reaching the threshold resets the accumulator and moves to the next entry, so the
        // intervals chain rather than add to one total.
        if (_optionAutoDecreaseTime >= duration)
        {
            _optionAutoDecreaseTime = 0;
            _optionAutoDecreaseTimeIndex++;
            _runOptionAutoDecrease();
        }
    }

    protected void _runOptionAutoDecrease()
    {

        ObjWordJp objWordJp = null;

        int wordJpCount = _wordJps.Length;

        // 選出できる残数
        int optionNum = 0;
        for (int index = 0; index < wordJpCount; index++)
        {
            if (null != _wordJps[index])
            {
                optionNum++;
            }
        }
        // At least two choices must remain, so the last one is never removed.
        if (2 > optionNum) { return; }

        // Random picks repeat until one hits a held choice whose LocalIndex isn't 0.
        while (null == objWordJp)
        {
            int index = Random.Range(0, wordJpCount);
            if (null == _wordJps[index])
            {
                continue;
            }
            if (_wordJps[index].LocalIndex == 0)
            {
                continue;
            }
            objWordJp = _wordJps[index];
        }
        // The removed choice fades out at once and is finished after 2 s. Its slot is nulled right
        // away so it can't be tapped.
        objWordJp.FadeOut(0.0f, false);
        objWordJp.Finish(2.0f);
        _removeWordJps(objWordJp);
    }

    /// <summary>
    /// 「和語タップ」 or 「爆発」 or 「回答時間切れ」 で破壊された和語に抵触していないか
    /// 
    /// ※「和語タップ」
    /// エリア単位
    /// １つ目、２つ目、、、最終問題までタップで出現した和語に抵触していないか判定する
    /// 
    /// ※「爆発」
    /// ４つの和語をひとつを間違えてタップして、４つすべて破壊されたときに
    /// ２秒後に新しい和語が出るが
    /// 演出時間はすこし、爆発演出前にあたりどうしが発生してしまうので、
    /// それを無視するための機能
    /// 
    /// ※「回答時間切れ」
    /// やはり、上記と同じで上から残りの和語が移動し終わる前に移動アニメーションが始まってしまうので、
    /// それを無視するための機能
    /// </summary>
    /// <returns><c>true</c>, if remove word jp was ised, <c>false</c> otherwise.</returns>
    /// <param name="objWordJp">Object word jp.</param>
    protected bool _isRemoveWordJp(ObjWordJp objWordJp)
    {
        // True means the object isn't in any slot, so Tap treats it as removed.
        for (int index = 0, max = _wordJps.Length; index < max; ++index)
        {
            if (objWordJp == _wordJps[index])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 待機処理
    /// </summary>
    public void StateWait(float duration)
    {
        // Stored so OnDisable and OnEnable can stop and restart it.
        _coroutineStateWait = _stateWait(duration);
        StartCoroutine(_coroutineStateWait);
    }

    protected IEnumerator _stateWait(float duration)
    {
        yield return new WaitForSeconds(duration);

        // Wait opens taps and auto-removal, and the live-time reset makes WordEnLiveTime count
        // from this point.
        State = EState.Wait;

        _coroutineStateWait = null;

        _wordEnLiveTime = 0;

        yield break;
    }

    /// <summary>
    /// エントリー処理 英語単語出現から和語単語出現
    /// 
    /// 次の問題ペアを登録する
    /// </summary>
    public void StateEntry(float duration, bool playTts)
    {
        // Handle kept for OnDisable and OnEnable; _stateEntry clears it when done.
        _coroutine = _stateEntry(duration, playTts);
        StartCoroutine(_coroutine);
    }

    protected IEnumerator _stateEntry(float duration, bool playTts)
    {
        yield return new WaitForSeconds(duration);

        // The penalty is reset per question, before the ranking or normal path picks its index.
        State = EState.Entry;
        _addRatingTime = 0;

        // Ranking stages fetch a question unit and build both words from it; other stages use the
        // shared order index.
        if (CtrlQuestion.GetInstance().IsRankingStage())
        {
            RefreshQuestionOrderIndexForRanking();
            EntryQuestionEnWordForRanking();
            EntryQuestionJpWordForRanking();
        }
        else
        {
            RefreshQuestionOrderIndex();
            EntryQuestionEnWord(playTts);
            EntryQuestionJpWord();
        }

        // Auto-removal restarts from the first interval for each new question.
        _initOptionAutoDecrease();

        // Taps open only after the slide-in duration computed by _fadeInWordJps.
        StateWait(_wordJpSlideInFinishDuration);

        _coroutine = null;

        yield break;
    }

    /// <summary>
    /// リトライ処理 リトライ中は完全に間違った和語のみ破壊して、
    /// 再度、正解しない限り次に進めない仕様
    /// 
    /// 次の問題ペアを登録する 正解している部分だけ更新する
    /// </summary>
    public void StateRetry(float duration)
    {

        _coroutine = _stateRetry(duration);
        StartCoroutine(_coroutine);
    }

    protected IEnumerator _stateRetry(float duration)
    {
        yield return new WaitForSeconds(duration);

        // Same English word, choices rebuilt without shuffling, so a wrongly tapped slot stays
        // empty.
        State = EState.Retry;
        RetryQuestionEnWord();
        if (CtrlQuestion.GetInstance().IsRankingStage())
        {
            EntryQuestionJpWordForRanking(false);
        }
        else
        {
            EntryQuestionJpWord(false);
        }

        StateWait(_wordJpSlideInFinishDuration);

        _coroutine = null;

        yield break;
    }

    /// <summary>
    /// Each pending coroutine is stopped; its handle is kept for OnEnable.
    /// </summary>
    protected void OnDisable()
    {
        if (null != _coroutineStateWait)
        {
            StopCoroutine(_coroutineStateWait);
        }
        if (null != _coroutine)
        {
            StopCoroutine(_coroutine);
        }
        if (null != _coroutineBreakWordJps)
        {
            StopCoroutine(_coroutineBreakWordJps);
        }
    }

    /// <summary>
    /// Restarts the same enumerators, which pick up from their last yield.
    /// </summary>
    protected void OnEnable()
    {
        if (null != _coroutineStateWait)
        {
            StartCoroutine(_coroutineStateWait);
        }
        if (null != _coroutine)
        {
            StartCoroutine(_coroutine);
        }
        if (null != _coroutineBreakWordJps)
        {
            StartCoroutine(_coroutineBreakWordJps);
        }
    }

    protected void _addWordHistory(float countTime, int questionOrderIndex)
    {
        // Shorthand for a final, non-temporary record with no missed characters and a rate of 1.
        _addWordHistory(countTime, questionOrderIndex, false, 0, 1.0f);
    }

    protected void _addWordHistory(float countTime, int questionOrderIndex, bool isTemporary, int missCharNumber, float boderTimeRate)
    {
        CtrlQuestion ctrlQuestion = CtrlQuestion.GetInstance();
        // Ranking stages record against the stored stage id and local index; the order index is
        // ignored there.
        if (ctrlQuestion.IsRankingStage())
        {
            ctrlQuestion.AddTryWordHistory(countTime, _stageIdForRanking, _questionLocalIndexForRanking, false, isTemporary, missCharNumber, boderTimeRate);
        }
        else
        {
            ctrlQuestion.AddTryWordHistory(countTime, questionOrderIndex, isTemporary, missCharNumber, boderTimeRate);
        }
    }

    /// <summary>
    /// Only logs; the click is handled by the choice objects through Tap.
    /// </summary>
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("# OnPointerClick - CtrlInputArea");
    }

    public virtual ObjWordJp GetCorrectObjWordJp()
    {
        return _getCorrectObjWordJp();
    }

    // 正解判定したワードJpオブジェクトを参照
    private ObjWordJp _getCorrectObjWordJp()
    {

        // Returns the first slot whose choice _isCorrect accepts, or null if none is held.
        for (int index = 0, max = _wordJps.Length; index < max; ++index)
        {
            if (_wordJps[index] && _isCorrect(_wordJps[index]))
            {
                return _wordJps[index];
            }
        }

        return null;
    }
}
