/*
 * Swings its transform about z like a pendulum let go from startAngle (degrees), without losing
 * energy. Reaching minAngle or maxAngle it bounces back and raises hitMinAngle/hitMaxAngle with
 * the speed of target at the hit. Reset lets it go again from startAngle.
 */
using UnityEngine;

public class PendulumAnimator : MonoBehaviour
{
	public Transform target;
	public float startAngle = -90f;
	public float minAngle = -90f;
	public float maxAngle = 45f;
	public float period = 3f;

	public event System.Action<float> hitMinAngle;
	public event System.Action<float> hitMaxAngle;

	private float angle;
	private float angularSpeed;

	void Awake()
	{
		Reset();
	}

	public void Reset()
	{
		angle = startAngle;
		angularSpeed = 0;
		apply();
	}

	void Update()
	{
		float w = 2 * Mathf.PI / period;
		angularSpeed -= w * w * angle * Time.deltaTime;
		angle += angularSpeed * Time.deltaTime;
		if (angle >= maxAngle && angularSpeed > 0) {
			angle = maxAngle;
			angularSpeed = -angularSpeed;
			if (hitMaxAngle != null) hitMaxAngle(hitSpeed());
		} else if (angle <= minAngle && angularSpeed < 0) {
			angle = minAngle;
			angularSpeed = -angularSpeed;
			if (hitMinAngle != null) hitMinAngle(hitSpeed());
		}
		apply();
	}

	float hitSpeed()
	{
		float length = target != null ? Vector3.Distance(target.position, transform.position) : 1f;
		return Mathf.Abs(angularSpeed) * Mathf.Deg2Rad * length;
	}

	void apply()
	{
		transform.localRotation = Quaternion.Euler(0, 0, angle);
	}
}
