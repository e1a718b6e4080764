/*
 * Sets target active to activeOnStart on effect start and to activeOnReset on reset, announcing
 * each change with started and finished callbacks.
 */
using UnityEngine;

public class ActivateGoSwitch : ResetterBase
{
	public bool activeOnStart = false;
	public bool activeOnReset = true;
	public GameObject target;

	public override void effectReset()
	{
		callOnEffectStarted();
		target.SetActive(activeOnReset);
		callOnEffectFinished();
	}

	public override void effectStart()
	{
		callOnEffectStarted();
		target.SetActive(activeOnStart);
		callOnEffectFinished();
	}
}
