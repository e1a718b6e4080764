/*
 * Arms a list of effects one at a time, enabling only the current part's collider. When that part
 * raises its started event, its collider is disabled and the next part's enabled. After the last
 * part, this object's own effectStart runs. Reset resets every part, disables all colliders and
 * arms the first part again.
 */
using UnityEngine;

public class EffectObstacleSequence : EffectBase {
	public EffectBase[] effects;
	public EffectAnimation shakeAnim;
	public EffectAudio audioTap;
	
	int current = -1;
	
	void Awake()
	{
		reset();
		addListeners();
	}
	
	void addListeners()
	{
		// Listeners are added once in Awake, so every started event of a part advances the
		// sequence.
		foreach(EffectBase e in effects)
		{
			e.onEffectStarted += onPartTapped;
		}
	}
	
	void onPartTapped(ZEffect e)
	{
		if(audioTap != null){
			audioTap.Play();
		}
		next();
	}
	
	public override void  effectReset (){
		callOnEffectRestarting();
		reset();
		callOnEffectRestarted();
	}
	
	public void animate()
	{
		shakeAnim.effectStart();
	}
	
	void Start()
	{}
	
	void Update()
	{}
	
	void reset()
	{
		foreach(EffectBase e in effects)
		{
			e.effectReset();
			e.collider.enabled = false;
		}
		
		current = -1;
		next();
	}
	
	void next()
	{
		if(current != -1)
		{
			effects[current].collider.enabled = false;
		}
		
		current ++;
		// E.g. with three parts, the third tap makes current 3 and starts this effect. With an
		// empty array, Awake's reset starts it at once.
		if(current >= effects.Length)
		{
			effectStart();
		}
		else
		{
			{
				Debug.Log("enabling " + effects[current].collider);
				effects[current].collider.enabled = true;
			}
		}
	}
	
}//class
