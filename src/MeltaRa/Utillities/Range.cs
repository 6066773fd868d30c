/*
 * A serializable float interval whose check includes both ends: Min 1 and Max 3 accept both 1 and
 * 3.
 */
using UnityEngine;
using System;

namespace MeltaRa.Utillities{
	[Serializable]
	public class Range  {
		public float Min;
		public float Max;

		public bool WithinRange(float value){
			return (Min<=value)&&(Max>=value);
		}
	}

}
