/*
 * Drives one falling English word for the writing mode: it builds a masked copy of the word, shows
 * it with a Japanese sub text through ObjWord, and answers which letter is expected next. Entry
 * places and activates the word, fades it in, then chains DOTween moves, entryWaitMove, Move,
 * WaitMove, BreakMove, Finish, each started from the previous tween's OnComplete. HitCorrect and
 * HitIncorrect pause the running tween and start coroutines for sound, camera shake and slow
 * motion. Finish kills the tweens, resets the ObjWord animations, stops coroutines and deactivates
 * the object. The coroutine fields let OnDisable and OnEnable stop the same enumerators and hand
 * them back to StartCoroutine.
 */
using System.Collections;

using UnityEngine;
using DG.Tweening;

/// <summary>
/// 単語プレハブ情報
/// </summary>
public class ObjWordEn : MonoBehaviour
{
	/// <summary>
	/// The tween currently moving this word; each step of the move chain overwrites it, so Retry
	/// and the Hit methods pause or resume whichever step is running.
	/// </summary>
	private Tweener _moveTween;
	/// <summary>
	/// 単語オブジェクトの参照
	/// </summary>
	[SerializeField] private ObjWord _objWord;
	public ObjWord ObjWord {
		get { return _objWord; }
		set { _objWord = value; }
	}

	private CtrlInputArea _ctrlInputArea;

	private IEnumerator _coroutine;
	private IEnumerator _coroutineFadeIn;

	private IEnumerator _coroutineTTS;

	// マスク文字
	public const char MaskCharcter = '‐';

	// 最初から見えている文字数
	private int _hintCharNum;

	// マスクしている文字数
	private int _maskTargetCharNum;

	// ダミー文字数
	private int _dummyCharNum = 0;

	[SerializeField] private float _hitSlowDelay    = 0.1f;

	[SerializeField] private float _stopMovePosY    = -1.1f;
	[SerializeField] private float _stopMovePosYForTutorial = 1.6f;
	[SerializeField] private float _endMovePosY     = -1.2f;
	private float _moveDuration 					= 2.0f;
	[SerializeField] private Ease _moveEase         = Ease.InOutQuad;

	[SerializeField] private float _breakMovePosY	= -6.0f;
	[SerializeField] private float _breakMoveDuration = 1.0f;

	[SerializeField] private float _moveWaitDuration = 1.5f;

	[Header("登録から動き出しまでの待ち時間")]
	[SerializeField] private float _startWaitDuration = 2.0f;
	[Header("登録から動き出しまでの移動距離")]
	[SerializeField] private float _startWaitMoveOffsetY = 0.5f;

	/// <summary>
	/// 単語文字情報の初期化
	/// </summary>
	private string _enWordText = string.Empty;
	public  string EnWordText
	{
		get { return _enWordText; }
	}

	private string _enWordLowerText = string.Empty;

	/// <summary>
	/// 単語マスク文字情報の初期化
	/// </summary>
	private string _maskText = string.Empty;
	public	string MaskText
	{
		get { return _maskText; }
	}

	/// <summary>
	/// 単語の日本語情報
	/// </summary>
	private string _jpWordText = string.Empty;

	/// <summary>
	/// 最初から見えている文字数
	/// </summary>
	public int HintCharNum
	{
		get { return _hintCharNum; }
		set { _hintCharNum = value; }
	}

	// マスク切り替えのインデックス
	private int _maskWordIndex = -1;

	public void ResetMaskWordIndex()
	{
		ResetMaskWordIndex (-1);
	}
	public void ResetMaskWordIndex(int index)
	{
		_maskWordIndex = index;
	}

	// マスクされている文字を順に記録
	private char[] _maskTargetChars = new char[30];
	public char MaskTargetChar(int index)
	{
		return _maskTargetChars [index];
	}
	public int MaskTargetCharNum
	{
		get { return _maskTargetCharNum; }
	}

	// ダミー文字を順に記録
	private char[] _dummyChars = new char[5];
	public int DummyCharNum
	{
		get { return _dummyCharNum; }
	}
	public char DummyChar(int index)
	{
		return _dummyChars [index];
	}

