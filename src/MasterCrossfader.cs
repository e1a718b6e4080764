/*
 * Plays layered level music in which every layer owns two looping sources, A and B. A trigger
 * supplies targetLayers and calls StartCrossfade. For each layer whose clip changes, the sources
 * are swapped so A takes the new clip and B keeps the old one. Update then advances one shared
 * progress value from 0 to 1, fading A in and B out along the curves, or lerping volume when the
 * clip is unchanged, and finally adopts the target. When HIGH quality is required but the quality
 * is LOW, a single looping source replaces all layers. SaveManager's master music volume scales
 * every output.
 */
using UnityEngine;

public class MasterCrossfader : CoreAudioSource {
		
	/// <summary>
	/// Set in every Awake, so the last crossfader to wake is the one triggers find.
	/// </summary>
	public static MasterCrossfader Instance;
	
	protected bool	masterVolumeInited;
	
	public float crossfadeSpeed = 0.5f;
	
	public AnimationCurve fadeInCurve = AnimationCurve.EaseInOut(0f,0f,1f,1f);
	public AnimationCurve fadeOutCurve = AnimationCurve.EaseInOut(0f,1f,1f,0f);
	
	public CrossfadeLayer[] layers;
	
	[HideInInspector]
	public CrossfadeLayer[] targetLayers;
	
	/// <summary>
	/// Shared progress for all layers: 0 at the start of a crossfade, 1 when idle or finished.
	/// </summary>
	private float crossfade = 1f;
	
	protected Transform _transform;
	
	/// <summary>
	/// -1 means not yet read. The first Update loads the value from SaveManager.
	/// </summary>
	private float masterMusicVolume = -1f;
	
	private bool doCrossFade = false;
	
	public QualitySettingsManager.Quality requiredQuality = QualitySettingsManager.Quality.HIGH;
	
	public AudioClip lowQualityMusic;
	private bool requiredQualityNotMet = false;
	private AudioSource lowQualitySource;
	
	private void OnEnable() {
		SaveManager.onMasterMusicVolumeChanged+= OnMasterMusicVolumeChanged;
	}

	private void OnDisable() {
		SaveManager.onMasterMusicVolumeChanged-= OnMasterMusicVolumeChanged;
	}
	
	public void StartCrossfade() {
		if (layers == null || targetLayers == null) return;
		
		crossfade = 0f;
		doCrossFade = true;
		
		// Layers are paired by index. Entries beyond the shorter array are ignored.
		int len = Mathf.Min(layers.Length, targetLayers.Length);
		for (int i=0; i<len; i++) {
			
			CrossfadeLayer layer = layers[i];
			CrossfadeLayer targetLayer = targetLayers[i];
			if (layer == null || targetLayer == null) continue;
			
			// Only layers whose clip changes swap sources. Unchanged layers keep playing and only
			// have their volume lerped in Update.
			if (layer.audioClip != targetLayer.audioClip) {
				
				if (layer.audioA == null || layer.audioB == null) {
					Debug.Log( layer.name + " / Audio Source is Null! WTF!!!");
				} else {
					
					targetLayer.audioA = layer.audioA;
					targetLayer.audioB = layer.audioB;
					
					// The volumes swap along with the sources, so the old clip, now on B, fades
					// out from the level it was already at.
					float volume = layer.volumeA;
					layer.volumeA = layer.volumeB;
					layer.volumeB = volume;
					
					SwapAudioSources( ref layer.audioA, ref layer.audioB );
	
					layer.audioA.clip = targetLayer.audioClip;
					layer.samples = targetLayer.samples;
		
					if (targetLayer.audioClip != null) {
						if (!layer.audioA.isPlaying) layer.audioA.Play();
						// The start position follows the global clock. For example, 10.5 s at
						// 44100 Hz is 463050 samples; modulo 441000 this is 22050, so the clip
						// starts half a second in.
						layer.audioA.timeSamples = GetTimeSamples(layer.audioA.clip, layer.samples);
					} else {
						layer.audioA.Stop();
					}
					
					layer.UpdateVolume(masterMusicVolume);
				}
			}
		}
	}
	
