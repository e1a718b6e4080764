/*
 * A platform that rides up and down between its start position and start + offset at speed,
 * resting pause seconds at each end; it stands still while locked.
 */
using UnityEngine;

public class ElevatorPlatformController : MonoBehaviour
{
	public Vector3 offset = new Vector3(0, 2, 0);
	public float speed = 1f;
	public float pause = 1f;
	public bool locked = true;

	private Vector3 start;
	private bool up = true;
	private float waited;

	void Awake()
	{
		start = transform.position;
	}

	public void Lock(bool locked)
	{
		this.locked = locked;
	}

	void Update()
	{
		if (locked) return;
		if (waited > 0) {
			waited -= Time.deltaTime;
			return;
		}
		Vector3 to = up ? start + offset : start;
		transform.position = Vector3.MoveTowards(transform.position, to, speed * Time.deltaTime);
		if (transform.position == to) {
			up = !up;
			waited = pause;
		}
	}
}
