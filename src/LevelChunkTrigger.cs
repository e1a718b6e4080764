/*
 * Starts loading its chunk when the Player-tagged collider enters, and unloads the chunk when that
 * collider leaves. OnTriggerStay covers a player who is already inside when the trigger appears:
 * it loads once, then clears doInsideCheck.
 */
using UnityEngine;

public class LevelChunkTrigger : MonoBehaviour {
	public LevelChunk chunk;
	public bool doInsideCheck=true;
	
	void OnTriggerEnter(Collider other) {
		Debug.Log(other.tag + " entered chunk trigger");
        if (other.CompareTag("Player")) {
            chunk.StartCoroutine(chunk.LoadChunk());
        }
    }
	
	void OnTriggerStay(Collider other) {
		if(doInsideCheck){ //someone was insed when chunk spawned, initialy load
			if (other.CompareTag("Player")) {
            chunk.StartCoroutine(chunk.LoadChunk());
			doInsideCheck=false;
        }
		}
    }
	
	
	void OnTriggerExit(Collider other) {
        if (other.CompareTag("Player")) {
            chunk.UnloadChunk();
        }
    }
}
