/*
 * Drives the answer area in writing mode, where the player fills each masked letter of the English
 * word _wordEn by tapping letter tiles (ObjWordJp) in order. EntryQuestionJpWord builds the tiles
 * and puts a delayed hint marker over the next correct tile. Tap checks each tap against the first
 * letter that is still masked and may turn a near miss into a hit through CtrlFuzzyTap. It then
 * continues the word, completes it, or records a miss and moves to retry. Only the Wait state
 * accepts a tap, and State becomes Entered at once, so further taps are refused until the area
 * returns to Wait.
 */
using UnityEngine;
using System.Collections;

// 書き取りモードの場合に入力エリアを操作する
public class CtrlInputAreaForWritingMode : CtrlInputArea
{
    [SerializeField] protected		SpriteRenderer		_objEffectHintNaviSprite;
    [SerializeField] protected      ObjFuzzyTap			_objFuzzyTap;

    protected       IEnumerator		_coroutineEntryObjEffectHintNavi = null;

    /// <summary>
    /// Flags for the masked-letter positions the player missed in the current question, set with
    /// the index of the expected letter on each wrong tap. Cleared only when EntryQuestionJpWord
    /// runs with shuffle true, so retries keep earlier misses.
    /// </summary>
    private int                     _missCharNumber;

    public const float CorrectTtsDuration       = 0.3f;

    [SerializeField] protected		float				_entryObjEffectHintNaviDelay = 1.0f;

    // Use this for initialization
    void Start ()
    {
        // The fuzzy tap helper is optional and is only initialised with this area when it is
        // assigned.
        if( _objFuzzyTap ){
            _objFuzzyTap.Init( this );
        }
    }

    /// <summary>
    /// 正解かどうかの判定
    /// </summary>
    override protected bool _isCorrect( ObjWordJp objWordJp )
    {
        // 表示されている文字列の一番最初のHintでない文字で比較を行う
        int firstMaskCharIndex  = _wordEn.GetFirstMaskCharIndex();
        // A negative index means no masked letter is left, so no tile can be correct.
        if( 0 > firstMaskCharIndex ){
            return false;
        }
        char firstEnChar        = _wordEn.GetCharFromEnWordText( firstMaskCharIndex );
        string firstEnCharStr   = firstEnChar.ToString();
        // Only the English letter is lowered and the tile text is compared as it is. For "Cat"
        // with index 0 masked, 'C' becomes "c", so a tile with text "c" matches and one with "C"
        // does not.
        if( firstEnCharStr.ToLower() == objWordJp.ObjWord.Text ){
            return true;
        }
        return false;
    }

    /// <summary>
    // 単語(日本語)をタッチされた
    /// </summary>
    /// <param name="tapedObjWordJp">タップされた単語。正解の場合はこれを使用する</param>
    /// <param name="tapPos">タップ位置</param>
    /// <returns>タップを受け付けた場合はtrue</returns>
    public override bool Tap( ObjWordJp tapedObjWordJp, Vector3 tapPos )
    {
        return Tap( tapedObjWordJp, tapPos, false );
    }

