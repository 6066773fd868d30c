/*
 * Shows one background image from a serialized list after a delay and hides it again. SetBg stores
 * the index and starts a coroutine that activates that image after _openDelay seconds. CloseBg
 * stops any pending coroutine, deactivates the current image and clears the index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CtrlScaleBgImage : MonoBehaviour
{
	private static CtrlScaleBgImage _instance = null;

	[SerializeField]
	private UnityEngine.UI.Image[] _images;
	[SerializeField]
	private float _openDelay = 1f;

	/// <summary>
	/// -1 means no background is selected, and CloseBg returns early on it.
	/// </summary>
	private int _bgIndex = -1;
	//--------------------------------------------------------------------------

	/// <summary>
	/// インスタンス取得.
	/// </summary>
	public static CtrlScaleBgImage GetInstance()
	{
		if (!_instance)
		{
			_instance = GameSystem.GetInstance().CtrlScaleBgImage;
		}

		return _instance;
	}

	public float OpenDelay { get { return _openDelay; } }

	public int BgIndex { set { _bgIndex = value; } }

	public void SetBg(int index)
	{
		_bgIndex = index;
		StartCoroutine(_open(_openDelay));
	}

	public void CloseBg()
	{
		// Stopping the coroutine first means a pending open cannot re-activate the image after it
		// has been closed.
		StopAllCoroutines();

		if (0 > _bgIndex) { return; }

		// An index at or past the end of _images is skipped here and in _open, so nothing is shown
		// or hidden for it.
		if (_images.Length > _bgIndex)
		{
			_images[_bgIndex].gameObject.SetActive(false);
		}

		_bgIndex = -1;
	}

	private IEnumerator _open(float duration)
	{
		yield return new WaitForSeconds(duration);

		if (_images.Length > _bgIndex)
		{
			_images[_bgIndex].gameObject.SetActive(true);
		}
	}
	//--------------------------------------------------------------------------
}
