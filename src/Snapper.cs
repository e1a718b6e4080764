/*
 * A totem piece that others stack on: when another Snapper's trigger touches this piece from
 * above, it is aligned on snapPoint (local), kept as snappedTop and onSnap is raised; it is
 * forgotten when it leaves. Reset clears it.
 */
using UnityEngine;

public class Snapper : MonoBehaviour
{
	public Vector3 snapPoint = new Vector3(0, 1, 0);
	public Snapper snappedTop;

	public event System.Action onSnap;

	public void Reset()
	{
		snappedTop = null;
	}

	void OnTriggerEnter(Collider other)
	{
		Snapper s = other.GetComponent<Snapper>();
		if (s == null || s == this || snappedTop != null || s.transform.position.y <= transform.position.y) return;
		snappedTop = s;
		s.transform.position = transform.TransformPoint(snapPoint);
		if (onSnap != null) {
			onSnap();
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (snappedTop != null && other.GetComponent<Snapper>() == snappedTop) {
			snappedTop = null;
		}
	}
}
