/*
 * Holds a snapshot of a rigidbody's linear and angular velocity, copied at construction and never
 * updated afterwards.
 */
using UnityEngine;

/// <summary>
/// 座標刃と回転力のデータ
/// </summary>
public class RigidbodyVelocity
{
	public Vector3 velocity;
	public Vector3 angularVeloccity;

	public RigidbodyVelocity(Rigidbody rigidbody)
	{
		velocity = rigidbody.velocity;
		angularVeloccity = rigidbody.angularVelocity;
	}
}
