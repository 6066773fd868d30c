// Stand-in for FxPro (bloom image effect) and its FxProNS helpers. Nothing is drawn; the bloom settings
// are kept, and (re)initialising the effect writes them to the log.
using System;
using UnityEngine;

public class FxPro : MonoBehaviour
{
	public FxProNS.BloomHelperParams BloomParams = new FxProNS.BloomHelperParams();

	public void Init(bool searchForNonDepthmapAlphaObjects)
	{
		Debug.Log("[FxPro] bloom " + BloomParams);
	}
}

namespace FxProNS
{
	public enum EffectsQuality
	{
	}

	[Serializable]
	public class BloomHelperParams
	{
		public EffectsQuality Quality;
		public float BloomThreshold;
		public float BloomIntensity;
		public float BloomSoftness;

		public override string ToString()
		{
			return "quality " + Quality + " threshold " + BloomThreshold + " intensity " + BloomIntensity + " softness " + BloomSoftness;
		}
	}

	public class Singleton<T> where T : class, new()
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new T();
				}
				return _instance;
			}
		}
	}

	public class BloomHelper : Singleton<BloomHelper>
	{
		private BloomHelperParams _params;

		public void SetParams(BloomHelperParams bloomParams)
		{
			_params = bloomParams;
		}

		public void Init()
		{
			Debug.Log("[FxPro] bloom helper " + _params);
		}
	}
}
