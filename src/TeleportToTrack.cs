/*
 * While enabled, a mine cart that comes into this trigger is moved onto track at progress.
 */
using UnityEngine;

public class TeleportToTrack : MonoBehaviour
{
	public BezierSegmentation track;
	public float progress;

	void OnTriggerStay(Collider other)
	{
		if (!enabled) return; // trigger messages reach disabled scripts too
		MineCartController cart = other.GetComponent<MineCartController>();
		if (cart == null && other.attachedRigidbody != null) {
			cart = other.attachedRigidbody.GetComponent<MineCartController>();
		}
		if (cart != null && cart.track != track) {
			cart.SwitchTrack(track);
			cart.progress = progress;
		}
	}
}
