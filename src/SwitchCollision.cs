/*
 * A timed switch started when a body tagged collisionTag (any, if empty) hits its collider.
 */
using UnityEngine;

public class SwitchCollision : SwitchTimed
{
	public string collisionTag = "Player";

	void OnCollisionEnter(Collision collision)
	{
		if (!enabled) return; // collision messages reach disabled scripts too
		if (collisionTag == "" || collision.gameObject.tag == collisionTag) {
			start();
		}
	}
}
