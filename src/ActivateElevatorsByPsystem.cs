/*
 * Turns on a laser object and applies lockElevators to each elevator once the particle system is
 * seen playing, either at once or from 90% of its duration. effectStart hides the laser and clears
 * the finished flag so the check can fire again.
 */
using UnityEngine;

public class ActivateElevatorsByPsystem : ResetterBase
{
	public ParticleSystem source;
	public ElevatorPlatformController[] elevators = null;
	public GameObject laser;
	public bool lockElevators = false;
	
	public bool waitOnDuration = true;
	
	private bool finished = false;
	
	void Awake(){
		finished = false;
		laser.SetActive(false);
	}

	public override void effectStart ()
	{
		callOnEffectStarted();
		
		finished = false;
		laser.SetActive(false);
		
		callOnEffectFinished();
	}
	
    void Update()
    {

		if(finished) {
			return;
		}
		
		if(source.isPlaying) {
			if(waitOnDuration) {
				// A 10 s system fires on the first frame its time reaches 9 s or more.
				if(source.time >= source.duration * 0.9f) {
					CheckElevators();
                    finished = true;
				}
			}
			else {
				CheckElevators();
                finished = true;
			}
        }
    }
	
	private void CheckElevators() {
		
		laser.SetActive(true);
		
		if(elevators != null) {
			for (int i = 0; i < elevators.Length; ++i) {
				// Empty slots in the array are skipped.
				if(elevators[i] == null) {
					continue;
				}
	            elevators[i].Lock(lockElevators);
	        }
		}
	}
}
