/*
 * Runs a callback once after a span of real time, even while the game is paused. SetTimeOut
 * creates its own GameObject and returns the component. Update compares real time with the time
 * stamped in OnEnable, invokes the callback, and then deactivates and destroys the object so it
 * cannot fire again.
 */
using System;
using UnityEngine;

public class TimeOut : MonoBehaviour {
    public float duration = 10f;
    public Action onTimeOut;

    float lastRealtime;

    public static TimeOut SetTimeOut(Action onTimeOut, float duration) {
        var gameObject = new GameObject("TimeOut");
        gameObject.active = false; // Lets call Awake and OnEnable after the TimeOut property is set.
        var timeOut = gameObject.AddComponent<TimeOut>();
        timeOut.onTimeOut = onTimeOut;
        timeOut.duration = duration;
        gameObject.active = true;
        return timeOut;
    }

    void OnEnable() {
        lastRealtime = Time.realtimeSinceStartup;
    }

    void Update() {
        // We cannot use Time.deltaTime because it is zero while Time.timeScale == 0.
        var realtime = Time.realtimeSinceStartup;
        if (realtime - lastRealtime >= duration) {
            if (onTimeOut != null) onTimeOut();
            gameObject.SetActiveRecursively(false);
            Destroy(gameObject);
        }
    }

    void OnDestroy() {
        onTimeOut = null;
    }
}
