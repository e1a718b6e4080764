/*
 * Waits until the player rises more than heightDif above this object, then once shakes the main
 * camera for a moment and restarts the particle emitter. Awake disables the BoxCollider on
 * colider.
 */
using UnityEngine;

public class FireStreamManager : MonoBehaviour {
    public GameObject colider;
    BoxCollider bCol;
    public ParticleSystem emitor;
    public float heightDif = 3.0f;
    public bool waiting = true;

    GameObject kamera;
    ObjectShaker kamShaker;

    GameObject player;

    void Awake()
    {
        kamera = GameObject.FindWithTag("MainCamera");
        kamShaker = kamera.GetComponent<ObjectShaker>();

        player = GameObject.FindWithTag("Player");

        bCol = colider.GetComponent<BoxCollider>();
        bCol.enabled = false;
    }

    void Update () {
        if (waiting)
        {
            if(player.transform.position.y > (this.transform.position.y + heightDif))
            {
                kamShaker.start();
                kamShaker.setMagnitude(0.1f);
                kamShaker.setTimeout(1.2f);
                // Clearing first drops leftover particles, so the stream restarts from nothing.
                emitor.Clear();
                emitor.Play();
                waiting = false;
            }
        }
	}
}
