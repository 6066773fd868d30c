/*
 * Fades the alpha of the object's CanvasGroup to 0 or 1 over _duration seconds with a linear
 * DOTween tween, or sets it straight there when the simple visual level is on and not ignored.
 * Each Play first kills the previous fade without completing it, so only the latest call's
 * onComplete runs.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// CanvasGroup のアルファをフェードさせる.
/// 順再生(isForwardPlay = true)でフェードアウト、逆再生でフェードイン.
/// tween はオブジェクトが非アクティブになっても進むので、閉じてすぐ非表示にしても onComplete は呼ばれる.
/// </summary>
[RequireComponent( typeof( CanvasGroup ) )]
public class CanvasFader : MonoBehaviour
{
	[SerializeField]
	[Header("フェード時間(秒)")]
	private float _duration = 0.25f;

	private CanvasGroup _canvasGroup = null;
	private Tweener _tween = null;

	private CanvasGroup CanvasGroup
	{
		get
		{
			// The Unity null check also treats a destroyed component as missing, so the group is
			// fetched or added again.
			if( !_canvasGroup )
			{
				_canvasGroup = GetComponent<CanvasGroup>();
				if( !_canvasGroup )
				{
					_canvasGroup = gameObject.AddComponent<CanvasGroup>();
				}
			}
			return _canvasGroup;
		}
	}

	/// <summary>
	/// フェード再生.
	/// </summary>
	/// <param name="isForwardPlay">true:フェードアウト(1→0) false:フェードイン(0→1)</param>
	/// <param name="isIgnoreSimpleVisualLevel">false のときシンプル画質ならフェードせずに最後の状態にする</param>
	/// <param name="onComplete">フェード終了時に呼ぶ</param>
	public void Play( bool isForwardPlay, bool isIgnoreSimpleVisualLevel, System.Action onComplete = null )
	{
		CanvasGroup canvasGroup = CanvasGroup;

		// 再生中のフェードは止める(その完了コールバックは呼ばない)
		if( null != _tween && _tween.IsActive() )
		{
			_tween.Kill( false );
		}
		_tween = null;

		float endAlpha = isForwardPlay ? 0f : 1f;

		// シンプル画質ではアニメーションしない
		if( !isIgnoreSimpleVisualLevel && CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel() )
		{
			canvasGroup.alpha = endAlpha;
			if( null != onComplete )
			{
				onComplete();
			}
			return;
		}

		// フェードインは透明から
		if( !isForwardPlay )
		{
			// Fading out starts from whatever alpha is current, so fading out a half-visible group
			// still takes the full _duration.
			canvasGroup.alpha = 0f;
		}

		_tween = DOTween.To( () => canvasGroup.alpha, ( value ) => canvasGroup.alpha = value, endAlpha, _duration )
			.SetEase( Ease.Linear )
			.OnComplete( () =>
			{
				_tween = null;
				if( null != onComplete )
				{
					onComplete();
				}
			} );
	}
}
