/*
 * Raises a per-cart callback and a timed switch while mine carts are inside a progress range of a
 * Bezier track. FixedUpdate polls every cart on the track, calls onTriggerStay for each cart
 * inside the range and latches inTrigger. Update then fires the inherited start() once and clears
 * the flag, so several physics steps between frames still give a single start() call.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackTrigger : SwitchTimed {

    public delegate void OnTriggerEnterDelegate(MineCartController minecart);  
    public delegate void OnTriggerExitDelegate(MineCartController minecart); 
    public delegate void OnTriggerStayDelegate(MineCartController minecart);    
       
    public OnTriggerEnterDelegate onTriggerEnter;
    public OnTriggerStayDelegate onTriggerStay;
    public OnTriggerExitDelegate onTriggerExit;
    
    public BezierSegmentation track;
    public bool showGizmos = true;
    public float progress = 0.5f;
    public float radius = 0.5f;
    /// <summary>
    /// Inclusive bounds, compared with each cart's progress after it is adjusted for the track's
    /// direction.
    /// </summary>
    public float minProgress = 0;
    public float maxProgress = 1;

    private bool inTrigger;
    private List<MineCartController> minecarts;
    private int totalMinecarts;
    private float trackProgress;  
    
    private void FixedUpdate() {
    	minecarts = track.minecarts;
    	totalMinecarts = minecarts.Count;
    	trackProgress = 0;
    	for (int i = 0; i < totalMinecarts; i++) {
        if (minecarts[i] == null) continue;
    		// On a reversed track progress is mirrored: a cart at 0.3 counts as 0.7 against the
    		// bounds.
    		if (!track.reverse) {
    			trackProgress = minecarts[i].progress;
    		} else {
    			trackProgress = 1 - minecarts[i].progress;
    		}
			if (trackProgress >= minProgress && trackProgress <= maxProgress) {          
				if (onTriggerStay != null) {                
					onTriggerStay(minecarts[i]);
				}
				inTrigger = true;
			}
			
    	}
    }

    public void Reset() {
    	inTrigger = false;
    }

    public override void Update() {
		// While the game is paused no start() fires, and the latched flag waits until time
		// resumes.
		if (Time.timeScale == 0) return;
      	if (inTrigger) {
			start();
			inTrigger = false;
		}
		base.Update();
    }
    
    private void OnDrawGizmosSelected() {
        if (track == null || track.segments == null || !showGizmos) return;
        Gizmos.color = Color.green;
        {
            var sphereRadius = 0.5f;
            Gizmos.DrawWireSphere(track.GetPosition(minProgress), sphereRadius);
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(track.GetPosition(maxProgress), sphereRadius);
        }
        Gizmos.color = Color.yellow;
        // The number of sample points follows the track's segment count.
        int count = track.segments.Length;
        Vector3 o = track.GetPosition(minProgress);
        for (int i = 1; i <= count; i++) {
            float t = Mathf.Lerp(minProgress, maxProgress, (float)i / (float)count);
            Vector3 r = track.GetPosition(t);
            Gizmos.DrawLine(o, r);
            o = r;
        }
    }
}
