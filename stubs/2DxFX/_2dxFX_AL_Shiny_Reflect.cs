// Stand-in for 2DxFX's shiny-reflect sprite effect: nothing is drawn; it keeps its animation speed.
using UnityEngine;

public class _2dxFX_AL_Shiny_Reflect : MonoBehaviour
{
	public float AnimationSpeedReduction;
}
