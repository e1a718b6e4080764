/*
 * Activates a target object once the Animation is playing, either at once or after about 90% of
 * its default clip's length. Time is counted from deltaTime only while the animation plays, and
 * effectStart rereads the clip length, zeroes the counter and hides the target again.
 */
using UnityEngine;

public class ActivateGOByAnimation : ResetterBase
{
	public Animation source;
	public GameObject target;
	
	public bool waitOnDuration = true;
	
	private bool finished = false;
	float elapsedTime;
	float duration;
	
	void Awake(){
		duration = source[source.clip.name].length;
		elapsedTime = 0.0f;
		
		finished = false;
		target.SetActive(false);
	}

	public override void effectStart ()
	{
		callOnEffectStarted();
		
		duration = source[source.clip.name].length;
		elapsedTime = 0.0f;
		
		finished = false;
		target.SetActive(false);
		
		callOnEffectFinished();
	}
	
    void Update()
    {
		
		if(finished) {
			return;
		}
		
		if(source.isPlaying) {
			if(waitOnDuration) {
				// A 2 s clip fires once the counted time reaches 1.8 s.
				if(elapsedTime >= duration * 0.9f) {
					target.SetActive(true);
                    finished = true;
				}
				else {
					elapsedTime += Time.deltaTime;
				}
			}
			else {
				target.SetActive(true);
                finished = true;
			}
        }
    }
}
