/*
 * Turns each non-null object in activate on and each one in deactivate off when the effect starts,
 * first recording every object's activeSelf so effectReset can put them back. The snapshot arrays
 * line up with the two lists index by index and stay null until the first effectStart, so a reset
 * before that restores nothing.
 */
using UnityEngine;

public class ActivateGOEffect : EffectBase 
{
	public GameObject[] activate;
	public GameObject[] deactivate;

	protected bool[] 	originalActiveValues;
	protected bool[] 	originalInactiveValues;

	public override void effectStart()
	{
		callOnEffectStarted();
		// The snapshot must be taken before UpdateState, or it would record the states the effect
		// has already switched.
		TakeSnapshot();
		UpdateState();
		callOnEffectFinished();
	}
	
	public override void effectReset()
	{
		callOnEffectRestarting();
		RestoreSnapshot();
		callOnEffectRestarted();
	}

	public void TakeSnapshot()
	{
		originalActiveValues 	= new bool[activate.Length];
		originalInactiveValues 	= new bool[deactivate.Length];

		for(int i = 0 ; i < originalActiveValues.Length ; i++)
		{
			if(activate[i] == null)
			{
				// Null slots still get an entry so the indices stay aligned; the false stored here
				// is never applied, because restore skips null objects.
				originalActiveValues[i] = false;
				continue;
			}

			originalActiveValues[i] = activate[i].activeSelf;
		}
		
		for(int i = 0 ; i < originalInactiveValues.Length ; i++)
		{
			if(deactivate[i] == null)
			{
				originalInactiveValues[i] = false;
				continue;
			} 
			
			originalInactiveValues[i] = deactivate[i].activeSelf;
		}
	}
	
	public void RestoreSnapshot()
	{
		if(originalActiveValues != null)
		{
			for(int i = 0 ; i < originalActiveValues.Length ; i++)
			{
				if(activate[i] == null)continue;
				activate[i].SetActive(originalActiveValues[i]);
			}
		}
		
		if(originalInactiveValues != null)
		{
			for(int i = 0 ; i < originalInactiveValues.Length ; i++)
			{
				if(deactivate[i] == null)continue;
				deactivate[i].SetActive(originalInactiveValues[i]);
			}
		}
	}

	public void UpdateState ()
	{
		for(int i = 0 ; i < activate.Length ; i++)
		{ 
			if(activate[i] == null)continue;
			activate[i].SetActive(true);
		}

		for(int i = 0 ; i < deactivate.Length ; i++)
		{ 
			if(deactivate[i] == null)continue;
			deactivate[i].SetActive(false);
		}
	}
}
