// Stand-in for Exploder's Fragment: a piece of a broken object. Nothing is simulated; an explosion is
// kept as the fragment's force and written to the log.
using UnityEngine;

namespace Exploder
{
	public class Fragment : MonoBehaviour
	{
		private Vector3 _force;

		public void ApplyExplosion(Vector3 force)
		{
			_force = force;
			Debug.Log("[Exploder] fragment " + name + " flies apart (force " + force + ")");
		}
	}
}
