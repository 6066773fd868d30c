/*
 * Disables the canvas in Awake and enables it again in Start, with _getCanvas falling back to this
 * object's Canvas when none is assigned and caching it.
 */
using UnityEngine;

public class ObjCanvasAutoEnable : MonoBehaviour
{
    [SerializeField]
    private Canvas _canvas;

    // Use this for initialization
    void Awake(){
        _getCanvas().enabled = false;
        }

    // Use this for initialization
    void Start()
    {
        _getCanvas().enabled = true;
    }

    // Canvasをキャッシュするためのメソッド
    private Canvas _getCanvas()
    {
        if (null == _canvas)
        {
            _canvas = GetComponent<Canvas>();
        }

        return _canvas;
    }
}
