/*
 * A node (peg) of the rope puzzle. The rope runs from node to node through nextNode and wraps
 * around each peg's circle (radius). Every node draws its own segment (ropeLine) from the tangent
 * point on its circle toward nextNode, and ends the segment of the node before it at its own circle.
 * A node without nextNode is not on the rope (a start node draws a hanging tail instead).
 * breakConnection hides the segment (breakType.start) or lets go of nextNode (breakType.end);
 * unbreakConnection restores it, and resetNode also restores the link the scene started with.
 */
using UnityEngine;

public class StringNode : MonoBehaviour {
	public enum breakType { start, end }
	public enum NodeDir { left, right }

	public delegate void OnNodeLinePullDelegate(StringNode node);

	/// <summary>
	/// One rope segment: a two-point LineRenderer on a child object.
	/// </summary>
	public class RopeLine {
		public LineRenderer line;
		public Vector3 start;
		public Vector3 end;

		public RopeLine(LineRenderer l) {
			line = l;
		}

		public void setVisibility(bool visible) {
			line.enabled = visible;
		}

		public void setPoints(Vector3 s, Vector3 e) {
			start = s;
			end = e;
			line.SetPosition(0, s);
			line.SetPosition(1, e);
		}
	}

	public StringNode nextNode;
	public float radius = 0.2f;
	public float sirkaLana = 0.05f;
	public Color barvyLana = Color.white;
	public Material materialLana;
	public NodeDir nodeDir = NodeDir.right;
	public breakType howToBreak = breakType.start;

	[HideInInspector]
	public RopeLine ropeLine;
	[HideInInspector]
	public StringNode prevNode;

	public event OnNodeLinePullDelegate onNodeLinePull;

	protected bool broken = false;
	protected StringNode startNext;
	protected StringNode brokenNext;

	protected virtual void Awake() {
		startNext = nextNode;
		GameObject go = new GameObject("lano");
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		LineRenderer l = go.AddComponent<LineRenderer>();
		l.SetVertexCount(2);
		l.SetWidth(sirkaLana, sirkaLana);
		l.SetColors(barvyLana, barvyLana);
		l.material = materialLana;
		l.enabled = false;
		ropeLine = new RopeLine(l);
		ropeLine.setPoints(transform.position, transform.position);
	}

	protected virtual void LateUpdate() {
		if (nextNode != null)
			nextNode.prevNode = this;
		updateLine();
		StringNode prev = getPrevNode();
		if (prev != null)
			prev.setLineEnd(entryPoint(prev.transform.position));
	}

	/// <summary>
	/// The node whose rope runs into this one, or null.
	/// </summary>
	public StringNode getPrevNode() {
		if (prevNode != null && prevNode.nextNode == this)
			return prevNode;
		return null;
	}

	public virtual void updateLine() {
		if (nextNode == null) {
			ropeLine.setVisibility(false);
			return;
		}
		setLineStart(exitPoint(nextNode.transform.position));
		if (broken && howToBreak == breakType.start)
			return;
		ropeLine.setVisibility(true);
	}

	public virtual void moveLineEnd(Vector3 lineDest) {
		setLineStart(exitPoint(lineDest));
		setLineEnd(lineDest);
		ropeLine.setVisibility(true);
		callOnNodeLinePull();
	}

	/// <summary>
	/// Where the rope leaves this peg toward a point: the tangent point on the outer side of the
	/// bend between the node before and that point.
	/// </summary>
	protected Vector3 exitPoint(Vector3 toward) {
		if (radius <= 0)
			return transform.position;
		StringNode prev = getPrevNode();
		Vector3 stredUhlu = prev != null ? (prev.transform.position + toward) * 0.5f : transform.position;
		Vector3 p = choseContactPoint(MyMath.solveTangents(transform.position, radius, toward), stredUhlu);
		p.z = transform.position.z;
		return p;
	}

	/// <summary>
	/// Where the rope coming from a point reaches this peg.
	/// </summary>
	public Vector3 entryPoint(Vector3 from) {
		if (radius <= 0)
			return transform.position;
		Vector3 stredUhlu = nextNode != null ? (from + nextNode.transform.position) * 0.5f : transform.position;
		Vector3 p = choseContactPoint(MyMath.solveTangents(transform.position, radius, from), stredUhlu);
		p.z = transform.position.z;
		return p;
	}

	/// <summary>
	/// Picks the tangent point farther from the centre of the angle (nearer when revert is false).
	/// </summary>
	protected virtual Vector3 choseContactPoint(Vector3[] body, Vector3 stredUhlu, bool revert = true) {
		bool prvniDal = (body[0] - stredUhlu).sqrMagnitude >= (body[1] - stredUhlu).sqrMagnitude;
		return body[prvniDal == revert ? 0 : 1];
	}

	protected void makeLineTail() {
		Vector3 start = transform.position + Vector3.down * radius;
		setLineStart(start);
		setLineEnd(start + Vector3.down);
	}

	protected void setLineStart(Vector3 start) {
		ropeLine.setPoints(start, ropeLine.end);
	}

	protected void setLineEnd(Vector3 end) {
		ropeLine.setPoints(ropeLine.start, end);
	}

	protected void setMinLineLength(float minLength) {
		Vector3 d = ropeLine.end - ropeLine.start;
		if (d.magnitude < minLength)
			setLineEnd(ropeLine.start + (d.sqrMagnitude > 0 ? d.normalized : Vector3.down) * minLength);
	}

	protected void callOnNodeLinePull() {
		if (onNodeLinePull != null)
			onNodeLinePull(this);
	}

	public void breakConnection() {
		broken = true;
		if (howToBreak == breakType.start) {
			ropeLine.setVisibility(false);
		}
		else if (nextNode != null) {
			brokenNext = nextNode;
			nextNode = null;
		}
	}

	public void breakEnd() {
		howToBreak = breakType.end;
		breakConnection();
	}

	public void unbreakConnection() {
		broken = false;
		if (brokenNext != null) {
			nextNode = brokenNext;
			brokenNext = null;
		}
		ropeLine.setVisibility(nextNode != null);
		updateLine();
	}

	/// <summary>
	/// Back to the link the scene started with, unbroken.
	/// </summary>
	public virtual void resetNode() {
		brokenNext = null;
		nextNode = startNext;
		unbreakConnection();
	}
}
