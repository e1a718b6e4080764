/*
 * Bends the control points of a LineBillboardRenderer into a moving dip. resetPositions spaces the
 * points evenly on the straight line from the first point to the last and records that direction.
 * setPoloha shifts each point sideways by the tvar curve sampled at its position minus poloha,
 * then redraws. Awake turns automatic updates off, so redraws happen only through ManualUpdate.
 */
using System;
using UnityEngine;


public class LinearDeformerControl : MonoBehaviour
{
	public AnimationCurve tvar = new AnimationCurve(new Keyframe(-0.2f, 0), new Keyframe(0, -0.2f), new Keyframe(0.2f, 0));
	public LineBillboardRenderer line;
	public bool reverse;
	public float poloha;
	public Vector2 omezeniPolohy = Vector2.zero;
	
	protected Vector3 smer;
	protected Vector3 startPos;
	
	void Awake() {
		line.autoUpdate = false;
		resetPositions();
	}
	
	public void setPoloha(float newPoloha) {
		poloha = newPoloha;  
		aplyCurve();
		line.ManualUpdate();
	}
	
	private Vector3 getSmer() {
		LineSegment first = line.controlPoints[0];
		LineSegment last = line.controlPoints[line.controlPoints.Length - 1];
		return last.position - first.position;
	}
	
	private void aplyCurve() {
		Vector3 tangenta = getTangent();
		// Trace with omezeniPolohy (0.1, 0.1): dosah is 0.8, so the midpoint gets c1 0.5; with
		// poloha 0.5, cd is 0 and the default curve moves that point by -0.2 along the tangent.
		// Setting reverse runs the dip from the far end instead.
		float offset = reverse ? poloha - 1 : -poloha;
		float dosah = 1f - (omezeniPolohy.x + omezeniPolohy.y);
		float minimum = omezeniPolohy.x;
		for (int i=0; i<line.controlPoints.Length; i++) {
			LineSegment cp = line.controlPoints[i];
			Vector3 pos = startPos + smer * ((float)i / (line.controlPoints.Length-1));
			float tg1 = (float) i / (line.controlPoints.Length -1);
			float c1 = (tg1 -minimum) /dosah;
			float cd = c1 + offset;
			float offsetX = tvar.Evaluate(cd);
			cp.position = pos + tangenta * offsetX;
		}
	}
	
	public Vector3 getDefaultPosition() {
		return Vector3.zero;		
	}
	
	public void resetPositions() {
		startPos = line.controlPoints[0].position;
		smer = getSmer();
		for (int i=1; i<line.controlPoints.Length-1; i++) {
			LineSegment cp = line.controlPoints[i];
			cp.position = startPos + smer * ((float)i / (line.controlPoints.Length-1));
		}
		line.ManualUpdate();
	}
	
	protected Vector3 getTangent() {
		// Rotates smer 90 degrees in the XY plane and keeps its z.
		Vector3 newVector = new Vector3(-smer.y, smer.x, smer.z);
		newVector.Normalize();
		return newVector;
	}
	
	void OnDrawGizmosSelected() {
		if(line != null) {
			Gizmos.color = Color.yellow;
			Gizmos.DrawRay(transform.position + startPos, smer);
			Vector3 tangenta = getTangent();
			Gizmos.DrawRay(transform.position + startPos, tangenta);
			Gizmos.color = Color.red;
			Vector3 start = transform.position + startPos + smer * omezeniPolohy.x;
			Vector3 end = transform.position + startPos + smer * (1 - omezeniPolohy.y);
			Gizmos.DrawWireSphere(start, 0.2f);
			Gizmos.DrawWireSphere(end, 0.2f);
		}
	}
	
}
