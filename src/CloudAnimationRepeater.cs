/*
 * Plays a set of animations from their start while an area's bounds are inside the camera frustum
 * and restarts them every period seconds, enabling storyCamera while the area is visible. When the
 * bounds leave the view, each animation is rewound to its first pose and the camera is disabled.
 */
using UnityEngine;

public class CloudAnimationRepeater : MonoBehaviour
{
    public Camera storyCamera;
	public Animation[] animace;

    public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
	public float period = 16.0f;
    /// <summary>
    /// playing starts true, so if the bounds are out of view on the first Update the animations are
    /// reset and the camera turned off; if they are in view, nothing happens until the period runs
    /// out.
    /// </summary>
    public bool playing = true;
    protected float startTime;

    void Awake()
    {
        startTime = Time.time;
    }

	void Update()
    {
        checkActive();

		// For example, with the last start at 5 s and a period of 16, the animations replay once
		// Time.time passes 21.
		if( playing && startTime + period < Time.time )
		{
			playAnimations();
		}
	}

    protected void checkActive()
    {
        // The test uses the world position plus bounds.center, with bounds.size as the extent.
        bool frust = CameraManager.IsInFrustum(transform.position + bounds.center, bounds.size);

        if (frust != playing)
        {
            if (frust)
            {
                playAnimations();
                storyCamera.enabled = true;
            }
            else
            {
                resetAnimations();
                storyCamera.enabled = false;
            }

            playing = frust;
        }
    
    }

	protected void playAnimations()
	{
        startTime=Time.time;
		foreach( Animation anim in animace ) 
		{        
			playAnim(anim);
		}
	}
    protected void resetAnimations()
    {
        foreach (Animation anim in animace)
        {
            resetAnim(anim);
        }
    }

    protected virtual void playAnim(Animation animationToSwitch)
    {
        animationToSwitch.Rewind();
        animationToSwitch.Sample();
        animationToSwitch.Play();
    }
    protected virtual void resetAnim(Animation animationToSwitch)
    {
        animationToSwitch.Rewind();
        animationToSwitch.Sample();
        animationToSwitch.Stop();

        // Each state is sampled alone at time 0 with full weight and then disabled, so the object
        // is posed at the first frame of every clip and left with no active state.
        foreach (AnimationState animState in animationToSwitch)
        {
            animState.time = 0;
            animState.weight = 1;
            animState.enabled = true;
            animationToSwitch.Sample();
            animState.enabled = false;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(bounds.center, bounds.size);
    }
}