	protected override void Awake() {
		
		Instance = this;
		
		// Low-quality path: the layered system is skipped and one clip loops on a single source.
		if (requiredQuality == QualitySettingsManager.Quality.HIGH && QualitySettingsManager.GetQuality() == QualitySettingsManager.Quality.LOW) {
			
			requiredQualityNotMet = true;
			
			AudioClip cLowQualityMusic = null;
			MasterCrossfaderTrigger[] triggers = gameObject.GetComponentsInChildren<MasterCrossfaderTrigger>();
			// The first trigger that has any layers supplies the fallback clip. Every trigger
			// GameObject is destroyed, so no crossfade can start later.
			foreach(MasterCrossfaderTrigger trigger in triggers) {
				// trigger to music
				if (cLowQualityMusic == null && trigger.layers.Length > 0) {
					cLowQualityMusic = trigger.layers[0].audioClip;
				}
				
				// destroy trigger
				Destroy(trigger.gameObject);
				
			}
			
			// if low quality music is null, use music speciffied in trigger
			if (lowQualityMusic == null) lowQualityMusic = cLowQualityMusic;
			
			if (lowQualityMusic != null) {
				
				GameObject instance = new GameObject( "AudioLOW");
				instance.transform.parent = this.transform;
				instance.transform.localPosition = Vector3.zero;
				
				lowQualitySource = instance.AddComponent<AudioSource>();
				lowQualitySource.loop = true;
				lowQualitySource.playOnAwake = true;
				UpdateAudioSourceParams(lowQualitySource);
				lowQualitySource.clip = lowQualityMusic;
				// OnMasterMusicVolumeChanged recomputes this same product when the setting
				// changes.
				lowQualitySource.volume = audioParams.volume * SaveManager.masterMusicVolume;
				lowQualitySource.Play();
				
			}
			
			// Returning here skips base.Awake and the per-layer sources. Update then exits at once
			// because requiredQualityNotMet is set.
			return;
		}
		
		doCrossFade = true;
		if (masterVolumeInited) masterMusicVolume = SaveManager.masterMusicVolume;
		
		doCrossFade = false;
		
		base.Awake();
		
		_transform = transform;
		
		
		if (layers != null) {
			// Each non-null layer gets two child sources, AudioA and AudioB, named with its index.
			// Both start with the layer's clip and loop, but do not play on awake.
			for (int i=0; i<layers.Length; i++) {
				CrossfadeLayer layer = layers[i];
				if (layer == null) continue;
				
				string iStr = i.ToString();
				
				GameObject instanceA = new GameObject( "AudioA"+ iStr );
				instanceA.transform.parent = _transform;
				instanceA.transform.localPosition = Vector3.zero;
				
				layer.audioA = instanceA.AddComponent<AudioSource>();
				layer.audioA.clip = layer.audioClip;
				layer.audioA.loop = true;
				layer.audioA.playOnAwake = false;
				UpdateAudioSourceParams(layer.audioA);
				
				GameObject instanceB = new GameObject( "AudioB"+ iStr );
				instanceB.transform.parent = _transform;
				instanceB.transform.localPosition = Vector3.zero;
				
				layer.audioB = instanceB.AddComponent<AudioSource>();
				layer.audioB.clip = layer.audioClip;
				layer.audioB.loop = true;
				layer.audioB.playOnAwake = false;
				UpdateAudioSourceParams(layer.audioB);
				
				
			}
		}
	}
	

	private void Update() {
		
		if (requiredQualityNotMet) return;
		
		if (masterMusicVolume == -1f) {
			masterMusicVolume = SaveManager.masterMusicVolume;
			masterVolumeInited = true;
		}
		
		if (!doCrossFade) return;
	
		if (layers != null && targetLayers != null) {
			
			int len = Mathf.Min(layers.Length, targetLayers.Length);
			for (int i=0; i<len; i++) {
				
				CrossfadeLayer layer = layers[i];
				CrossfadeLayer targetLayer = targetLayers[i];
				if (layer == null || targetLayer == null) continue;
				
				if (layer.audioClip != targetLayer.audioClip) {
					
					// Example: at progress 0.5 with the default ease curves, both curves give 0.5,
					// so A plays at half the target volume and B at half the old one.
					if (crossfade < 1f) {
						// crossfade
						layer.volumeA = fadeInCurve.Evaluate(crossfade) * targetLayer.volume * _volume;
						layer.volumeB = fadeOutCurve.Evaluate(crossfade) * layer.volume * _volume;
					} else {
						// At the end, the layer adopts the target's volume, samples and clip,
						// silences B, and the whole crossfade stops.
						layer.volumeA = layer.volume = targetLayer.volume * _volume;
						
						layer.samples = targetLayer.samples;
						
						layer.audioClip = targetLayer.audioClip;
						
						if (!layer.audioA.isPlaying) {
							layer.audioA.Play();
							layer.audioA.timeSamples = GetTimeSamples(layer.audioA.clip, layer.samples);
						}
						
						layer.volumeB = 0f;
						layer.audioB.Stop();
						
						crossfade = 1f;
						doCrossFade = false;
					}
					
				} else if (crossfade < 1f) {
					// Same clip: A's volume moves linearly from the old level to the target level,
					// and B is left as it is.
					layer.volumeA = Mathf.Lerp(layer.volume, targetLayer.volume, crossfade) * _volume;
				} else {
					layer.volumeB = 0f;
					layer.audioB.Stop();
					layer.volumeA = layer.volume = targetLayer.volume * _volume;
					crossfade = 1f;
					doCrossFade = false;
				}
				
				layer.UpdateVolume(masterMusicVolume);
			}
		} 
		
		if (crossfade < 1f) {
			// Progress grows by crossfadeSpeed per second. With 0.5, a crossfade takes about two
			// seconds.
			crossfade += Time.deltaTime * crossfadeSpeed;
		} else {
			// end of crossfade, stop doing that
			crossfade = 1f;
			doCrossFade = false;
		}
	
	
		
	}
	
	private void SwapAudioSources(ref AudioSource A, ref AudioSource B) {
		AudioSource SW = A;
		A = B;
		B = SW;
	}
	
	private int GetTimeSamples(AudioClip clip, int samples) {
		
		// A null clip or a zero sample count gives position 0, so the modulo below never divides
		// by zero.
		if (clip == null) return 0;
		
		if (samples == 0) {
			Debug.LogWarning(clip.name.ToString() + " Recalculate Samples! cannot be zero!");
			return 0;
		}
		
		return Mathf.RoundToInt(Time.realtimeSinceStartup * clip.frequency) % samples;
	} 
	
	private void OnMasterMusicVolumeChanged() {
		
		masterMusicVolume = SaveManager.masterMusicVolume;
		
		if (requiredQualityNotMet) {
			if (lowQualitySource != null) lowQualitySource.volume = audioParams.volume * masterMusicVolume;
			return;
		}
		
		// Every layer's sources are re-scaled at once, even when no crossfade is running.
		foreach(CrossfadeLayer crossfadeLayer in layers) {
			
			crossfadeLayer.UpdateVolume(masterMusicVolume);
		}
	}
}