    /// <summary>
    /// Returns false and changes nothing when the area is not waiting or the tile has been removed.
    /// Otherwise it plays the tap effects, runs the correct or incorrect path and returns true.
    /// Pass noFuzzyTap as true to judge the tapped tile strictly.
    /// </summary>
    public bool Tap( ObjWordJp tapedObjWordJp, Vector3 tapPos, bool noFuzzyTap )
    {
        if( State != EState.Wait ){
            return false;
        }

        if( _isRemoveWordJp( tapedObjWordJp ) ){
            return false;
        }

        // Set before any effect plays, so taps that arrive during the animations fail the Wait
        // check.
        State = EState.Entered;

        // Debug option that swaps in the correct tile, so the rest of the method treats the tap as
        // correct.
        if( SROptions.IsForceCorrect ){
            tapedObjWordJp = _getCorrectObjWordJp();
        }

        bool isCorrect = _isCorrect( tapedObjWordJp );

        // NOTE. 正解でない場合は、ファジータップの計算
        if( !isCorrect && !noFuzzyTap ){
            ObjWordJp fuzzyObj = _getCorrectObjWordJp();
            // The helper uses the tap position to return either the tapped tile or the correct
            // one. The returned tile replaces the tapped one for every later effect, so a near
            // miss animates the correct tile.
            tapedObjWordJp = CtrlFuzzyTap.GetInstance().CalcFuzzyTapObject( tapedObjWordJp, fuzzyObj, tapPos );
            if( fuzzyObj == tapedObjWordJp ){
                isCorrect = true;
            }
            Debug.Log("CalcFuzzyTapObject isCorrect : " + isCorrect );
        }

        float scoreAddTime = 0.0f;

        bool moveDirLeft = true;
        if( 0.0f < transform.position.x ){
            moveDirLeft = false;
        }

        // タップの演出
        var objEffectparticleTap = CtrlEffect.GetInstance().CreateObjEffectparticleTap( null, tapedObjWordJp.transform.position );
        if( objEffectparticleTap ){
            objEffectparticleTap.Play();
        }

        // NOTE. ナビ演出を非表示に
        _entryHintNaviEffect( null, false );

        // Jet演出を表示
        if( ObjEffectJet ){
            ObjEffectJet.Entry( tapedObjWordJp );
        }

        if( isCorrect ){
            tapedObjWordJp.DisableBoxCollider();
            _removeWordJps( tapedObjWordJp );
            float speedRate = 0f;
            float scaleRate = 0f;
            // Read before UpdateMaskText runs below, so it counts the masked letters as they were
            // when the tile was tapped.
            int maskNum = _wordEn.GetMaskCharNum();
            if( CtrlSaveData.GetInstance().LoadPlayAlphabetVoice() ){
				CtrlTTS.GetInstance().Play( tapedObjWordJp.ObjWord.Text, false, true, false );
			}
            CtrlSound.GetInstance().PlayJpShotForWritingMode( moveDirLeft );
            
            // With more than one masked letter the word goes on, and the area returns to Wait at
            // once so the next tile can be tapped.
            if( 1 < maskNum ){
                // あたり(文字数が1以上のため継続)
                State = EState.Wait;
                scoreAddTime = tapedObjWordJp.TapMoveSmallCorrect( _wordEn.transform.position );
                tapedObjWordJp.ObjWord.ResetFadeAnimation(255);
                // The tile's move time is split between the two rates. For example, 0.6 with
                // _wordEnExplodeDurationRate 0.5 gives 0.3 for speed and 0.3 for scale.
                speedRate = scoreAddTime * _wordEnExplodeDurationRate;
                scaleRate = scoreAddTime - speedRate;
                _wordEn.HitSmallCorrect( speedRate, scaleRate, 0.5f );
                _wordEn.UpdateMaskText();
                // 単語のパーティクル演出
                _objWordParticle.HitSmallCorrect( scoreAddTime, _wordEn, tapedObjWordJp );
                // ヒントナビ演出
                _entryHintNaviEffect();
            } else {
                // 文字数が0のため1問完了処理
                CtrlSound.GetInstance().PlayTrail();
                CtrlSound.GetInstance().ResetAlphabetComboForWritingMode();
                scoreAddTime = tapedObjWordJp.TapMove( _wordEn.transform.position, true );
                tapedObjWordJp.ObjWord.ResetFadeAnimation(255);
                speedRate = scoreAddTime * _wordEnExplodeDurationRate;
                scaleRate = scoreAddTime - speedRate;
                // Adds the penalty time built up by earlier misses on this question to the time
                // the combo counter has run.
                float resultRating = _addRatingTime + CtrlCombo.GetInstance().CountTime;
                int charNum = _wordEn.EnWordText.Length;
                // The combo is updated with the length of the whole English word, not the number
                // of masked letters.
                int comboNum = CtrlCombo.GetInstance().UpdateCombo( charNum );
                if( 0 < comboNum ){    // 0よりも大きい場合に表示
                    CtrlGameUi.GetInstance().SetCombo( comboNum, scoreAddTime );
                }

                // スコア加算と表示
                int baseAddScore = CtrlScore.GetInstance().BaseAddScoreForWritingMode;
                int scoreNum = CtrlScore.GetInstance().AddScore( baseAddScore );
                CtrlGameUi.GetInstance().SetScore( scoreNum, scoreAddTime );

                // コンボ経過時間ボーダー値の計算（切れている確率）
                float countTimeRate = CtrlCombo.GetInstance().GetComboBorderTimeRate( charNum );
                // The miss flags gathered across retries of this question are stored with the
                // completed word.
                _addWordHistory( resultRating, QuestionOrderIndex, false, _missCharNumber, countTimeRate );

                _wordEn.HitCorrect( speedRate, scaleRate, true );
                // 正解の場合はSIndicatorのManipulatorだけ消去
                CtrlWordParticle.GetInstance().SetManipulatorEnable( Index, false );
                // Speaks the whole word after CorrectTtsDuration seconds and flushes the TTS
                // queue.
                StartCoroutine( _playTts( _wordEn.EnWordText, true, CorrectTtsDuration ));
                _wordEn.UpdateMaskText();
                FadeOut( true );
                // 単語のパーティクル演出
                _objWordParticle.HitCorrect( speedRate, _wordEn, tapedObjWordJp );

                // チュートリアル中は次の問題状態へ遷移しないようにする
                if( !CtrlTutorial.GetInstance().IsEnable() ){
                    // 次の問題状態への遷移
                    StateEntry( _nextQuestionEntryDelay, _isEntryPlayTts );
                }
            }
        } else {
            // A wrong tap breaks both the combo and the alphabet sound combo.
            CtrlCombo.GetInstance().Reset();
            CtrlSound.GetInstance().ResetAlphabetComboForWritingMode();
            tapedObjWordJp.TapMove( _wordEn.transform.position, false );
            tapedObjWordJp.ObjWord.ResetFadeAnimation(255);
            // Flags the position of the letter that was expected, read before anything changes the
            // mask.
            _missCharNumber = Utility.SetFlag( _missCharNumber,
                                               _wordEn.GetFirstMaskCharIndex(), true );

            int charNum = _wordEn.EnWordText.Length;
            // コンボ経過時間ボーダー値の計算（切れている確率）
            float countTimeRate = CtrlCombo.GetInstance().GetComboBorderTimeRate( charNum );
            // Records one more than the bad border time, so a missed attempt always falls past
            // that border.
            _addWordHistory( CtrlQuestion.GetInstance().WordResultRatingBadBoderTime + 1,
                             QuestionOrderIndex, true, _missCharNumber, countTimeRate );
			// The penalty grows with the combo border rate and is later added into resultRating
			// when the word is completed.
			_addRatingTime += _badAddRatingTime * countTimeRate;

            // scoreAddTime is still 0 on this path.
            _wordEn.HitIncorrect( scoreAddTime );
            FadeOut( true );
            // 単語のパーティクル演出
            _objWordParticle.HitInCorrect( scoreAddTime, _wordEn, tapedObjWordJp );
            // 再挑戦状態への遷移
            StateRetry( _stateRetryDelay );
        }
        return true;
    }

