/*
 * A timed switch started while a body tagged collisionTag (any, if empty) rests on its collider,
 * so it also fires when it is enabled under a body already there.
 */
using UnityEngine;

public class SwitchCollisionStay : SwitchTimed
{
	public string collisionTag = "Player";

	void OnCollisionStay(Collision collision)
	{
		if (!enabled) return; // collision messages reach disabled scripts too
		if (collisionTag == "" || collision.gameObject.tag == collisionTag) {
			start();
		}
	}
}
