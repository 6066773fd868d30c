/*
 * Shakes this object's position. Shake stores the current position and sets an intensity. Each
 * Update then offsets the object by a random point within a sphere of that radius and puts it back
 * at the stored position once the intensity reaches zero.
 */
using UnityEngine;

public class CtrlShakeCamera : MonoBehaviour {

	public float shake_decay = 0.002f;
	public float coef_shake_intensity = 0.3F;

	private Vector3 originPosition;
	private float shake_intensity;

	void Update () {
		if (shake_intensity > 0) {
			transform.position = originPosition + Random.insideUnitSphere * shake_intensity;
			// Decay is per frame, not per second: 0.3 at 0.002 per frame lasts 150 frames.
			shake_intensity -= shake_decay;

			if (shake_intensity <= 0) {
				shake_intensity = 0;
				transform.position = originPosition;
			}
		}
	}

	public void Shake(float rate = 1f) {
		originPosition = transform.position;
		shake_intensity = coef_shake_intensity * rate;
	}
}
