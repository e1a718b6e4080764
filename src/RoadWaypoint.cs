/*
 * Marks a lane point and draws it as a yellow wire sphere in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RoadWaypoint : MonoBehaviour {
	
	public static float LEVEL_Z = 10;
	

	/// <summary>
	/// Gizmo radius shared by all waypoints.
	/// </summary>
	public static float RADIUS = 10;

	// Use this for initialization
	void Awake () {
	
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, RADIUS);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
