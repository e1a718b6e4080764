/*
 * While the player position is inside this trigger, feeds the player's velocity to waterAnimator
 * so that it disturbs the water surface.
 */
using UnityEngine;

public class WaterTrigger : Trigger {
    public WaterAnimator waterAnimator;
    public float colliderRadius = 0.5f;

    private bool firstTime = true;

    protected override void Awake () {
        base.Awake();
	}
	
	protected override void ReceiverUpdate () {
        base.ReceiverUpdate();

        if (!_inTrigger) return;

        if(firstTime) {
            firstTime = false;
        }

        // Skips the push while time is paused, during menu or screen transitions, when the player
        // is missing, or when the animator is disabled, as it is on LOW quality.
        if (Time.deltaTime > 0 &&
            Time.timeScale > 0 &&
            !MenuTransition.isPlaying && 
            !ScreenTransitionControl.isPlaying &&
            waterAnimator != null &&
            waterAnimator.enabled &&
            CheckPointManager.player != null)
        {
            // The velocity is halved and capped at length 0.15; for example, (0.4, 0, 0) becomes
            // (0.2, 0, 0) and (0, -1, 0) becomes (0, -0.15, 0).
            waterAnimator.UpdateVelocity(
                CheckPointManager.player.transform, 
                colliderRadius, 
                Vector3.ClampMagnitude((CheckPointManager.MimpiVelocity * 0.5f), 0.15f));
        }
	}
}
