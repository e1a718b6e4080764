using UnityEngine;

/// <summary>
/// Parent class for switch dependent on the sub-switch tap combination, i.e. where each one
/// affects several light bulbs.
/// </summary>
public class MultipleSwitchesBase : SwitchBase 
{
	public SwitchTouch[] switches; 	// The glowing switch buttons. The first switch must have first ON light
									// in its Effects.
	public EffectLightCycle[] lights; // Lights
	public string[] variants;		// Lines of comma-separated numbers referring to the lights defined in Lights
	public int variantIndex = -1;	// Number of the variant with which the switches were initialized
	public ReceiverDelegate recDel;	// If some animation can hit the switches, the animation script
									// should inherit from ReceiverDelegate and be set here.
	
	// Mapping descriptions from 'variants' to substitutes for "switch1" ... "switch9" in lampsSwitched
	private string[] map;
	
	private EffectBase[][] originalSwitchEffects;
	private bool originalSwitchEffectsInitialized;

	protected bool solved;

    public virtual void Reset()
    {
        solved = false;
        foreach (var e in effect)
        {
            e.effectReset();
        }

        InitializeSwitches();
    }

	public void Awake()
    {
        base.Awake();

		// Select the variant
		variantIndex = Random.Range(0, variants.Length);

		map = variants[variantIndex].Split(new char[]{','});
		if(map.Length != switches.Length)
		{
			Debug.Log("The string in Variants must contain " + switches.Length + " comma-separated numbers.");
		}
		
		// Set the switches according to the variant
		Reset();

		if(recDel != null)
		{
			recDel.onUpdate += CheckFrustum;
		}

    }

	public override void OnDestroy()
	{
		base.OnDestroy();
		if(recDel != null)
		{
			recDel.onUpdate -= CheckFrustum;
		}
	}

	protected void InitializeSwitches()
	{
		if(!originalSwitchEffectsInitialized)
		{
			originalSwitchEffects = new EffectBase[switches.Length][];
			for(int i = 0; i < switches.Length; ++i)
			{
				originalSwitchEffects[i] = switches[i].effect;
			}
			originalSwitchEffectsInitialized = true;
		}
		for(int s = 0; s < switches.Length; ++s)
		{
			map[s] = map[s].Trim();
			
			// Assign lights
			EffectBase[] effects = new EffectBase[originalSwitchEffects[s].Length + map[s].Length];
			int e = 0;									// Effects index
			
			for(int i = 0; i < originalSwitchEffects[s].Length; ++i)
			{
				effects[e++] = originalSwitchEffects[s][i];
			}
			for(int i = 0; i < map[s].Length; ++i)
			{
				int ind = map[s][i] - '1'; // index in Lights
				if(ind < 0 || ind > 8 || ind >= lights.Length)
				{
					Debug.Log("Invalid character '" + map[s][i] + "' in Variants.");
				}
				effects[e++] = lights[ind];
			}
			
			switches[s].effect = effects;
		}

		// Turn off all lights
		foreach(EffectLightCycle light in lights)
		{
			light.setTo0();
		}
	}

	protected void DeinitializeSwitches()
	{
		if(!originalSwitchEffectsInitialized)
		{
			return;
		}
		for(int i = 0; i < switches.Length; ++i)
		{
			switches[i].effect = originalSwitchEffects[i];
		}
	}
	
	void Update()
	{
		if(recDel == null)
		{
			CheckFrustum();
		}
		else
		{
			recDel.RunDispatchOnUpdate();
		}
	}

	void CheckFrustum()
	{
		if(solved)
		{
			return;
		}

		foreach(EffectLightCycle light in lights)
		{
			if(light.getCurrentIndex() == 0)
			{
				return;
			}
		}
		
		DeinitializeSwitches();
		start();
		solved = true;
	}

	void OnDrawGizmosSelected () {
		Gizmos.color = Color.white;
		if(switches != null)
		{
			foreach(SwitchTouch s in switches)
			{
				if(s != null)
					Gizmos.DrawLine(transform.position, s.gameObject.transform.position);	
			}
		}
		Gizmos.color = Color.green;
		
		if(lights != null)
		{
			foreach(EffectLightCycle l in lights)
			{
				if(l != null)
					Gizmos.DrawLine(transform.position, l.gameObject.transform.position);	
			}
		}
		Gizmos.color = Color.yellow;
		
		if(effect != null)
		{
			foreach(EffectBase f in effect)
			{
				if(f != null)
					Gizmos.DrawLine(transform.position, f.gameObject.transform.position);	
			}
		}
	}
}
