/*
 * The free end (anchor) of the rope, dragged by finger when a ray can hit it. While it is dragged,
 * the rope's last segment follows it; a peg the last segment touches is wound into the rope (it goes
 * between the end and the node before it), and pulling the rope off a wound peg unwinds it again.
 * resetNode brings the end back to where it started.
 */
using UnityEngine;
using System.Collections.Generic;

public class StringNodeEnd : StringNode {
	protected Vector3 startPos;
	protected int fingerDown = -1;
	protected List<StringNode> pegs = new List<StringNode>();
	protected List<StringNode> navinute = new List<StringNode>();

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
		transform.position = pos;
		navinLano(pos);
		StringNode prev = getPrevNode();
		if (prev != null)
			prev.moveLineEnd(pos);
	}

	protected void onFingerUp(int finger, Vector2 coords, float time) {
		if (finger == fingerDown)
			fingerDown = -1;
	}

	protected void navinLano(Vector3 pos) {
		StringNode prev = getPrevNode();
		if (prev == null)
			return;
		StringNode prevprev = prev.getPrevNode();
		if (prevprev != null && navinute.Count > 0 && navinute[navinute.Count - 1] == prev
			&& vzdalenost(prev.transform.position, prevprev.transform.position, pos) > prev.radius) {
			prevprev.nextNode = this;
			prev.nextNode = null;
			prevNode = prevprev;
			navinute.Remove(prev);
			return;
		}
		foreach (StringNode peg in pegs) {
			if (peg.nextNode != null || peg.getPrevNode() != null)
				continue;
			if (vzdalenost(peg.transform.position, prev.transform.position, pos) <= peg.radius) {
				prev.nextNode = peg;
				peg.prevNode = prev;
				peg.nextNode = this;
				prevNode = peg;
				navinute.Add(peg);
				return;
			}
		}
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
		base.resetNode();
	}
}
