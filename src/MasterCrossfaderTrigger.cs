/*
 * CrossfadeLayer holds one music layer's clip, target volume and pitch, plus the two sources and
 * their pre-master levels. MasterCrossfaderTrigger, on coarse entry, hands its layers and speed to
 * the crossfader and starts a crossfade.
 */
using UnityEngine;

[System.Serializable]
public class CrossfadeLayer {
	
	public string name;
	
	[HideInInspector]
	public AudioSource audioA;
	[HideInInspector]
	public AudioSource audioB;
	
	[Range(0f,1f)]
	public float volume;
	
	public AudioClip audioClip;
	
	public float pitch = 1f;
	
	/// <summary>
	/// Loop length used as the modulus for the clock-aligned start position. A zero value gives
	/// position 0 and a warning.
	/// </summary>
	public int samples;
	
	// Internal
	public float volumeA;
	public float volumeB;
	
	public void UpdateVolume(float masterMusicVolume) {
		
		audioA.pitch = pitch;
		audioB.pitch = pitch;
		
		audioA.volume = volumeA * masterMusicVolume;
		audioB.volume = volumeB * masterMusicVolume;
	}
		
		
}

[RequireComponent(typeof (Collider))]
public class MasterCrossfaderTrigger : Trigger {
	
	public CrossfadeLayer[] layers;
	
	private MasterCrossfader crossfader;
	
	public float crossfadeSpeed = 0.5f;
	
	protected override void Awake() {
		
		base.Awake();
		
		crossfader = MasterCrossfader.Instance;
	}

	protected override void OnCoarseTriggerEnter() {
		
		// The instance is looked up again here because it may not exist yet when this trigger's
		// Awake runs.
		if (crossfader == null && MasterCrossfader.Instance != null) crossfader = MasterCrossfader.Instance;
		if (crossfader == null) return;
		
		crossfader.crossfadeSpeed = crossfadeSpeed;
		crossfader.targetLayers = layers;
		crossfader.StartCrossfade();
	}
}
