// Stand-in for Particle Playground: particle systems and the global manipulators. Nothing is drawn;
// emitters keep their particle count and log when they start or stop emitting; manipulators keep their
// transform and enabled flag (the scene's PlaygroundC holds them; here they are made on first use).
using System.Collections.Generic;
using UnityEngine;

namespace ParticlePlayground
{
	public class PlaygroundC : MonoBehaviour
	{
		private static readonly List<ManipulatorObjectC> _manipulators = new List<ManipulatorObjectC>();

		static PlaygroundC()
		{
			StubHost.WorldReset += () => _manipulators.Clear();
		}

		public static ManipulatorObjectC GetManipulator(int i)
		{
			while (_manipulators.Count <= i)
			{
				_manipulators.Add(new ManipulatorObjectC());
			}
			return _manipulators[i];
		}
	}

	public class PlaygroundParticlesC : MonoBehaviour
	{
		public int particleCount;

		private bool _emitting;

		public void Emit(bool setEmission)
		{
			if (setEmission == _emitting && !setEmission)
			{
				return;
			}
			_emitting = setEmission;
			Debug.Log("[ParticlePlayground] " + name + (setEmission ? " emits " + particleCount + " particles" : " stops emitting"));
		}
	}

	public class ManipulatorObjectC
	{
		public bool enabled;
		public PlaygroundTransformC transform = new PlaygroundTransformC();

		public void SetTransform(Transform transform)
		{
			this.transform.transform = transform;
		}
	}

	public class PlaygroundTransformC
	{
		public Transform transform;
	}
}
