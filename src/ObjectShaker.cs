/*
 * Shakes the transform it sits on (as EffectShake, without the effect): start() begins, each
 * Update undoes the last offset and applies a new random one of size magnitude, until timeout
 * seconds have passed (0 = forever). Several may sit on one object.
 */
using UnityEngine;

public class ObjectShaker : MonoBehaviour
{
	public enum shakeMode { dim2D = 0, dim3D = 1, zAxis = 2 }

	public shakeMode mode = shakeMode.dim2D;

	public float magnitude = 0.3f;
	public float timeout = 0;

	private bool shaking = false;
	private Vector3 originalShake = Vector3.zero;
	private float originalAngleShake;
	private float timeStarted;

	void Update()
	{
		if (!shaking) return;
		if (timeout > 0 && timeStarted + timeout <= Time.time) {
			stop();
			return;
		}
		reset();
		if (mode == shakeMode.dim2D) {
			Vector2 temp = Random.insideUnitCircle * magnitude;
			originalShake = new Vector3(temp.x, temp.y, 0);
			transform.position += originalShake;
		} else if (mode == shakeMode.dim3D) {
			originalShake = Random.insideUnitSphere * magnitude;
			transform.position += originalShake;
		} else {
			originalAngleShake = (Random.value - 0.5f) * 2 * magnitude;
			Quaternion lr = transform.localRotation;
			lr.z += originalAngleShake;
			transform.localRotation = lr;
		}
	}

	public bool isShaking()
	{
		return shaking;
	}

	public void setMagnitude(float mag)
	{
		magnitude = mag < 0 ? 0 : mag;
	}

	public void setTimeout(float tout)
	{
		timeout = tout < 0 ? 0 : tout;
	}

	void reset()
	{
		if (mode == shakeMode.zAxis) {
			Quaternion lr = transform.localRotation;
			lr.z -= originalAngleShake;
			transform.localRotation = lr;
			originalAngleShake = 0;
		} else {
			transform.position -= originalShake;
			originalShake = Vector3.zero;
		}
	}

	public void start()
	{
		stop();
		shaking = true;
		timeStarted = Time.time;
	}

	public void stop()
	{
		if (shaking) {
			reset();
			shaking = false;
		}
	}
}
