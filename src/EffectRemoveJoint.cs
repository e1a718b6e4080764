/*
 * Destroys the assigned joint on start, if any; reset only raises its events and does not recreate
 * the joint.
 */
using UnityEngine;

public class EffectRemoveJoint : EffectBase 
{
	public Joint joint;

	public override void effectStart()
	{
		callOnEffectStarted();
		if(joint != null)
		{
			Destroy(joint);
		}
		callOnEffectFinished();
	}
	
	public override void effectReset()
	{
		callOnEffectRestarting();
		callOnEffectRestarted();
	}
}
