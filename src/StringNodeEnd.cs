/*
 * The free end (anchor) of the rope, dragged by finger unless it is on the Ignore Raycast layer.
 * While it is dragged, the rope's last segment follows it; a peg the last segment sweeps over is
 * wound into the rope (it goes between the end and the node before it), and turning the rope back
 * around a wound peg unwinds it again. resetNode brings the end back to where it started.
 */
using UnityEngine;
using System.Collections.Generic;

public class StringNodeEnd : StringNode {
	protected Vector3 startPos;
	protected int fingerDown = -1;
	protected List<StringNode> pegs = new List<StringNode>();
	protected List<StringNode> navinute = new List<StringNode>();
	protected List<float> smery = new List<float>();

	protected override void Awake() {
		base.Awake();
		startPos = transform.position;
		foreach (StringNode node in FindObjectsOfType(typeof(StringNode))) {
			if (node != this && node.radius > 0)
				pegs.Add(node);
		}
		FingerGestures.OnFingerDown += onFingerDown;
		FingerGestures.OnFingerMove += onFingerMove;
		FingerGestures.OnFingerUp += onFingerUp;
	}

	void OnDestroy() {
		FingerGestures.OnFingerDown -= onFingerDown;
		FingerGestures.OnFingerMove -= onFingerMove;
		FingerGestures.OnFingerUp -= onFingerUp;
	}

	protected void onFingerDown(int finger, Vector2 coords) {
		// on the Ignore Raycast layer the end cannot be grabbed
		if (gameObject.layer == LayerMask.NameToLayer("Ignore Raycast"))
			return;
		RaycastHit hit;
		if (CameraManager.raycast(coords, out hit) && hit.collider.gameObject == gameObject)
			fingerDown = finger;
	}

	protected void onFingerMove(int finger, Vector2 coords) {
		if (finger != fingerDown)
			return;
		Camera cam = CameraManager.GetCamera(CameraManager.CameraType.main);
		Vector3 pos = cam.ScreenToWorldPoint(new Vector3(coords.x, coords.y, transform.position.z - cam.transform.position.z));
		pos.z = transform.position.z;
		navinLano(transform.position, pos);
		transform.position = pos;
		StringNode prev = getPrevNode();
		if (prev != null)
			prev.moveLineEnd(pos);
	}

	protected void onFingerUp(int finger, Vector2 coords, float time) {
		if (finger == fingerDown)
			fingerDown = -1;
	}

	/// <summary>
	/// Winds a peg the rope swept over (moving its end from one point to another) into the rope,
	/// or unwinds the last wound peg when the rope turns back around it.
	/// </summary>
	protected void navinLano(Vector3 from, Vector3 to) {
		StringNode prev = getPrevNode();
		if (prev == null)
			return;
		StringNode prevprev = prev.getPrevNode();
		int last = navinute.Count - 1;
		if (prevprev != null && last >= 0 && navinute[last] == prev
			&& otoceni(prevprev.transform.position, prev.transform.position, to) * smery[last] < 0) {
			prevprev.nextNode = this;
			prev.nextNode = null;
			prevNode = prevprev;
			navinute.RemoveAt(last);
			smery.RemoveAt(last);
			return;
		}
		Vector3 a = prev.transform.position;
		foreach (StringNode peg in pegs) {
			if (peg.nextNode != null || peg.getPrevNode() != null)
				continue;
			Vector3 p = peg.transform.position;
			float strana = otoceni(a, from, p);
			bool uvnitr = strana * otoceni(from, to, p) > 0 && strana * otoceni(to, a, p) > 0;
			if (uvnitr || vzdalenost(p, a, to) <= peg.radius) {
				prev.nextNode = peg;
				peg.prevNode = prev;
				peg.nextNode = this;
				prevNode = peg;
				navinute.Add(peg);
				smery.Add(strana);
				return;
			}
		}
	}

	/// <summary>
	/// Twice the signed area of the triangle a, b, c in the xy plane (positive when c is left of a-b).
	/// </summary>
	protected static float otoceni(Vector3 a, Vector3 b, Vector3 c) {
		return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
	}

	/// <summary>
	/// Distance in the xy plane from p to the segment a-b.
	/// </summary>
	protected static float vzdalenost(Vector3 p, Vector3 a, Vector3 b) {
		Vector2 ab = (Vector2)(b - a);
		Vector2 ap = (Vector2)(p - a);
		float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(ap, ab) / ab.sqrMagnitude) : 0;
		return (ap - ab * t).magnitude;
	}

	public override void resetNode() {
		fingerDown = -1;
		transform.position = startPos;
		navinute.Clear();
		smery.Clear();
		base.resetNode();
	}
}
