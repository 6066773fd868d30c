// Stand-in for Unity's Cinematic Effects Bloom: a camera image effect; nothing is drawn, only its
// enabled state (from Behaviour) matters to the game.
using UnityEngine;

namespace UnityStandardAssets.CinematicEffects
{
	public class Bloom : MonoBehaviour
	{
	}
}
