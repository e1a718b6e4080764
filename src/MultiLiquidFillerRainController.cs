/*
 * Drives a fill puzzle in which rain and a wheel move a row of liquid surfaces. While a Rain
 * trigger touches the object, progress rises each frame. Progress is then eased toward itself
 * scaled by the wheel's rotation ratio and spread across the liquid fillers so they fill one after
 * another. A fill sound fades in while progress moves, and full progress calls the completion
 * handler. OnReset, run on Awake, start and reset, zeroes the state and calls the reset handler.
 */
using UnityEngine;

public class MultiLiquidFillerRainController : EffectBase {
    public delegate void OnCompleteDelegate();
    public delegate void OnResetDelegate();

    public OnCompleteDelegate OnCompleteHandler;
	public OnResetDelegate OnResetHandler;
    public LiquidFiller[] liquidFillers;
    public WheelRotator wheel;
    public float   progress;
    public float   maxFlow = 0.1f;
    public bool    enableFlow;
    public EffectAudio audioFill;
	
	private float fillVolume;
	private float lastProgress;
	private float tapProgress;
	private bool finished;
	private bool raining;
	
	// Use this for initialization
	void Awake () {
		OnReset();
	}
	
	public override void effectStart() {
		callOnEffectStarted();
		OnReset();
		callOnEffectFinished();
	}
	
	public override void effectReset() {
		callOnEffectRestarting();
		OnReset();
		callOnEffectRestarted();
	}
	
	void OnTriggerStay(Collider other) {
		if(other.enabled && other.gameObject.GetComponent<Rain>())
			raining = true;
	}
	
	void Update () {
		float deltaTime = Time.deltaTime;
		
		// The fill sound fades toward full volume when progress moved more than 0.001 since the
		// last frame, and toward silence otherwise.
		if(Mathf.Abs(progress - lastProgress) > 0.001f) {
			fillVolume = Mathf.Lerp(fillVolume, 1.0f, deltaTime * 10.0f); // fade in
		}
		else {
			fillVolume = Mathf.Lerp(fillVolume, 0.0f, deltaTime * 10.0f); // fade out
		}
		
		lastProgress = progress;
		
		if(audioFill != null) {
			audioFill.volume = fillVolume;
			
			if(fillVolume > 0.0f) {
				if(!audioFill.isPlaying)
					audioFill.Play();
			}
			else {
				if(audioFill.isPlaying)
					audioFill.Stop();
			}
		}
		
		// At maxFlow 0.1, rain alone fills from 0 to 1 in ten seconds.
		if(raining)	{
			progress = Mathf.Clamp01(progress + maxFlow * Time.deltaTime);
		}

        // A ratio of 1 leaves progress unchanged; a smaller ratio pulls progress down at a rate
        // set by deltaTime * 2.
        progress = Mathf.Lerp(progress, Mathf.Clamp01(progress * wheel.getRotationRatio()), deltaTime * 2.0f);
		
        // With three fillers and progress 0.5, r = 1.5 and index = 1: filler 0 sits at its end,
        // filler 1 is halfway, and filler 2 is at its start.
        float r = progress * liquidFillers.Length;
        int index = Mathf.FloorToInt(r);

        LiquidFiller lf;
		
		Vector3 pos = transform.position;
        for(int i = 0; i < liquidFillers.Length; ++i)
        {
            lf = liquidFillers[i];
			
			if(lf == null)
				continue;

            if(lf.target == null)
                continue;

            if(i == index)
            {
                lf.target.position = pos  + Vector3.Lerp(lf.start, lf.end, r - index);
            }
            else if(i < index)
            {
                lf.target.position = pos + lf.end;
            }
            else
            {
                lf.target.position = pos + lf.start;
            }
        }
		
        if(progress >= 1.0f) {
            // The completion handler is called on every Update while progress stays at 1.
            if(OnCompleteHandler != null)
                OnCompleteHandler();

            finished = true;
		}
		
		// The flag is cleared every frame, so rain only counts while a trigger callback keeps
		// setting it.
		raining = false;	
	}
	
	public void OnReset() {
		if(wheel != null) {
		    wheel.angle     = 0.0f;
		    wheel.destAngle = 0.0f;
		}
		
		tapProgress = 0.0f;
		progress = 0.0f;
		finished = false;
		fillVolume = 0.0f;
		lastProgress = 0.0f;
		
		if(audioFill != null) 
			audioFill.Stop();
		
		if(OnResetHandler != null) {
			OnResetHandler();
		}
	}
	
	void OnDrawGizmosSelected() {
		Vector3 pos = transform.position;
		
		if(liquidFillers != null) {	
            for(int i = 0; i < liquidFillers.Length; ++i)
            {
				Gizmos.DrawSphere(pos + liquidFillers[i].start, 0.1f);
				Gizmos.DrawSphere(pos + liquidFillers[i].end, 0.1f);
				Gizmos.DrawLine(pos + liquidFillers[i].start, pos + liquidFillers[i].end);
			}
		}
	}
}
