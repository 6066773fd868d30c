/*
 * Runs one tappable word tile that is reused from a pool. Entry resets the tile and places it
 * under a CtrlInputArea. A click is passed to that area's Tap unless a tap move has already
 * started. TapMove and TapMoveSmallCorrect tween the tile in Y with DOTween, adding scale tweens
 * except at the simple visual level, and chain completion callbacks that end in Finish. Finish
 * kills the tile's tweens, resets the ObjWord animations, reparents the tile under CtrlWordJp and
 * deactivates it. Delayed finish and the fades run as coroutines whose enumerators are kept in
 * fields so OnDisable and OnEnable can stop and start them again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections.Generic;

public class ObjWordJp : MonoBehaviour, IPointerClickHandler
{
	[SerializeField]
	private ObjWord _objWord;

	[SerializeField]
	private float _finishDelay = 1.0f;
	/// <summary>
	/// Stays -1 until Entry assigns it; IsCorrect treats only index 0 as the correct tile.
	/// </summary>
	private int _localIndex = -1;

	private CtrlInputArea _ctrlInputArea;

	[SerializeField]
	private float _tapMoveDuration = 0.5f;
	[SerializeField]
	private Ease _tapMoveEase = Ease.InOutCirc;
	[SerializeField]
	private float _tapMoveHitYOffset = 0.2f;
	[SerializeField]
	private float _tapMoveScaleXRate = 2.0f;
	[SerializeField]
	private float _tapMoveFirstHalfScaleYRate = 1.5f;
	[SerializeField]
	private float _tapMoveSecondHalfScaleYRate = 4.0f;
	[SerializeField,Header("タップ時のX軸方向へのスケーリング時間")]
	private float _tapMoveScaleXDuration = 0.3f;
	[SerializeField,Header("タップ時のY軸方向へのスケーリング時間(移動前半)")]
	private float _tapMoveFirstHalfScaleYDuration = 0.3f;
	[SerializeField,Header("タップ時のY軸方向へのスケーリング時間(移動後半)")]
	private float _tapMoveSecondScaleYDuration = 0.5f;
	[SerializeField,Header("アルファベット１文字タップ時のY軸方向へのスケーリング時間(移動前半)")]
	private float _tapMoveSmallCorrectScaleYDuration = 0.1f;
	[SerializeField,Header("アルファベット１文字タップ時のX軸方向へのスケーリング時間(移動前半)")]
	private float _tapMoveSmallCorrectScaleXDuration = 0.1f;
	[SerializeField,Header("アルファベット１文字タップ時のY軸方向への目標サイズ(移動前半)")]
	private float _tapMoveSmallCorrectScaleYSize = 10;
	[SerializeField,Header("アルファベット１文字タップ時のX軸方向への目標サイズ(移動前半)")]
	private float _tapMoveSmallCorrectScaleXSize = 4;
	[SerializeField,Header("アルファベット１文字タップ時のY軸方向への目標サイズ(移動後半)")]
	private float _tapMoveSmallCorrectSecondScaleYSize;
	[SerializeField,Header("アルファベット１文字タップ時のX軸方向への目標サイズ(移動後半)")]
	private float _tapMoveSmallCorrectSecondScaleXSize;
	[SerializeField,Header("アルファベット１文字タップ時のY軸方向へのスケーリング時間(移動後半)")]
	private float _tapMoveSmallCorrectSecondScaleYDuration = 0.1f;
	[SerializeField,Header("アルファベット１文字タップ時のX軸方向へのスケーリング時間(移動後半)")]
	private float _tapMoveSmallCorrectSecondScaleXDuration = 0.1f;

	/// <summary>
	/// Cached by InitBoxCollider, which must run before Entry because ResetSizeBoxCollider reads
	/// this field and the default sizes below.
	/// </summary>
	private BoxCollider2D _boxCollider2D;
	private float _boxCollider2DDefaultWidth;
	private float _boxCollider2DDefaultHeight;

	[SerializeField,Header("タップ移動の再スタート後パラメータ")]
	private float _speedRateTapMoveRestart = 3.0f;
	[SerializeField]
	private Ease _easeTapMoveRestart = Ease.InOutQuint;

	/// <summary>
	/// Holds the latest Y move from _move; callers attach OnComplete to it after _move returns, and
	/// IsTweenActive reads it.
	/// </summary>
	private Tweener _moveTween = null;

	private Vector3 _posForWriting = Vector3.zero;

	/// <summary>
	/// Enumerators are kept so OnDisable can stop them and OnEnable can start the same ones again;
	/// a field is cleared once its coroutine finishes.
	/// </summary>
	private IEnumerator _coroutineFinish = null;
	private IEnumerator _coroutineFadeIn = null;
	private IEnumerator _coroutineFadeOut = null;

	/// <summary>
	/// Set when a tap move starts so further clicks are ignored; Entry and Finish clear it.
	/// </summary>
	private bool _isEntered = false;	//エリアに入ったか



	public ObjWord ObjWord
	{
		get{ return this._objWord; }
		set{ this._objWord = value; }
	}
	public int LocalIndex
	{
		get{ return this._localIndex; }
	}

	public Vector3 PosForWriting
	{
		get{ return this._posForWriting; }
		set{ this._posForWriting = value; }
	}



	//--------------------------------------------------------

	//正解かどうか
	public bool IsCorrect()
	{
		// A tile that has not been through Entry still has index -1 and returns false.
		if( LocalIndex == 0 )return true;
		return false;
	}



	//--------------------------------------------------------

	//--------------------
	//アクティブ処理

	public void ChangeActive(bool active)
	{
		this.gameObject.SetActive( active );
		this.ObjWord.ChangeActive( active );
	}



	//--------------------------------------------------------

	//エントリー処理
	public void Entry(CtrlInputArea parentObj,Vector3 pos,int localIndex)
	{
		// Position, scale and collider are reset before activation, and coroutines left from the
		// tile's previous use are stopped.
		this.gameObject.transform.localPosition = pos;
		this.gameObject.transform.localScale = Vector3.one;
		ResetSizeBoxCollider();
		ChangeActive( true );
		_isEntered = false;
		StopAllCoroutines();

		_coroutineFinish = null;

		this.ObjWord.ChangeTag( "Untagged" );

		this._ctrlInputArea = parentObj;
		this._localIndex = localIndex;
	}

	public void ResetFadeAnimation()
	{
		this.ObjWord.ResetFadeAnimation( 255 );
	}

	//爆発処理
	public void Explode(Vector3 pos)
	{
		bool effectIsRight=true;
        // Compares world X with zero: a tile at x = -1.2 gives effectIsRight true, one at x = 0.5
        // gives false, and x = 0 counts as right.
        if(this.transform.position.x>0)
			{
        effectIsRight=false;
         }
          CtrlSound.GetInstance().PlayBreakWordJp(effectIsRight);
 
		ParticleSystem particleSystem = CtrlEffect.GetInstance().CreateObjEffectparticleTap( null, pos );
		if( particleSystem )particleSystem.Play();
		Finish();
	}



	//移動処理
	private float _move(Vector3 targetPos,Ease easeType,float speedRate = 1.0f)
	{
		// Duration grows with vertical distance: from y -2 to 3 is 5 units × 0.5 = 2.5 s, and with
		// speedRate 3 it is about 0.83 s. A target at the same height gives zero duration.
		float moveUnitY = Mathf.Abs( targetPos.y - this.transform.position.y );
		float duration = this._tapMoveDuration * moveUnitY;
		duration /= speedRate;
		// Only Y is tweened, so the tile keeps its X and Z during the move.
		this._moveTween = this.transform.DOMoveY( targetPos.y, duration ).SetEase( easeType );
		return duration;
	}

	//タップ時の移動処理
	public float TapMove(Vector3 targetPos,bool isCorrect)
	{
		this._isEntered = true;

		// Lifts the target by the hit offset, 0.2 units by default, before the move duration is
		// computed.
		targetPos.y += this._tapMoveHitYOffset;
		float duration = this._move(targetPos,this._tapMoveEase );

		if( isCorrect )
		{
			// The sequence targets the transform so that DOTween.Kill on the transform in Finish
			// also removes it. Joined scale tweens run alongside the appended move.
			Sequence mySequence = DOTween.Sequence().SetTarget(this.transform);
			mySequence.Append( this._moveTween );
			if( !CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel() ){
				mySequence.Join(this.transform.DOScaleY(this._tapMoveFirstHalfScaleYRate,this._tapMoveFirstHalfScaleYDuration).SetEase(this._tapMoveEase));
				mySequence.Join(this.transform.DOScaleX(this._tapMoveScaleXRate,this._tapMoveScaleXDuration).SetEase(this._tapMoveEase));
			}
			// A correct tap continues upward through TapMoveRestart, while a wrong tap ends at
			// TapMoveComplete.
			this._moveTween.OnComplete( this.TapMoveRestart );
		}
		else
		{
			this._moveTween.OnComplete( this.TapMoveComplete );
		}

		this.ObjWord.StartTapMoveAnimation();
		this.ObjWord.ChangeLayer( "BackFont" );
		// Returns only the first move's duration, not the time of any later restart.
		return duration;
	}

	public float TapMoveSmallCorrect(Vector3 targetPos)
	{
		this._isEntered = true;

		targetPos.y += this._tapMoveHitYOffset;
		float duration = this._move(targetPos,this._tapMoveEase );

		Sequence mySequence = DOTween.Sequence().SetTarget(this.transform);
		mySequence.Append( this._moveTween );

		if( !CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel() ){
			mySequence.Join(this.transform.DOScaleY(this._tapMoveSmallCorrectScaleYSize,this._tapMoveSmallCorrectScaleYDuration).SetEase(this._tapMoveEase));
			mySequence.Join(this.transform.DOScaleX(this._tapMoveSmallCorrectScaleXSize,this._tapMoveSmallCorrectScaleXDuration).SetEase(this._tapMoveEase));
		}
		// The small-correct path goes on to a second scaling step rather than to a second move.
		this._moveTween.OnComplete( this.TapMoveRestartSmallCorrect );

		this.ObjWord.ChangeLayer( "BackFont" );
		return duration;
	}

	//タップ時の移動処理完了
	public void TapMoveComplete()
	{
		// The jet effect is optional, so it is stopped only when the input area has one.
		if( this._ctrlInputArea.ObjEffectJet ) this._ctrlInputArea.ObjEffectJet.StopAnim();

		Vector3 pos = this.transform.position;
		pos.y += 0.2f;
		ParticleSystem particleSystem = CtrlEffect.GetInstance().CreateObjEffectparticleTap( null, pos );
		if( particleSystem )particleSystem.Play();

		this.ObjWord.ResetTapMoveAnimation();
		this.ObjWord.ChangeLayer( "FrontFont" );

		Finish();
	}

	//タップ時の移動再処理１：アルファベット１文字が正解の場合のスケーリング
	private void TapMoveRestartSmallCorrect()
	{
		Vector3 pos = this.transform.position;
		pos.y += 0.2f;
		ParticleSystem particleSystem = CtrlEffect.GetInstance().CreateObjEffectparticleTap( null, pos );
		if( particleSystem )particleSystem.Play();
		// At the simple visual level no scale tweens ran, so the tile skips the second scaling and
		// finishes directly.
		if( CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel() == true ){
			_tapMoveRestartComplete();
		}
		else{
		Sequence mySequence = DOTween.Sequence().SetTarget(this.transform);
		mySequence.Join(this.transform.DOScaleY(this._tapMoveSmallCorrectSecondScaleYSize,this._tapMoveSmallCorrectSecondScaleYDuration).SetEase(this._tapMoveEase));
		// Completion hangs on the X-scale tween; _tapMoveRestartComplete then sets the scale back
		// to one, and Finish kills any tween still running on the transform.
		mySequence.Join(
			this.transform.DOScaleX(this._tapMoveSmallCorrectSecondScaleXSize,this._tapMoveSmallCorrectSecondScaleXDuration).SetEase(this._tapMoveEase).OnComplete(this._tapMoveRestartComplete)
		);}
	}

	//タップ時の移動再処理２
	public void TapMoveRestart()
	{
		Vector3 pos = this.transform.position;
		pos.y += 0.2f;
		ParticleSystem particleSystem = CtrlEffect.GetInstance().CreateObjEffectparticleTap( null, pos );
		if( particleSystem )particleSystem.Play();

		Vector3 targetPos = this.transform.position;
		// The second leg heads to a fixed world height of 11. The speed rate divides the
		// distance-based duration, 3 by default.
		targetPos.y = 11.0f;
		float duration = this._move(targetPos,this._easeTapMoveRestart,this._speedRateTapMoveRestart );
		this._moveTween.OnComplete( this._tapMoveRestartComplete );
		Sequence mySequence = DOTween.Sequence().SetTarget(this.transform);
		mySequence.Append( this._moveTween );
		if( !CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel() ){
			mySequence.Join(this.transform.DOScaleY(this._tapMoveSecondHalfScaleYRate,this._tapMoveSecondScaleYDuration).SetEase(this._tapMoveEase));
		}
	}

	//タップ時の移動再完了処理
	private void _tapMoveRestartComplete()
	{
		if( this._ctrlInputArea.ObjEffectJet ) this._ctrlInputArea.ObjEffectJet.StopAnim();

		Vector3 localScale = Vector3.one;
		// Scale tweens leave the tile stretched, so it returns to unit scale before it is pooled.
		this.transform.localScale = localScale;
		this.ObjWord.ChangeLayer( "FrontFont" );
		Finish();
	}



	//クリア処理
	public void Clear()
	{
		ChangeActive( false );
		// Detaching with no parent leaves the tile at the scene root until the next reparent.
		this.transform.SetParent( null );
	}



	//タップイベントコールバック処理
	public void OnPointerClick( PointerEventData eventData)
	{
		Debug.Log( "# OnPointerClick - ObjWordJp" );

		// Once a tap move has started the tile does not report a second tap.
		if( this._isEntered ){return;}

		bool isResult = this._ctrlInputArea.Tap(this,eventData.pointerPressRaycast.worldPosition);
		// A true result from the input area resets the fade animation through ResetFadeAnimation.
		if( isResult )
		{
			ResetFadeAnimation();
		}
	}



	//トゥイーン確認
	public bool IsTweenActive()
	{
		// The field is null until the first tap move, so the tile reports no active tween before
		// then.
		if( this._moveTween == null ){return false;}
		return this._moveTween.IsActive();
	}



	//--------------------------------------------------------

	//終了処理
	public void Finish()
	{
		// Kills every tween on this transform, the sequences (which carry the transform as their
		// target) with their scale tweens, without running their completion callbacks, so no
		// later callback can fire on a pooled tile.
		DOTween.Kill( this.transform, false );
		this.ObjWord.ResetTapMoveAnimation();
		// The fade is reset with 0 here, whereas the click path uses 255.
		this.ObjWord.ResetFadeAnimation( 0 );
		StopAllCoroutines();
		_coroutineFinish = null;
		_coroutineFadeIn = null;
		_coroutineFadeOut = null;

		this._isEntered = false;

		GameObject parent = CtrlWordJp.GetInstance().gameObject;
		// The tile returns under the CtrlWordJp object before deactivation. ChangeActive(false)
		// then triggers OnDisable, which finds the coroutine fields already cleared.
		this.transform.SetParent( parent.transform );

		ChangeActive( false );
	}
	public void Finish(float duration)
	{
		// The wait comes from the serialized _finishDelay.
		this._coroutineFinish = this._finish( this._finishDelay );
		StartCoroutine( this._coroutineFinish );
	}
	private IEnumerator _finish(float duration)
	{
		// Once the delay has passed, the coroutine runs the immediate Finish.
		yield return new WaitForSeconds( duration );
		Finish();
	}



	//--------------------------------------------------------
	//フェードイン
	public void FadeIn(float delayTime,bool fastFade)
	{
		this._coroutineFadeIn = this._fadeIn( delayTime,fastFade );
		StartCoroutine( this._coroutineFadeIn );
	}
	private IEnumerator _fadeIn(float delayTime,bool fastFade)
	{
		yield return new WaitForSeconds( delayTime );
		this.ObjWord.StartFadeAnimation( true,fastFade );
		this._coroutineFadeIn = null;
	}


	//フェードアウト
	public void FadeOut(float delayTime,bool fastFade)
	{
		this._coroutineFadeOut = this._fadeOut( delayTime, fastFade );
		StartCoroutine( this._coroutineFadeOut );
	}
	private IEnumerator _fadeOut(float delayTime,bool fastFade)
	{
		yield return new WaitForSeconds( delayTime );
		// After its delay the fade-out waits one more frame before starting.
		yield return null;
		this.ObjWord.StartFadeAnimation( false,fastFade );
		this._coroutineFadeOut = null;
	}



	//----------------

	private void OnDisable()
	{
		// Only coroutines whose fields are still set are stopped; finished fades have already
		// cleared theirs.
		if( this._coroutineFinish != null )
		{
			StopCoroutine( this._coroutineFinish );
		}
		if( this._coroutineFadeIn != null )
		{
			StopCoroutine( this._coroutineFadeIn );
		}
		if( this._coroutineFadeOut != null )
		{
			StopCoroutine( this._coroutineFadeOut );
		}
	}

	private void OnEnable()
	{
		// Returns at once when the tile's own active flag is off, so nothing restarts then.
		if( this.gameObject.activeSelf == false ){return;}

		if( this._coroutineFinish != null )
		{
			StartCoroutine( this._coroutineFinish );
		}
		if( this._coroutineFadeIn != null )
		{
			StartCoroutine( this._coroutineFadeIn );
		}
		if( this._coroutineFadeOut != null )
		{
			StartCoroutine( this._coroutineFadeOut );
		}
	}


	public void InitBoxCollider(){
       // Default sizes are captured once, on the first call, and later calls leave them unchanged.
       if (null == this._boxCollider2D) {
			this._boxCollider2D = GetComponent<BoxCollider2D>();
			this._boxCollider2DDefaultWidth = this._boxCollider2D.size.x;
			this._boxCollider2DDefaultHeight = this._boxCollider2D.size.y;
		}
	}
	public void SetWidthBoxCollider(float width)
	{
		Vector2 size = this._boxCollider2D.size;
		size.x = width;
		this._boxCollider2D.size = size;
	}

	public void SetHeightBoxCollider(float height)
	{
		Vector2 size = this._boxCollider2D.size;
		size.y = height;
		this._boxCollider2D.size = size;
	}

	public void SetSizeBoxCollider(Vector2 size)
	{
		this._boxCollider2D.size = size;
	}

	public void ResetSizeBoxCollider()
	{
		// This undoes DisableBoxCollider, so every Entry gets a clickable tile.
		this._boxCollider2D.enabled = true;

		float size_x = this._boxCollider2D.size.x;
		float size_y = this._boxCollider2D.size.y;
		bool isChange = false;
		// Approximately avoids resizing over tiny float differences; the default size is written
		// back only when either axis really differs.
		if (false == Mathf.Approximately(this._boxCollider2DDefaultWidth, size_x)) isChange = true;
		if (false == Mathf.Approximately(this._boxCollider2DDefaultHeight, size_y)) isChange = true;
		if (true == isChange) {			
			SetSizeBoxCollider(new Vector2(this._boxCollider2DDefaultWidth, this._boxCollider2DDefaultHeight));
		}
	}
	public void DisableBoxCollider(){
		_boxCollider2D.enabled = false;
	}


}
