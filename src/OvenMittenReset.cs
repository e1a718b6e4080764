/*
 * Puts the mitt back where Awake found it, makes it movable again, clears its finger and plays the
 * stop animation between the effect callbacks.
 */
using UnityEngine;

public class OvenMittenReset : ResetterBase
{

	public OvenMittenController mitten;

	protected Vector3 startPos = Vector3.zero;

	public void Awake()
	{
		if(mitten!=null)
		{
			startPos = mitten.transform.position;
		}
	}

	//	--- ResetterBase ---
	public override void effectStart()
	{
		callOnEffectStarted();
		
		mitten.transform.position = startPos; 
		mitten.destination = startPos;
		mitten.movable = true;
		mitten.setFinger(-1);

		mitten.controllAnim(false);
		
		callOnEffectFinished();
	}	
}
