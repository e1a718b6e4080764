/*
 * When a grounded Mimpi exits the trigger while the checkpoint's pissitude flag is set, it stops
 * and plays the piss animation, the indicator and the sound.
 */
using UnityEngine;

public class PissPoint : MonoBehaviour
{

	public CheckPoint chPoint;
	public EffectAudio pissAudio;
	
	void OnTriggerExit (Collider other)
	{
		Mimpi player = other.gameObject.GetComponent<Mimpi> ();
		
		if (chPoint.pissitude && player != null && player.motor.grounded)
		{
			player.motor.disableInput (0.8f);
			player.motor.stop ();
			player.animControl.setActivity (MimpiAnimationController.activity.piss, false, true);
			
			if (chPoint != null)
				chPoint.spawnIndicator ();
			
			// Clearing the flag stops the effect from repeating on later exits.
			chPoint.pissitude = false;
			if (pissAudio != null)
				pissAudio.effectStart ();
		}
	}
}
