/*
 * Glues the player to a moving thing (cart, lift, cloud, fish): while the player is in this trigger it is
 * parented here, so it rides along; unparent puts it back. onParented/onUnparented tell listeners.
 */
using UnityEngine;

public class PlatformGlue : MonoBehaviour {

	public delegate void OnGlueDelegate(GameObject obj);
	public OnGlueDelegate onParented;
	public OnGlueDelegate onUnparented;

	[HideInInspector]
	public GameObject playerObject;
	protected Transform previousParent;

	void OnTriggerEnter(Collider other) {
		if (other.tag != "Player" || playerObject != null) return;
		playerObject = other.gameObject;
		previousParent = playerObject.transform.parent;
		playerObject.transform.parent = transform;
		if (onParented != null) onParented(playerObject);
	}

	void OnTriggerExit(Collider other) {
		if (other.gameObject == playerObject) unparent(playerObject);
	}

	/// Releases the glued player; null releases whatever is glued.
	public void unparent(GameObject obj) {
		if (playerObject == null || (obj != null && obj != playerObject)) return;
		GameObject released = playerObject;
		playerObject = null;
		released.transform.parent = previousParent;
		previousParent = null;
		if (onUnparented != null) onUnparented(released);
	}
}
