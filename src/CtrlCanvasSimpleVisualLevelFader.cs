/*
 * Shows a fade by enabling one of two animation objects, normal or long, and then its own
 * GameObject. OnComplete turns off whichever animation is active and then the fader itself. The
 * instance is fetched from the game system once and cached.
 */
using UnityEngine;

/// <summary>
/// CtrlCanvasSimpleVisualLevelFader 
/// </summary>
public class CtrlCanvasSimpleVisualLevelFader : MonoBehaviour {

	public static CtrlCanvasSimpleVisualLevelFader GetInstance(){
		if (!_instance) {
            _instance = GameSystem.GetInstance().CtrlCanvasSimpleVisualLevelFader;
		}
		return _instance;
	}



    [SerializeField]
    private GameObject _animNormal;
    [SerializeField]
    private GameObject _animLong;

    public void StartFader(bool normal = true){
        if (normal)
        {
            _animNormal.SetActive(true);
        }
        else
        {
            _animLong.SetActive(true);
        }

        gameObject.SetActive(true);
    }


    public void OnComplete(){

        // Both children are checked, so a call after either kind of fade leaves both off.
        if (_animNormal.activeSelf)
        {
            _animNormal.SetActive(false);
        }

        if (_animLong.activeSelf)
        {
            _animLong.SetActive(false);
        }


        gameObject.SetActive(false);
    }



    private static CtrlCanvasSimpleVisualLevelFader _instance = null;


}
