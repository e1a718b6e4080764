/*
 * Throws the swordfish at the bird again and again: every interval seconds the fish is put at the
 * launcher and given launchVelocity; it counts as flying until it drops below the launcher. Once
 * killed, the fish is hidden and no longer thrown.
 */
using UnityEngine;

public class SwordfishLauncher : MonoBehaviour
{
	public enum State { waiting, flying, killed }

	public State state = State.waiting;
	public Rigidbody fish;
	public Vector3 launchVelocity = new Vector3(3, 6, 0);
	public float interval = 3f;

	private float waited;

	void Update()
	{
		if (fish == null) return;
		if (state == State.killed) {
			fish.gameObject.SetActive(false);
		} else if (state == State.flying) {
			if (fish.position.y < transform.position.y) {
				state = State.waiting;
				waited = 0;
			}
		} else {
			waited += Time.deltaTime;
			if (waited >= interval) {
				fish.position = transform.position;
				fish.velocity = launchVelocity;
				state = State.flying;
			}
		}
	}
}