	/// <summary>
	/// 授業モードの初期化
	/// </summary>
	public void InitWritingMode( string enWord, string jpWord, int hintCharNum, string dummyChars )
	{
		_enWordText		= enWord;
		_enWordLowerText = enWord.ToLower ();
		_jpWordText		= jpWord;
		_hintCharNum	= hintCharNum;

		// The count comes straight from the given string's length and indexes the five-entry
		// array.
		_dummyCharNum	= dummyChars.Length;

		// ダミー文字を初期化
		for (int i = 0; i < _dummyCharNum; ++i) {
			_dummyChars [i] = ' ';
		}
		for (int i = 0; i < _dummyCharNum; ++i) {
			_dummyChars [i] = dummyChars [i];
		}

		// Builds the first mask from index 0 and records the hidden letters.
		_initWritingMode ();
	}
		
	/// <summary>
	/// 授業モードの初期化(マスク切り替えの変更)
	/// </summary>
	private void _initWritingMode()
	{
		_maskWordIndex = 0;
		// Example: "apple" with hintCharNum 1 gives "a‐‐‐‐"; with hintCharNum 2 it gives "a‐‐‐e".
		_maskText = _getMaskText (_enWordText, _maskWordIndex, _hintCharNum);
		_objWord.SetText (_maskText);
		_objWord.SetSubText (_jpWordText);

		for(int i=0, len=_maskTargetChars.Length; i<len; ++i){
			_maskTargetChars[i] = MaskCharcter;
		}
		_maskTargetCharNum = 0;
		// マスクしている文字をチェック
		for (int i = 0, len = _maskText.Length; i < len; ++i) {
			if (_maskText [i] == MaskCharcter) {
				_maskTargetChars [_maskTargetCharNum] = _enWordText [i];
				++_maskTargetCharNum;
			}
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		// 文字列情報の初期化
		_maskText		= string.Empty;
		_jpWordText		= string.Empty;
		// With the index at -1, Entry speaks the text already on ObjWord instead of rebuilding the
		// mask.
		_maskWordIndex	= -1;
		_hintCharNum	= 0;

		// サブテキストをオフ.
		ObjWord.EnableSubText (false);
	}

	/// <summary>
	/// マスクした文字の処理
	/// </summary>
	private bool _checkChars( char[] chars, char c, int length )
	{
		for (int i = 0; i < length; ++i) {
			if (c == chars [i]) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// マスク切り替えで返却する単語文字列生成
	/// </summary>
	private string _getMaskText(string enWordText, int maskWordIndex, int hintCharNum)
	{
		// マスク切り替え
		int startIndex			= maskWordIndex;
		int endIndex			= enWordText.Length;
		int wordLength			= enWordText.Length;

		for (int i = 0; i < wordLength; ++i) {
			// The copy reads the _enWordText field, not the enWordText argument, into Utility's
			// shared char array; the mask is then written over the same array.
			Utility.SetStringCharArray (_enWordText [i], i);
		}

		// mskWordIndexの情報から数を増やす
		// maskWordIndex(0)から置き換えを行うのでmaskWordIndexのカウントは+1(1)から行う
		// なかったらSpringだから最後から1個減らします。
		// 4.26時点ではヒントは絶対１個は付けることになったので、maskWordIndex（i=1から）でいいです。
		if (hintCharNum == 1) {
			startIndex++;
		} else if (hintCharNum == 2) {
			startIndex++;
			endIndex--;
		}

		// ・・・置き換える
		for (int i = startIndex; i < endIndex; ++i) {
			Utility.SetStringCharArray (MaskCharcter, i);
		}

		// The result is read from Utility's shared builder as a string, taking exactly wordLength
		// characters.
		Utility.ResetStringBuilder ();
		Utility.AppendStringBuilder (Utility.GetStringCharArray (), 0, wordLength);
		return Utility.GetStringBuilder ();
	}

	/// <summary>
	/// マスクの更新
	/// </summary>
	public void UpdateMaskText()
	{
		// Each call reveals one more leading letter. "apple" with hintCharNum 1 goes from "a‐‐‐‐"
		// at index 0 to "ap‐‐‐" at index 1.
		_maskWordIndex++;
		_maskText = _getMaskText (_enWordText, _maskWordIndex, _hintCharNum);
		_objWord.ChangeText (_maskText);
	}

	/// <summary>
	/// 文字のマスク数取得
	/// </summary>
	public int GetMaskCharNum()
	{
		int maskCharNum = 0;
		for (int i = 0, len = _maskText.Length; i < len; ++i) {
			if (_maskText [i] == MaskCharcter) {
				++maskCharNum;
			}
		}
		return maskCharNum;
	}

	public char GetCharFromEnWordText(int index){
		return _enWordText[index];
	}
	public char GetCharFromMaskText(int index){
		return _maskText [index];
	}

	/// <summary>
	/// 入力された文字がマスクする文字かどうかの判断
	/// </summary>
	public bool IsMaskChar( char c )
	{
		if (c == MaskCharcter) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// マスクの最初の文字のインデックスを返す
	/// </summary>
	public int GetFirstMaskCharIndex()
	{
		for (int i = 0, len = _maskText.Length; i < len; ++i) {
			if ( _maskText [i] == MaskCharcter ) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// 指定したマスクの文字を返す
	/// </summary>
	public char GetMaskCharIndex(int index)
	{
		int maskedIndex = 0;
		for (int i = 0, len = _maskText.Length; i < len; ++i) {
			if (_maskText [i] == MaskCharcter) {
				if (maskedIndex == index) {
					// Returns the original letter of the index-th masked position, or MaskCharcter
					// when fewer positions are masked.
					return _enWordText [i];
				}
				maskedIndex++;
			}
		}
		return MaskCharcter;
	}

	/// <summary>
	/// マスクの文字が正しいかどうか判断
	/// </summary>
	public bool IsMaskCharCorrect( char c )
	{
		// Only the first masked position is checked, against the lower-case word, so an upper-case
		// input never matches. For "Apple" masked as "A‐‐‐‐" the expected key is 'p'.
		for (int i = 0, len = _maskText.Length; i < len; ++i) {
			if ( _maskText[i] == MaskCharcter ) {
				// キーの正誤判定
				if (c == _enWordLowerText [i]) {
					return true;
				}
				return false;
			}
		}
		return false;
	}

	public void ChangeActive(bool active)
	{
		gameObject.SetActive (active);
		ObjWord.ChangeActive (active);
	}

	public void Entry(CtrlInputArea parentObj, Vector3 pos, float moveDuration, bool playTts, bool playTtsFlash = false)
	{
		_ctrlInputArea = parentObj;

		this.gameObject.transform.position = pos;
		_moveDuration = moveDuration;

		ChangeActive (true);

		//既に動いていたら一度初期化
		StopAllCoroutines ();
		_coroutine		= null;

		ObjWord.ChangeTag ("Untagged");

		// マスクしているところ処理した文字列を使う
		string txt = string.Empty;
		// A negative index means no writing-mode mask is set up, so the current ObjWord text is
		// spoken. Otherwise the mask is rebuilt from index 0 and TTS speaks the full English word.
		if (0 > _maskWordIndex) {
			// インデックスが取得できていない時コードに記載した文字
			txt	= _objWord.Text;
		} else {
			txt = _enWordText;
			_initWritingMode ();
		}
		FadeIn ();

		CtrlWordParticle.GetInstance().SetManipulatorTransform(parentObj.Index, this.gameObject.transform);
		CtrlWordParticle.GetInstance().SetManipulatorEnable(parentObj.Index, true);

		if (playTts) {
			// Speech waits for the saved voice timing before it plays.
			_coroutineTTS = _playTTS (txt, playTtsFlash, CtrlSaveData.GetInstance().LoadTimingVoice() );
			StartCoroutine (_coroutineTTS);
		}
	}

	private IEnumerator _playTTS(string text, bool flush, float duration)
	{
		yield return new WaitForSeconds (duration);
		CtrlTTS.GetInstance().Play(text, true, false, flush);
	}

	public void FadeIn()
	{
		_coroutineFadeIn = _fadeIn ();
		StartCoroutine (_coroutineFadeIn);
	}

	/// <summary>
	/// フェードイン
	/// </summary>
	private IEnumerator _fadeIn()
	{
		// The word is parked at (10, 0, 0) for a frame while its alpha is reset to 0 and the
		// fade-in starts, then it returns to its entry position.
		var backupPos = this.transform.position;
		Vector3 pos = new Vector3 (10f, 0f, 0f);
		this.transform.position = pos;

		yield return null;

		ObjWord.ResetFadeAnimation (0);
		ObjWord.StartFadeAnimation (true, false);

		yield return null;

		this.transform.position = backupPos;

		// Starts the move chain only after the fade has begun.
		entryWaitMove ();

		yield break;
	}

	private void entryWaitMove()
	{
		float dest = this.transform.position.y - _startWaitMoveOffsetY;

		// Durations scale with CtrlWordSpeed; the default 2.0 s at speed 1.0 moves the word 0.5
		// down in 2 s.
		float time = _startWaitDuration * 	CtrlWordSpeed.GetInstance ().CurrentSpeed ();

		_moveTween = this.transform.DOMoveY (dest, time, false).SetEase (_moveEase).OnComplete (Move);
	}

	private void Move()
	{
		float dest   = _stopMovePosY;

		float time = _moveDuration * 	CtrlWordSpeed.GetInstance ().CurrentSpeed ();
		// The tutorial stops higher, at 1.6, and takes twice as long.
		if (CtrlTutorial.GetInstance ().IsEnable ()) {
			dest = _stopMovePosYForTutorial;
			time *= 2;
		}

		_moveTween = this.transform.DOMoveY (dest, time, false).SetEase (_moveEase).OnComplete (WaitMove);
	}

	private void WaitMove()
	{
		// In the tutorial the chain ends here, so the word waits at its stop position until it is
		// hit.
		if (CtrlTutorial.GetInstance ().IsEnable ()) {
			return;
		}

		float time = _moveWaitDuration * 	CtrlWordSpeed.GetInstance ().CurrentSpeed ();
		_moveTween = this.transform.DOMoveY (_endMovePosY, time, false).SetEase (Ease.Linear).OnComplete (BreakMove);
	}

	private void BreakMove()
	{
		// The break fall uses a fixed duration that is not scaled by word speed.
		_moveTween = this.transform.DOMoveY( _breakMovePosY, _breakMoveDuration, false ).SetEase( _moveEase ).OnComplete( Finish );

		if (_ctrlInputArea.gameObject.activeSelf) {
			_ctrlInputArea.BreakWordJps ();
		}
	}

	public void Retry()
	{
		// Resumes the tween paused by HitIncorrect.
		_moveTween.TogglePause();
	}

	public void HitSmallCorrect(float explodeStartduration, float slowStartDuration, float slowMotionDurationRate)
	{
		_coroutine = _smallExplode (explodeStartduration, slowStartDuration, slowMotionDurationRate);
		StartCoroutine (_coroutine);
	}

	private IEnumerator _smallExplode(float explodeStartduration, float slowStartDuration, float slowMotionDurationRate)
	{
		yield return new WaitForSeconds( explodeStartduration );

		bool left = true;
		if (0f < this.transform.position.x) {
			left = false;
		}
		CtrlSound.GetInstance ().PlayHitForWritingMode( left );

		yield return new WaitForSeconds( slowStartDuration );

		yield return new WaitForSeconds( _hitSlowDelay );

		CtrlOffScreen.CtrlShakeCamera.Shake(0.5f);
		GameSystem.GetInstance ().StartSlowMotion (slowMotionDurationRate);

		_coroutine = null;
	}

	public void HitCorrect(float explodeStartduration, float slowStartDuration, bool playWritingModeSe)
	{
		// Pausing the tween stops the chain from reaching BreakMove while the hit effect plays.
		_moveTween.TogglePause();

		CtrlWordParticle.GetInstance().AutoDisable(_ctrlInputArea.Index, transform);

		bool playHitSe = true;
		// With playWritingModeSe both hit sounds play now, and _explode skips its own hit sound.
		// Sound comes from the left unless the word is right of x = 0.
		if (playWritingModeSe) {
			playHitSe = false;
			bool left = true;
			if (0f < this.transform.position.x) {
				left = false;
			}
			CtrlSound.GetInstance().PlayHitForWritingMode( left );
			CtrlSound.GetInstance().PlayHit( left );
		}
		_coroutine = _explode (explodeStartduration, slowStartDuration, playHitSe);
		StartCoroutine (_coroutine);
	}

	private IEnumerator _explode(float explodeStartduration, float slowStartDuration, bool playHitSe)
	{
		// Stops pending speech so a word hit before its voice timing stays silent.
		if (_coroutineTTS != null) {
			StopCoroutine (_coroutineTTS);
			_coroutineTTS = null;
		}

		yield return new WaitForSeconds( explodeStartduration );

		if ( playHitSe ) {
			bool left = true;
			if (0f < this.transform.position.x) {
				left = false;
			}
			CtrlSound.GetInstance().PlayHit( left );
		}
		// Alpha 0 hides the word while the delays, shake and slow motion run.
		ObjWord.ResetFadeAnimation( 0 );

		yield return new WaitForSeconds( slowStartDuration );

		yield return new WaitForSeconds( _hitSlowDelay );

		CtrlOffScreen.CtrlShakeCamera.Shake(1f);
		GameSystem.GetInstance ().StartSlowMotion (1f);

		// Finish ends the word after the slow-motion start; the paused tween is killed there.
		Finish ();
	}

	public void HitIncorrect(float duration)
	{
		_moveTween.TogglePause ();

		_coroutine = _hitIncorrectEffect (duration);
		StartCoroutine (_coroutine);
	}

	private IEnumerator _hitIncorrectEffect(float duration)
	{
		// The move tween stays paused after this; Retry resumes it.
		yield return new WaitForSeconds (duration);

		bool left = true;
		if (0f < this.transform.position.x) {
			left = false;
		}
		CtrlSound.GetInstance ().PlayMistakekWordJp( left );
		_coroutine = null;

		// An exam stage ends the timer at once. Otherwise, outside the tutorial, a miss shakes the
		// camera, slows time, shows the penalty damage and updates the moon's animation rate.
		if (CtrlQuestion.GetInstance ().IsExamStage ()) {
			CtrlTimer.GetInstance ().ForceFinish ();
		} else if(!CtrlTutorial.GetInstance().IsEnable()){
			CtrlOffScreen.CtrlShakeCamera.Shake(3f);
			GameSystem.GetInstance ().StartSlowMotion (1f);

			CtrlGameUi.GetInstance ().SetDamageLabel (this.transform.position, CtrlTimer.GetInstance ().PenaltyDamage ());
			ObjMoon.GetInstance().SetInGameAnimationRate(CtrlTimer.GetInstance().GetGameTimeProgressRate());
		}
	}

	/// <summary>
	/// 終了
	/// </summary>
	public void Finish()
	{
		CtrlWordParticle.GetInstance().AutoDisable(_ctrlInputArea.Index, transform);

		// Killing without completing stops the OnComplete chain, so BreakMove and another Finish
		// are not called.
		DOTween.Kill (this.transform, false);
		ObjWord.ResetTapMoveAnimation();
		ObjWord.ResetFadeAnimation (0);
		ObjWord.ClearSubText ();

		StopAllCoroutines ();
		// The fields are cleared so OnEnable does not restart finished work when the object is
		// reused.
		_coroutine		= null;
		_coroutineFadeIn= null;
		_coroutineTTS 	= null;

		ChangeActive (false);
	}

	private void OnDisable()
	{
		if (_coroutine != null) {
			StopCoroutine (_coroutine);
		}
		if (_coroutineTTS != null) {
			StopCoroutine (_coroutineTTS);
		}
	}
	private void OnEnable()
	{
		// Hands the stored enumerators back to StartCoroutine after the object is enabled again;
		// the fields are null once a coroutine has cleared its own field or Finish has run.
		if ( _coroutine != null ) {
			StartCoroutine (_coroutine);
		}
		if (_coroutineTTS != null) {
			StartCoroutine (_coroutineTTS);
		}
	}
}
