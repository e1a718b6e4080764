/*
 * Tracks a door's four-step state and keeps the blocking collider in line with it: closed and
 * closing enable the collider, open and opening disable it. Awake applies the inspector-set state
 * with force, so the collider matches it from the start.
 */
using UnityEngine;

public class DoorControlBase : MonoBehaviour {
    public enum State {
        closed,
        opening,
        open,
        closing
    };
    public State state;
    public Collider block;

    void Awake() {
        setState(state, true);
    }

    protected void setBlockSolidity(bool solid) {
        if (block != null) {
            block.enabled = solid;
        }
    }

    /// <summary>
    /// Without force, setting the current state again changes nothing.
    /// </summary>
    public virtual void setState(State newState, bool force = false) {
        Debug.Log("setting state on [" + name + "] to " + newState.ToString());
        if (state == newState && !force) {
            return;
        }
        switch (newState) {
            case State.closed: setBlockSolidity(true); break;
            case State.closing: setBlockSolidity(true); break;
            case State.open: setBlockSolidity(false); break;
            case State.opening: setBlockSolidity(false); break;
        }
        state = newState;
    }
}
