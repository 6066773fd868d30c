// Stand-in for MeltaRa's SmoothTrail: a trail renderer. Nothing is drawn; it keeps whether it emits,
// whether its points lose life, and its trail data (Lifetime: seconds a point lives).
using System;
using UnityEngine;

namespace MeltaRa.Effects.Trails
{
	public class SmoothTrail : MonoBehaviour
	{
		[Serializable]
		public class TrailDataC
		{
			public float Lifetime = 1f;
		}

		public TrailDataC TrailData = new TrailDataC();

		private bool _emit;
		private bool _lifeDecay = true;

		public bool Emit
		{
			get { return _emit; }
			set
			{
				if (_emit != value)
				{
					Debug.Log("[SmoothTrail] " + name + (value ? " starts drawing" : " stops drawing"));
				}
				_emit = value;
			}
		}

		public void LifeDecayEnabled(bool enabled)
		{
			_lifeDecay = enabled;
		}
	}
}
