/*
 * Plays or stops an animation each frame from two inputs: whether its bounds box, offset from the
 * transform by bounds.center, is inside the camera frustum, and the isPlaying flag. Off-screen it
 * is always stopped, and the gizmo draws that box when the object is selected.
 */
using UnityEngine;

public class AnimationBoundsTrigger : MonoBehaviour
{
    public Bounds bounds;
    public bool isPlaying = false; //Default pro Editor

    public Animation animation;

    public void Update()
    {
        if (animation == null) return;

        if (CameraManager.IsInFrustum(transform.position + bounds.center, bounds.size))
        {
            if (isPlaying)
            {
                if (!animation.isPlaying)
                    animation.Play();
            }
            else
            {
                if (animation.isPlaying)
                    animation.Stop();
            }
        }
        else
        {
            if (animation.isPlaying) 
                animation.Stop();
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
    }
}