    /// <summary>
    /// Waits the given number of seconds before speaking; it runs as a coroutine, so Tap returns
    /// without waiting.
    /// </summary>
    private IEnumerator _playTts( string text, bool flush, float duration ){
        yield return new WaitForSeconds( duration );
        CtrlTTS.GetInstance().Play( text, true, false, flush );
    }

    /// <summary>
    /// 問題(日本語)の配置
    /// </summary>
    override protected void EntryQuestionJpWord( bool shuffle = true )
    {
        // With shuffle true, the index order is reset to identity, every tile slot is cleared and
        // the miss flags start over. With shuffle false, filled slots are rebuilt in place and
        // empty slots stay empty.
        if( shuffle ){
            _missCharNumber = 0;
            for (int i = 0; i < _shuffleIndexs.Length; i++) {
                _shuffleIndexs[i] = i;
                _wordJps[i] = null;
            }
        }
        int maskCharNum = _wordEn.MaskTargetCharNum;
        int dummyCharNum = _wordEn.DummyCharNum;
        // For example, 3 masked letters and 2 dummies give slots 0 to 4, so both arrays need at
        // least that many entries.
        int totalCharNum = maskCharNum + dummyCharNum;

        for (int i = 0; i < totalCharNum; i++) {
            if( !shuffle ){
                // 入れ替え処理なしの場合で、ワード情報自体がない場合は追加処理をスキップ
                if( null == _wordJps[ i ] ){
                    continue;
                }
            }

            ObjWordJp objWordJp = CtrlWordJp.GetInstance().CreateForWritingMode( this, Vector3.zero, QuestionOrderIndex, i );
            _wordJps[ i ]       = objWordJp;
            // The local position is set before SetParent, which is called with worldPositionStays
            // false, so PosForWriting stays relative to this area.
            objWordJp.transform.localPosition = objWordJp.PosForWriting;
            if( this.transform != objWordJp.transform.parent ){
                objWordJp.transform.SetParent( this.transform, false );
            }
        }

        // ヒントナビ演出
        _entryHintNaviEffect();

        // 単語移動演出
        _fadeInWordJps();
    }

