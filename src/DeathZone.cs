/*
 * Kills the hero on trigger entry; a bubble entering forces the death through
 * CheckPointManager.mimpi.
 */
using UnityEngine;

public class DeathZone : MonoBehaviour {

	void OnTriggerEnter(Collider other) {
	
		if(other.tag == "Player") {
			Mimpi mimpiScript = other.gameObject.GetComponent<Mimpi>();
			mimpiScript.die(false);
		}
		
		if(other.tag == "Bubble") {
			CheckPointManager.mimpi.die(true);
		}
	}
	
}
