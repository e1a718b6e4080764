/*
 * Drives a pressure door's animation and blocking collider from the state inherited from
 * DoorControlBase. For closed and open, setState snaps the door to a still pose; for closing and
 * opening, it cross-fades a clip. animationDone ends a transition and sets the solidity to match.
 */
using UnityEngine;

public class PreasureDoorControl : DoorControlBase
{
	public Animation doorAnim;
	public string clipOpen = "preasuredoor-open";
	public string clipClose = "preasuredoor-close";
	
	public override void setState(State newState, bool force = false)
	{
		Debug.Log("setting state on [" + name + "] to " + newState);
		// force reapplies the current state.
		if (state == newState && !force)
			return;
		
		switch (newState)
		{
		case State.closed: {
			// The closed pose is the first frame of the open clip.
			setAnimStart(clipOpen);

			setBlockSolidity(true);
			break;
		}
		case State.closing: {
			playAnim(clipClose);

			break;
		}
		case State.open: {
			setAnimStart(clipClose);

			setBlockSolidity(false);
			break;
		}
		case State.opening: {
			playAnim(clipOpen);
			break;
		}
		}
		state = newState;
	}
	
	public void animationDone()
	{
		Debug.Log("animationDone ["+name+"]");
		if (state == State.opening)
		{
			state = State.open;
			setBlockSolidity(false);
		}
		else if(state == State.closing)
		{
			state = State.closed;
			setBlockSolidity(true);
		}
			
	}

	private void playAnim(string clipName)
	{
		Debug.Log("blenduji animaci: " + clipName);
		doorAnim.CrossFade(clipName, 0.1f, PlayMode.StopAll);
	}
	
	/// <summary>
	/// Play, then Sample, then Stop applies the clip's first frame without leaving it playing.
	/// </summary>
	private void setAnimStart(string clipName)
	{
		doorAnim.Stop();
		doorAnim.Rewind();
		doorAnim.Play(clipName);
		doorAnim.Sample();
		doorAnim.Stop();
	}
}
