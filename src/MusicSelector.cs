/*
 * Picks a random track on Awake and fades it in, then fades it out and stops it when a menu
 * transition starts its OUT phase. Volume is the curve value times volume times the slot's music
 * volume setting.
 */
using UnityEngine;

public class MusicSelector : MonoBehaviour {
	
	public AudioClip[] musicTracks;
	
	public AnimationCurve fadeInCurve = AnimationCurve.EaseInOut(0f,0f,1f,1f);
	public AnimationCurve fadeOutCurve = AnimationCurve.EaseInOut(0f,1f,1f,0f);
	public float speed = 0.5f;
	
	private AudioSource source;
	private AnimationCurve fadeCurve;
	
	public float volume = 0.5f;
	
	/// <summary>
	/// -1 means no fade has started. Otherwise it is progress from 0 to 1, and it stays at 1 after
	/// a fade ends.
	/// </summary>
	private float fading = -1f;
	
	private void Awake() {
		source = gameObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.loop = true;
		source.Stop();
		source.panLevel = 0f;
		source.volume= 0f;
		
		if (musicTracks.Length > 0) FadeIn(musicTracks[Random.Range(0, musicTracks.Length)]);
	}
	
	private void FadeIn(AudioClip c) {
		source.clip = c;
		fading = 0f;
		fadeCurve = fadeInCurve;
		source.volume = 0f;
		source.Play();
	}
	
	private void FadeOut() {
		
		fading = 0f;
		fadeCurve = fadeOutCurve;
		// The fade-out starts from full level, whatever volume the fade-in had reached.
		source.volume = 1f*volume* SaveManager.GetCurrentSlot().settings.musicVolume;
	}
	
	private void Update() {
		if (fading >= 0f) {
			// speed acts as a duration: with 0.5, a fade takes half a second.
			fading+= Time.deltaTime / speed;
			fading = Mathf.Clamp(fading, 0f, 1f);
			source.volume = fadeCurve.Evaluate(fading)*volume* SaveManager.GetCurrentSlot().settings.musicVolume;
			
			// Only a finished fade-out stops playback. A finished fade-in keeps the track at the
			// curve's end value.
			if (fading >= 1f && fadeCurve == fadeOutCurve) {
				source.Stop();
			}
		}
	}

	private void OnEnable() {
		
		MenuTransition.OnStartHandler+= OnTransitionStarted;
	}

	private void OnDisable() {
		
		MenuTransition.OnStartHandler-= OnTransitionStarted;
	}
	
	
	void OnTransitionStarted(MenuTransition.TransitionState state) {
		
		if (state == MenuTransition.TransitionState.OUT) {
			FadeOut();
		}
	}
}
