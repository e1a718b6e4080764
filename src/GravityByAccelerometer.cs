/*
 * While naklonAktivni (tilt active), the device's tilt sets the direction of gravity in the screen
 * plane.
 */
using UnityEngine;

public class GravityByAccelerometer : MonoBehaviour
{
	public bool naklonAktivni = true;
	public float strength = 9.81f;

	void Update()
	{
		if (!naklonAktivni) return;
		Vector3 a = Input.acceleration;
		a.z = 0;
		if (a.sqrMagnitude > 0) {
			Physics.gravity = a.normalized * strength;
		}
	}
}
