/*
 * Finds the scene's CheckPointManager in Awake and, once go is called or testOnStart is set,
 * restarts its timer every time timeToRespawn seconds pass.
 */
using UnityEngine;

public class AutomaticRespawnTest : MonoBehaviour {
	
	protected float startTime;
	public float timeToRespawn = 2.0f;
	protected CheckPointManager chMan;
	
	public int checkpointIndex = 0;
	
	protected bool started;
	
	public bool testOnStart = false;
	
	// Use this for initialization
	void Awake () {
		
		chMan = (CheckPointManager)FindObjectOfType(typeof(CheckPointManager));
		
		if(testOnStart) {
			go();
		}
	}
	
	public void go() {
		startTime = Time.time;		
		started = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(started) {
			// With the default 2 s, a timer started at 10 s restarts on the first frame after 12
			// s.
			if(startTime + timeToRespawn <  Time.time) {
				startTime = Time.time;
			}
		}
	}
}
