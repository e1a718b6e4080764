/*
 * Every frame, scales the speed of every state of one Animation by the distance to
 * CheckPointManager.MimpiPosition times a coefficient, with a floor.
 */
using UnityEngine;

public class PlayerProximitySpeedLimiter : MonoBehaviour {

    public Animation animToSpeed;

    public float distance;
    public float speed;
    public float minDistanceCoeficient = 0.3f;
    public float distanceCoeficient = 1;
    
	// Update is called once per frame
	void Update () {
        distance = Vector3.Distance(transform.position, CheckPointManager.MimpiPosition);
        speed = distance * distanceCoeficient;
        // The floor keeps playback from stopping when the distance is near zero: distance 0.1
        // times coefficient 1 gives 0.1, which is raised to 0.3.
        speed = Mathf.Max(speed, minDistanceCoeficient);
        setSpeedAnim(speed);
	}

    public void setSpeedAnim(float speed)
    {
        // Every state gets the same speed, whether or not it is playing.
        foreach (AnimationState a in animToSpeed)
        {
            a.speed = speed;
        }
    }
}
