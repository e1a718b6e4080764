/*
 * Attaches the rope to this node's circle: of the two points from MyMath.solveTangents, one is
 * picked by facing direction, set to the node's depth, and used as the line start.
 */
using UnityEngine;

public class StringNodeStart : StringNode {
	/// <summary>
	/// Falls back to the object's own renderer, then to a new one; both points sit at the node and
	/// the line stays hidden.
	/// </summary>
	protected virtual LineRenderer initLine(LineRenderer l, GameObject go) {
		if (l == null) l = go.GetComponent<LineRenderer>();
		if (l == null)	l = go.AddComponent<LineRenderer>();
		if(l!=null) {
			l.SetVertexCount(2);
			l.SetPosition(0,transform.position);
			l.SetPosition(1,transform.position);
			l.SetWidth(sirkaLana,sirkaLana);
			l.SetColors(barvyLana,barvyLana);
			l.material = materialLana;
			l.enabled = false;
		} 
		return l;
	}	

	public override void updateLine() {
		if (nextNode == null) {
			makeLineTail ();
		} else {
			Vector3[]tan = MyMath.solveTangents (transform.position, radius, nextNode.transform.position);
			// to choose which part of circumference touches line (bigger, or lower part)
			Vector3 start = choseContactPoint(tan,Vector3.zero,false);
			start.z = transform.position.z;
			setLineStart(start);
			// A rope broken at its start keeps the new start point but skips the minimum length
			// and visibility steps.
			if(broken && howToBreak == breakType.start ){
				return;
			}
			setMinLineLength(1f);
			ropeLine.setVisibility(true);
		}
	}
	  	
	public override void moveLineEnd(Vector3 lineDest) {
		Vector3[] tan = MyMath.solveTangents (transform.position, radius, lineDest);
		Vector3 start = choseContactPoint(tan,Vector3.zero,false);
		start.z = transform.position.z;
		setLineStart(start);
		setLineStart(start);
		setLineEnd(lineDest);
		ropeLine.setVisibility(true);
		callOnNodeLinePull ();
	}
	
	/// <summary>
	/// Both callers pass revert false, so right-facing nodes take index 1 and all others take index
	/// 0.
	/// </summary>
	protected override Vector3 choseContactPoint(Vector3[] body,Vector3 stredUhlu,bool revert=true){
		if (nodeDir == NodeDir.right)
						return body [revert ? 0 : 1]; 
		else
			return body [revert ? 1 : 0];
						
				}

		}
