/*
 * Switches scene animations and effects between the simple visual level and the richer ones.
 * ChangeVisualToSimpleLevel stops TextFx animations under CtrlPause.Root(), rewinds the listed
 * DOTween animations and turns off their autoplay, and destroys every DOTweenAnimation under the
 * listed roots. It also hides shiny-reflect effects, sets the frame rate to 30 and hides the moon.
 * ChangeVisualFromSimpleLevel plays the listed animations forward, shows the shiny effects and the
 * moon, and calls ResetFps.
 */
using UnityEngine;

using DG.Tweening;

public class CtrlSimpleVisualLevel : MonoBehaviour
{
    private static CtrlSimpleVisualLevel _instance = null;

	[SerializeField]
	[Header("無効化するDoTweenAnimation")]
    private DOTweenAnimation[] _disableDoTweenAnimations;

	[SerializeField]
	[Header("無効化するDoTweenAnimationのRoot Object")]
    private GameObject[] _disableDoTweenAnimationRoots;
    
	//--------------------------------------------------------------------------

	/// <summary>
	/// インスタンス取得.
	/// </summary>
	public static CtrlSimpleVisualLevel GetInstance()
	{
        if (!_instance)
		{
			_instance = GameObject.Find("GameSystem").GetComponent<CtrlSimpleVisualLevel>();
		}

        return _instance;
	}

	public void DisableDoTweenAnimation(bool disable)
	{
        foreach(var animation in _disableDoTweenAnimations)
        {
            if (disable)
            {
                // Playing backwards returns each tween toward its start state, and playing forward
                // sends it toward its end state.
                animation.DOPlayBackwards();
            }
            else
            {
                animation.DOPlayForward();
            }

            // Autoplayを殺す.
            animation.autoPlay = !disable;
        }

        // 無効時はAnimationのコンポーネント自体を削除.
        if (disable)
        {
            // Destroyed components cannot be brought back by passing false. Only the explicit
            // _disableDoTweenAnimations list is played forward again.
            foreach (var rootObj in _disableDoTweenAnimationRoots)
            {
                // The true argument includes inactive children, so tweens on currently hidden
                // objects are removed too.
                var animations = rootObj.GetComponentsInChildren<DOTweenAnimation>(true);
                foreach(var animation in animations)
                {
                    Destroy(animation);
                }
            }
        }
	}

    public void DisableTextFxTextAnimations(GameObject root)
    {
		var animations = root.GetComponentsInChildren<TextFx.TextFxTextMeshProUGUI>(true);
        foreach (var textFx in animations)
        {
            // Only TextFx components that have an AnimationManager are forced off. Others are
            // skipped.
            if (null != textFx.AnimationManager)
            {
                textFx.ForceAnimationDisable(true);
            }
        }
	}

    public void DisableShinyReflect(GameObject root, bool disable)
    {
		var animations = root.GetComponentsInChildren<_2dxFX_AL_Shiny_Reflect>(true);
        foreach(var shinyReflect in animations)
        {
            shinyReflect.enabled = !disable;
            // Both the component and its GameObject are toggled, so anything under that object is
            // hidden or shown with it.
            shinyReflect.gameObject.SetActive(!disable);
        }
	}
	//--------------------------------------------------------------------------

	public void ChangeVisualToSimpleLevel()
	{
        DisableTextFxTextAnimations(CtrlPause.Root());
        DisableDoTweenAnimation(true);
        DisableShinyReflect(CtrlPause.Root(), true);
        // This sets a fixed 30 rather than CtrlScreen's serialized target frame rate.
        CtrlScreen.GetInstance().ChangeTargetFps(30);
        ObjMoon.GetInstance().SetDisplay(false);
	}

    public void ChangeVisualFromSimpleLevel()
    {
		DisableDoTweenAnimation(false);
        DisableShinyReflect(CtrlPause.Root(), false);
        CtrlScreen.GetInstance().ResetFps();
        ObjMoon.GetInstance().SetDisplay(true);
	}
	//--------------------------------------------------------------------------
}
