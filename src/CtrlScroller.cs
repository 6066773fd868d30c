/*
 * Reloads an EnhancedScroller by running its ReloadDataCoroutine on this component, so the
 * coroutine is tied to this object's lifetime. isInit is passed through unchanged. GetInstance
 * returns the GameSystem reference each time without storing it in _instance.
 */
using UnityEngine;

using EnhancedUI.EnhancedScroller;

public class CtrlScroller : MonoBehaviour
{
	private static CtrlScroller _instance = null;

	//--------------------------------------------------------------------------

	/// <summary>
	/// インスタンス取得.
	/// </summary>
	public static CtrlScroller GetInstance()
	{
		if (!_instance)
		{
            return GameSystem.GetInstance().CtrlScroller;
		}

		return _instance;
	}
	//--------------------------------------------------------------------------

	/// <summary>
	/// クイズデータ読み込みが終ったので、要素数だけリセットしてデータ自体は取得している.
	/// </summary>
	public void ReloadScrollData(EnhancedScroller scroller, bool isInit = false)
	{
        StartCoroutine(scroller.ReloadDataCoroutine(isInit));
	}
	//--------------------------------------------------------------------------
}
