/*
 * Enables a target object once the particle system is seen playing, at once or from 90% of its
 * duration, and disables it on Awake and effectStart so it can trigger again.
 */
using UnityEngine;

public class ActivateGOByPsystem : ResetterBase
{
	public ParticleSystem source;
	public GameObject target;
	
	public bool waitOnDuration = true;
	
	public bool recursive = true;
	
	private bool finished = false;
	
	void Awake(){
		finished = false;
		
		EnableGameObject(false);
	}
	private void EnableGameObject(bool value) {
		// recursive picks SetActive; otherwise the legacy active property is set.
		if(recursive) {
			target.SetActive(value);
		}
		else {
			target.active = value;
		}
	}

	public override void effectStart ()
	{
		callOnEffectStarted();
		
		finished = false;
		EnableGameObject(false);
		
		callOnEffectFinished();
	}
	
    void Update()
    {
		
		if(finished) {
			return;
		}
		
		if(source.isPlaying) {
			if(waitOnDuration) {
				// Same 90% threshold: a 5 s system fires at 4.5 s.
				if(source.time >= source.duration * 0.9f) {
					EnableGameObject(true);
                    finished = true;
				}
			}
			else {
				EnableGameObject(true);
                finished = true;
			}
        }
    }
}
