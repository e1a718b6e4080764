/*
 * Turns a chain of waypoints into a lane that maps a travelled distance to a world position, and
 * it spawns and culls traffic on that lane. Awake caches the cumulative segment lengths once.
 * getPosition interpolates along them, and each RoadVehicle calls it every frame to place itself.
 * Spawned cars are kept in a list so that off-screen ones can be destroyed later.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadLane : MonoBehaviour {
	
	public RoadWaypoint[] path;
	/// <summary>
	/// Holds the cumulative XY path length at each waypoint: segments[0] is 0 and the last entry is
	/// the whole lane length.
	/// </summary>
	private float[] segments;
	
	private List<RoadVehicle> cars;
	
	// Use this for initialization
	void Awake () {
		updateSegments();
		cars = new List<RoadVehicle>();
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.cyan;
		if (path == null || path.Length == 0) return;
		
		Vector3 last = path[0].transform.position;
		for (int i = 1; i < path.Length; i++) {
			if (path[i]==null) continue;
			
			Gizmos.DrawLine(last, path[i].transform.position);
			last = path[i].transform.position;
		}
	}
	
	protected void updateSegments() {
		// Needs a non-empty path. Positions are read only here, so waypoints moved after Awake are
		// not reflected.
		segments = new float[path.Length];
		
		float pos = 0;
		int i=1;
		Vector3 last = path[0].transform.position;
		Vector3 cur;
		segments[0] = 0;
		for (; i<path.Length; i++) {
			cur = path[i].transform.position;
			pos += distance2D(last, cur);
			segments[i] = pos;
			
			last = cur;
		}
	}
	
	public float distance2D(Vector3 a, Vector3 b) {
		return Mathf.Sqrt(Mathf.Pow(a.x-b.x,2)+Mathf.Pow(a.y-b.y,2));
	}
	
	public float getPathLength() {
		return segments[segments.Length-1];
	}
	
	public Vector3 getPosition(float distance) {
		int i=0;
		// Scans for the first waypoint whose cumulative length reaches distance. For example,
		// segments [0,10,30] with distance 20 stop at i=2, which gives norm (20-10)/20 = 0.5,
		// midway between path[1] and path[2].
		for (; i < segments.Length && distance > segments[i]; i++) {};
		// Distances past the end clamp to the last waypoint, and zero or negative distances clamp
		// to the first.
		if (i>=segments.Length) return path[segments.Length-1].transform.position;
		if (i==0) return path[0].transform.position;
		
		float subdist = distance - segments[i-1];
		float seglen = segments[i] - segments[i-1];
		
		float norm = subdist/seglen;
		return Vector3.Lerp(path[i-1].transform.position, path[i].transform.position, norm);
	}
	
	// spawns car at distance and returns positive x scale = half length
	public float spawnCarAt(float distance, int carType) {
		string templateName = "RoadCar"+carType;
		GameObject car = GameObject.Instantiate(Resources.Load(templateName)) as GameObject;
		
		RoadVehicle vehicle = car.GetComponent<RoadVehicle>();
		vehicle.lane = this;
		vehicle.distance = distance;
		vehicle.align();
		
		cars.Add(vehicle);
		return vehicle.transform.localScale.x;
	}
	
	public void killOffscreenCars(Camera cam) {
		Vector3 left = cam.ScreenToWorldPoint(new Vector3(0,0,0));
		Vector3 right = cam.ScreenToWorldPoint(new Vector3(Screen.width,0,0));
		
		float camLeft = left.x;
		float camRight = right.x;
		
		foreach (RoadVehicle vehicle in cars) {
			if (vehicle==null) continue;
			// Destroyed cars leave null entries in the list. A car is culled once its whole width,
			// taken as localScale.x, lies left or right of the view.
			if (vehicle.transform.position.x+vehicle.transform.localScale.x/2 < camLeft || vehicle.transform.position.x-vehicle.transform.localScale.x/2 > camRight) {
				GameObject.Destroy(vehicle.gameObject);
			}
		}
	}
}
