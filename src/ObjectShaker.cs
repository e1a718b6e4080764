/*
 * The shake of EffectShake, started by code rather than by a switch: start() begins it.
 */
using UnityEngine;

public class ObjectShaker : EffectShake
{
	public void start()
	{
		effectStart();
	}
}
