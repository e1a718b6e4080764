/*
 * A timed switch started when a collider tagged triggerTag (any, if empty) enters its trigger.
 */
using UnityEngine;

public class SwitchTrigger : SwitchTimed
{
	public string triggerTag = "Player";

	void OnTriggerEnter(Collider other)
	{
		if (!enabled) return; // trigger messages reach disabled scripts too
		if (triggerTag == "" || other.tag == triggerTag) {
			start();
		}
	}
}
