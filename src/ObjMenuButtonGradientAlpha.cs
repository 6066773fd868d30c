/*
 * Inspector settings for fading a button's gradient alpha: a minimum and a normal duration, a
 * DOTween ease, and a minimum and maximum alpha for each edge. By default left and right range
 * from 0 to 1, and top and bottom from 0.2 to 1. Alongside these it keeps four tween handles (one
 * per edge), a stop flag that starts true, and a delay.
 */
using DG.Tweening;
using UnityEngine;

public class ObjMenuButtonGradientAlpha : MonoBehaviour
{
	[SerializeField]
	private float _buttonGradientAlphaDurationMin = 1f;

	[SerializeField]
	private float _buttonGradientAlphaDuration = 3f;

	[SerializeField]
	private Ease _buttonGradientAlphaEaseType = Ease.InSine;

	[SerializeField]
	private float _buttonGradientAlphaLeftMin;

	[SerializeField]
	private float _buttonGradientAlphaLeftMax = 1f;

	[SerializeField]
	private float _buttonGradientAlphaRightMin;

	[SerializeField]
	private float _buttonGradientAlphaRightMax = 1f;

	[SerializeField]
	private float _buttonGradientAlphaTopMin = 0.2f;

	[SerializeField]
	private float _buttonGradientAlphaTopMax = 1f;

	[SerializeField]
	private float _buttonGradientAlphaBottomMin = 0.2f;

	[SerializeField]
	private float _buttonGradientAlphaBottomMax = 1f;

	private Tween _tweenButtonGradientAlphaLeft;

	private Tween _tweenButtonGradientAlphaRight;

	private Tween _tweenButtonGradientAlphaTop;

	private Tween _tweenButtonGradientAlphaBottom;

	private bool _stop = true;

	private float _delay;

	private void _initButtonGradientAlpha()
	{
	}

	public void InitButtonGradientAlpha(float delay)
	{
	}
}
