/*
 * Sets the camera follower's x limit to the spawned chunk stack's total height plus addHeight.
 */
using UnityEngine;

public class CameraMaxMovement : MonoBehaviour {

    public CameraFollow camFollow;
    public ChunkSpawner spawner;
    public float addHeight;

	void Awake()
    {
        camFollow.max.x = spawner.getTotalHeight() + addHeight;
	}
}
