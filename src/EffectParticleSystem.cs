/*
 * On start, waits delayBeforeStart via Invoke, then plays the particle system, or stops it when
 * stop is set. Update then counts delayBeforeComplete before calling the completion delegate and
 * starting the follow-on effect. Finished is raised immediately on start, not on completion. Reset
 * cancels a pending play, rewinds and clears the particles, and resets the follow-on effect.
 */
using UnityEngine;

public class EffectParticleSystem : EffectBase {
	
	public float delayBeforeComplete = 1.0f;
	public float delayBeforeStart = 0.0f;
	public ParticleSystem particles = null;
	public delegate void OnCompleteDelegate();
	public OnCompleteDelegate OnCompleteHandler = null;
	
	public EffectBase OnCompleteEffect = null;
	
	public bool stop = false;
	
	private float elapsedTime = 0.0f;
	private bool running = false;
	
	
	void Awake()
	{
		Reset();
	}
	
	public void Reset()
	{
		running = false;
		elapsedTime = 0.0f;
		
		if(particles != null)
		{
			particles.time = 0f;
			// Reset leaves the system in the opposite of its start-time state: stopped without
			// stop, playing with stop.
			if(particles.gameObject.active)
			{
				particles.Clear();
				
				if(!stop)
				{
					particles.Stop ();
				}
				else
				{
					particles.Play();
				}
			}
		}
		
		if(OnCompleteEffect != null)
		{
			OnCompleteEffect.effectReset();
		}
	}
	
	public override void effectStart()
	{
		callOnEffectStarted();
		// The method is named as a string here and in CancelInvoke, so both must match its name.
		Invoke("PlayParticleSystem", delayBeforeStart);	
		callOnEffectFinished();
	}
	
	private void PlayParticleSystem()
	{
		Debug.Log("Effect Particle System / Start");
		running = true;
		
		
		if(particles != null && particles.gameObject.active)
		{
			if (!stop)
			{
				particles.Play();
			}
			else
			{
				particles.Stop ();
			}
		}
		elapsedTime = 0.0f;
	}
	
	
	public void Update()
	{
		if(running)
		{
			// Completion fires on the first frame where elapsed time has reached the delay; it is
			// counted from the moment of play, not from effectStart.
			if(elapsedTime < delayBeforeComplete)
			{
				elapsedTime += Time.deltaTime;
			}
			else
			{
				if(OnCompleteHandler != null)
					OnCompleteHandler();
				
				if(OnCompleteEffect != null)
				{
					Debug.Log("OnComplete");
					
					OnCompleteEffect.effectStart();
					
				}
				
				running = false;
			}
		}
	}
	
	public override void effectReset()
	{
		callOnEffectRestarting();
		CancelInvoke("PlayParticleSystem");
		Reset();
		callOnEffectRestarted();
	}
}
