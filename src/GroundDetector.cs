/*
 * Tracks whether the object rests on something. Collisions with enough vertical relative speed are
 * recorded in grounds and raise onGroundHit. onGroundLeft fires when the last recorded collider
 * separates, or when the component is disabled while any colliders are still recorded.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroundDetector : MonoBehaviour
{
    public delegate void GroundHit();
    public event GroundHit onGroundHit;

    public delegate void GroundLeft();
    public event GroundLeft onGroundLeft;


    public bool touchingGround;

    public List<Collider> grounds;

    public float hitSpeedThreshold = 0.1f;

    void Awake()
    {
        grounds = new List<Collider>();
    }

    void OnCollisionEnter(Collision c)
    {
        // A contact slower than the threshold on the y axis is never added to grounds, so its exit
        // raises no event either.
        if (Mathf.Abs(c.relativeVelocity.y) < hitSpeedThreshold) return;
        if (onGroundHit != null) onGroundHit();

        grounds.Add(c.collider);
        touchingGround = true;
    }

    void OnCollisionStay(Collision c)
    {
        // Stay sets the flag even for colliders that were never recorded, so touchingGround can be
        // true while grounds is empty.
        touchingGround = true;
    }

    void OnCollisionExit(Collision c)
    {
        bool removed = grounds.Remove(c.collider);

        if (grounds.Count == 0)
        {
            touchingGround = false;
            if (removed && onGroundLeft != null) onGroundLeft();
        }
    }

    void OnDisable()
    {
        if (grounds != null)
        {
            if (grounds.Count > 0 && onGroundLeft != null) 
            {
                onGroundLeft();
            }
            grounds.Clear();
        }

        touchingGround = false;
    }
}
