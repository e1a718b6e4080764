/*
 * A machine solved when all its parts are placed: it listens to the parts' onSnap and raises onSolved
 * once. effectStart puts every part back and clears the solved state.
 */
using UnityEngine;

public class MachineManager : ResetterBase
{
	public MachinePart[] parts;

	public event System.Action onSolved;

	protected bool solved = false;

	void Awake()
	{
		foreach (MachinePart part in parts)
			part.onSnap += partSnapped;
	}

	void OnDestroy()
	{
		foreach (MachinePart part in parts)
			if (part != null)
				part.onSnap -= partSnapped;
	}

	void partSnapped(MachinePart part)
	{
		if (solved || !enabled)
			return;
		foreach (MachinePart p in parts)
			if (!p.placed)
				return;
		solved = true;
		if (onSolved != null)
			onSolved();
	}

	public override void effectStart()
	{
		callOnEffectStarted();
		solved = false;
		foreach (MachinePart part in parts)
			part.ResetPart();
		callOnEffectFinished();
	}
}