    /// <summary>
    /// ヒントナビ演出
    /// </summary>
    private void _entryHintNaviEffect(){
        // Walks the first MaskTargetCharNum entries of _shuffleIndexs, skips empty slots, and
        // marks the first tile whose first character is a correct masked letter. If no tile
        // matches, the marker is left as it is.
        int maskCharNum = _wordEn.MaskTargetCharNum;
        for (int i = 0; i < maskCharNum; i++) {
            int indexNum = _shuffleIndexs[ i ];
            if( null == _wordJps[ indexNum ] ){
                continue;
            }
            ObjWordJp objWordJp = _wordJps[indexNum];
            char objChar = objWordJp.ObjWord.Text[ 0 ];
            if( _wordEn.IsMaskCharCorrect( objChar ) ){
                _entryHintNaviEffect( objWordJp.gameObject, true );
                break;
            }
        }
    }

    /// <summary>
    /// ヒントナビ演出
    /// </summary>
    private void _entryHintNaviEffect( GameObject parentObj, bool enable ){
        // Any pending show is cancelled first, so at most one delayed show runs at a time.
        if( null != _coroutineEntryObjEffectHintNavi ){
            StopCoroutine( _coroutineEntryObjEffectHintNavi );
            _coroutineEntryObjEffectHintNavi = null;
        }
        if( enable ){
            // Enabling moves the marker at once but only shows it after
            // _entryObjEffectHintNaviDelay seconds (1 by default); disabling hides it immediately.
            _objEffectHintNaviSprite.transform.position = parentObj.transform.position;
            _coroutineEntryObjEffectHintNavi = _entryHintNaviCoroutine( _entryObjEffectHintNaviDelay );
            StartCoroutine( _coroutineEntryObjEffectHintNavi );
        } else {
            _objEffectHintNaviSprite.enabled = enable;
        }
    }

    /// <summary>
    /// ヒントナビ演出(コルーチン)
    /// </summary>
    protected IEnumerator _entryHintNaviCoroutine( float delay ){
        yield return new WaitForSeconds( delay );
        _objEffectHintNaviSprite.enabled = true;
        _coroutineEntryObjEffectHintNavi = null;
    }

    /// <summary>
    /// Stops any pending show and hides the marker; Finish calls it before the base class finishes.
    /// </summary>
    private void _clearHintNavi(){
        if( null != _coroutineEntryObjEffectHintNavi ){
            StopCoroutine( _coroutineEntryObjEffectHintNavi );
            _coroutineEntryObjEffectHintNavi = null;
        }
        _objEffectHintNaviSprite.enabled = false;
    }

	public override ObjWordJp GetCorrectObjWordJp(){
		return _getCorrectObjWordJp();
	}

    /// <summary>
    /// Returns the first tile in slot order that passes _isCorrect, or null when none does. The
    /// Unity object test also skips destroyed tiles.
    /// </summary>
    private ObjWordJp _getCorrectObjWordJp(){
        for (int i = 0; i < _wordJps.Length; i++) {
            if( _wordJps[ i ] && _isCorrect( _wordJps[ i ] ) ){
                return _wordJps[ i ];
            }
        }
        return null;
    }

    public override void Finish(){
        _clearHintNavi();
        base.Finish();
    }
}
