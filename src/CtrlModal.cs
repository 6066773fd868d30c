/*
 * Manages the modal layer: a stack of open ObjModalBase instances, with the top one exposed as
 * ActiveModal, plus fade animations for the modal canvas. FadeIn and FadeOut start the camera
 * pause blur, then use iTween to fade the canvas group alpha and, optionally, DOTween to fade the
 * overlay image's alpha. The instance comes from GameSystem, not from a scene search.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
/*
 * CtrlMsgBoxが継承する
 */
 public class CtrlModal : MonoBehaviour
{
	[SerializeField] private Canvas _canvasModal;
	[SerializeField] private UnityEngine.UI.Image _overlayModal;

	[SerializeField] private CanvasGroup _canvasGroup;
	[SerializeField] private float _canvasGroupFadeDuration		= 0.3f;
	[SerializeField] private iTween.EaseType _canvasGroupFadeEaseType = iTween.EaseType.easeOutCubic;

	[SerializeField] private float _canvasOverlayAlpha			= 85f;
	[SerializeField] private float _canvasOverlayAlphaDuration	= 0.3f;
	[SerializeField] private Ease _canvasOverlayAlphaEaseType	= Ease.OutBack;

	/*
	 * アクセサ
	 */
	private Stack _stack = new Stack();
	/// <summary>
	/// An empty stack returns null instead of throwing, so callers such as CtrlMenu.Update can
	/// simply test it against null.
	/// </summary>
	public ObjModalBase ActiveModal
	{
		get
		{
			if (0 == _stack.Count)
			{
				return null;
			}
			return (ObjModalBase)_stack.Peek();
		}
	}

	public void PushStack(ObjModalBase newModal)
	{
		_stack.Push(newModal);
	}

	/// <summary>
	/// On an empty stack, Stack.Pop throws InvalidOperationException.
	/// </summary>
	public ObjModalBase PopStack()
	{
		return (ObjModalBase)_stack.Pop();
	}

	public void ClearStack()
	{
		_stack.Clear();
	}

	/*
	 * シングルトンインスタンスアクセサ
	 */
	private static CtrlModal _instance = null;
	public static CtrlModal GetInstance()
	{
		if (!_instance)
		{
			_instance = GameSystem.GetInstance().CtrlModal;
		}
		return _instance;
	}

	/*
	 * 表示オブジェクトの切り替え
	 */
	public void ChangeActive(bool active)
	{
		_canvasModal.gameObject.SetActive(active);
		_overlayModal.gameObject.SetActive(active);
	}

	/*
	 * フェイドインする
	 */
	public void FadeIn(float duration, bool overlay = false)
	{
		CtrlMainCamera.GetInstance().StartPauseBlur(duration);

		// The running iTween on this object is stopped and alpha is reset to 0, so a fade already
		// in progress restarts from fully transparent.
		iTween.Stop(gameObject);
		_canvasGroup.alpha	= 0;
		iTween.ValueTo(gameObject,
					iTween.Hash(
								"from",			0f,
								"to",			1f,
								"time",			_canvasGroupFadeDuration,
								"easetype",		_canvasGroupFadeEaseType,
								"onUpdate",		"_updateFade",
								"onupdatetarget",	gameObject
								)
					);

		// overlay指定時は透過もかける
		if (overlay)
		{
			DOTween.ToAlpha(() => _overlayModal.color,
							color => _overlayModal.color = color,
							_canvasOverlayAlpha,
							_canvasOverlayAlphaDuration)
							.SetEase(_canvasOverlayAlphaEaseType);
		}
	}

	/// <summary>
	/// iTween calls this through the "_updateFade" name given in onUpdate, so renaming the method
	/// breaks both fades.
	/// </summary>
	private void _updateFade(float value)
	{
		_canvasGroup.alpha = value;
	}

	/*
	 * フェイドアウトする
	 */
	public void FadeOut(float duration, bool overlay = false)
	{
		CtrlMainCamera.GetInstance().EndPauseBlur(duration);

		iTween.Stop(gameObject);
		_canvasGroup.alpha	= 1;
		iTween.ValueTo(gameObject,
					iTween.Hash(
								"from",		1f,
								"to",		0f,
								"time",			_canvasGroupFadeDuration,
								"easetype",		_canvasGroupFadeEaseType,
								"onUpdate",		"_updateFade",
								"onupdatetarget",	gameObject
								)
					);


		// overlay指定時は透過もかける
		if (overlay)
		{
			DOTween.ToAlpha(() => _overlayModal.color,
							color => _overlayModal.color = color,
							0f,
							_canvasOverlayAlphaDuration)
							.SetEase(_canvasOverlayAlphaEaseType);
		}
	}

	/*
	 * モーダルがオープンされていれば閉じる。２つ開く可能性あるので２回チェックする
	 */
	public void IsModalActiveToClose()
	{
		// modal表示がある場合は閉じておく
		if (GetInstance().ActiveModal)
		{
			// ActiveModal is read again before each Close, so the second check sees whatever is on
			// top of the stack after the first Close.
			GetInstance().ActiveModal.Close();
		}

		// modalをスタックしていたら閉じておく
		if (GetInstance().ActiveModal)
		{
			GetInstance().ActiveModal.Close();
		}
	}
}
