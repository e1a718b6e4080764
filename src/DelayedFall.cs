/*
 * Once activated, waits delay seconds, then moves the object down at fallSpeed units per second.
 * If destroyOnFloor is set, it destroys the object when it reaches y 0.
 */
using UnityEngine;

public class DelayedFall : MonoBehaviour {
    public bool activated = false;
    public float delay = 1.0f;
    public float fallSpeed = 10;
    public bool destroyOnFloor = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (activated)
        {
            if (delay > 0)
            {
                // delay is counted down in place, so the inspector value is not kept.
                delay -= Time.deltaTime;
            }
            else
            {
                Vector3 pos = transform.position;
                pos.y -= Time.deltaTime * fallSpeed;
                transform.position = pos;
                if(destroyOnFloor && pos.y <= 0)
                {
                    GameObject.Destroy(this.gameObject);
                }
            }
        }
	}

    public void activate()
    {
        activated = true;
    }
}
