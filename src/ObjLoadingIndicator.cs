/*
 * Drives a modal loading bar. SetRate sets the fill directly, while StartRateAnim makes Update
 * creep the fill forward each frame up to a ceiling; a direct SetRate call stops any running
 * creep. SetActive toggles the indicator together with its modal canvas and fades the shared modal
 * in or out.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjLoadingIndicator : MonoBehaviour
{
	[SerializeField]
	private GameObject _canvasModal;
	[SerializeField]
	private Image _fillingImage;

	private float _rateAnimMax = 0.0f;
	private bool _rateAnimEnable = false;
	private float _rate = 0.0f;

	[SerializeField]
	private float _startDuration = 0.5f;
	[SerializeField]
	private float _endDuration = 0.2f;

	/// <summary>
	/// This is the fill added per Update frame. Going from 0 to 1 takes 300 frames, about 5 seconds
	/// at 60 fps.
	/// </summary>
	private float _rateAnimStep = 0.0033333334f;

	public void SetRate(float rate)
	{
		// Values are clamped to the 0..1 range of Image.fillAmount. For example, 1.3 shows a full
		// bar and -0.2 an empty one.
		if (0.0f > rate)
		{
			rate = 0.0f;
		}

		if (1.0f < rate)
		{
			rate = 1.0f;
		}

		_fillingImage.fillAmount = rate;
		_rateAnimEnable = false;
	}

	private void Update()
	{
		if (!_rateAnimEnable)
		{
			return;
		}

		_rate += _rateAnimStep;

		// Once a step passes the ceiling, the fill is pinned to it and the creep stops. For
		// example, a start of 0.5 with a max of 0.8 stops after about 90 frames.
		if (_rateAnimMax < _rate)
		{
			_rate = _rateAnimMax;
			_rateAnimEnable = false;
		}

		_fillingImage.fillAmount = _rate;
	}

	public void StartRateAnim(float rateStart, float rateMax)
	{
		_rateAnimEnable = true;
		_rateAnimMax = rateMax;
		_rate = rateStart;
		_fillingImage.fillAmount = _rate;
	}

	public void SetActive(bool isActive)
	{
		// Returning early when the state already matches avoids a second fade on the shared modal.
		if (gameObject.activeSelf == isActive)
		{
			return;
		}

		_canvasModal.SetActive(isActive);
        gameObject.SetActive(isActive);
		if (isActive)
		{
			CtrlModal.GetInstance().FadeIn(_startDuration, false);
		}
		else
		{
			CtrlModal.GetInstance().FadeOut(_endDuration, false);
		}
    }
}
