// Stand-in for Camera Filter Pack: camera image effects. Nothing is drawn; each filter keeps its
// settings, and turning a filter on or off is written to the log.
using UnityEngine;

/// <summary>
/// Camera Filter Pack's filters apply a shader to the camera's output each frame. This class has no
/// rendering hook, so changing Radius has no effect on screen.
/// </summary>
public class CameraFilterPack_Blur_Movie : MonoBehaviour
{
	public float Radius;

	private void OnEnable() { Debug.Log("[CameraFilterPack] Blur_Movie on"); }
	private void OnDisable() { Debug.Log("[CameraFilterPack] Blur_Movie off"); }
}

public class CameraFilterPack_Blur_Radial_Fast : MonoBehaviour
{
	public float Intensity;

	private void OnEnable() { Debug.Log("[CameraFilterPack] Blur_Radial_Fast on"); }
	private void OnDisable() { Debug.Log("[CameraFilterPack] Blur_Radial_Fast off"); }
}

public class CameraFilterPack_Color_GrayScale : MonoBehaviour
{
	private void OnEnable() { Debug.Log("[CameraFilterPack] Color_GrayScale on"); }
	private void OnDisable() { Debug.Log("[CameraFilterPack] Color_GrayScale off"); }
}

public class CameraFilterPack_Color_Switching : MonoBehaviour
{
	public int Color;

	private void OnEnable() { Debug.Log("[CameraFilterPack] Color_Switching on"); }
	private void OnDisable() { Debug.Log("[CameraFilterPack] Color_Switching off"); }
}

public class CameraFilterPack_Color_YUV : MonoBehaviour
{
	public float _Y;
	public float _U;
	public float _V;

	private void OnEnable() { Debug.Log("[CameraFilterPack] Color_YUV on"); }
	private void OnDisable() { Debug.Log("[CameraFilterPack] Color_YUV off"); }
}

public class CameraFilterPack_Colors_Adjust_ColorRGB : MonoBehaviour
{
	public float Red;
	public float Green;
	public float Blue;
	public float Brightness;

	private void OnEnable() { Debug.Log("[CameraFilterPack] Colors_Adjust_ColorRGB on"); }
	private void OnDisable() { Debug.Log("[CameraFilterPack] Colors_Adjust_ColorRGB off"); }
}

public class CameraFilterPack_Colors_Adjust_FullColors : MonoBehaviour
{
	public float Red_R;
	public float Red_G;
	public float Red_B;
	public float Red_Constant;
	public float Green_R;
	public float Green_G;
	public float Green_B;
	public float Green_Constant;
	public float Blue_R;
	public float Blue_G;
	public float Blue_B;
	public float Blue_Constant;

	private void OnEnable() { Debug.Log("[CameraFilterPack] Colors_Adjust_FullColors on"); }
	private void OnDisable() { Debug.Log("[CameraFilterPack] Colors_Adjust_FullColors off"); }
}

public class CameraFilterPack_Colors_RgbClamp : MonoBehaviour
{
	public float Red_Start;
	public float Red_End;
	public float Green_Start;
	public float Green_End;
	public float Blue_Start;
	public float Blue_End;
	public float RGB_Start;
	public float RGB_End;

	private void OnEnable() { Debug.Log("[CameraFilterPack] Colors_RgbClamp on"); }
	private void OnDisable() { Debug.Log("[CameraFilterPack] Colors_RgbClamp off"); }
}
