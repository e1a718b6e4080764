/*
 * Extends the door control so that the visible laser and its sound follow the same state as the
 * blocking collider. Closed and closing show the beam and play the audio, while open and opening
 * hide the beam and stop the audio.
 */
using UnityEngine;

public class LaserBarrierControl : DoorControlBase {
    public MeshRenderer laser;
    public EffectAudio audio;

    /// <summary>
    /// Each part is optional; a null renderer or audio is skipped.
    /// </summary>
    public void setLaserVisibility(bool vis) {
        if (laser != null) {
            laser.enabled = vis;
        }
        if (audio != null) {
            if (vis) {
                audio.Play(null);
            }
            else {
                audio.Stop();
            }
        }
    }

    /// <summary>
    /// Repeats the base class's same-state check instead of calling the base, so force is what lets
    /// the current state be applied again.
    /// </summary>
    public override void setState(State newState, bool force = false) {
        Debug.Log("setting state on [" + name + "] to " + newState.ToString());
        if (state == newState && !force) {
            return;
        }
        switch (newState) {
            case State.closed:
                setLaserVisibility(true);
                setBlockSolidity(true);
                break;
            case State.closing:
                setLaserVisibility(true);
                setBlockSolidity(true);
                break;
            case State.open:
                setLaserVisibility(false);
                setBlockSolidity(false);
                break;
            case State.opening:
                setLaserVisibility(false);
                setBlockSolidity(false);
                break;
        }
        state = newState;
    }
}
