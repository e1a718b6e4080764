/*
 * Plays the character's movement sounds each frame from the motor's state. A latch plays the jump
 * sound once per jump hold. The landing sound plays on touchdown, loudness from the fall speed, at
 * most once per 0.25 s. The plain or bubble walk loop is started or stopped depending on bubble
 * state and horizontal speed.
 */
using UnityEngine;

public class MimpiJumpAudioSource : MonoBehaviour {
	
	public EffectAudio 			mimpiWalk;
	public EffectAudio 			mimpiWalkBubble;
	public EffectAudio 			mimpiJumped;
	public EffectAudio 			mimpiJumpedBubble;
	public EffectAudio 			mimpiGrounded;
	public EffectAudio 			mimpiDiedShuffle;
	
	public MimpiMotorRigid		motor;
	
	public Mimpi						mimpi;
	
	/// <summary>
	/// Latch set when jump is held and cleared on release, so holding jump plays the sound only
	/// once.
	/// </summary>
	private bool				jumped;
	private bool				grounded;

	public AudioParams			audioParamsSmrt	= AudioParams.Default2D;
	
	public float				speed = 10f;
	
	/// <summary>
	/// Cooldown in seconds, counted down each frame, that blocks repeated landing sounds.
	/// </summary>
	private float				lastTimeMimpiGrounded	= 0f;
	/// <summary>
	/// Vertical speed recorded on the last airborne frame. It is cleared after a landing sound.
	/// </summary>
	private float				lastMimpiVelocityY;
	
	private void OnEnable() {
		Mimpi.MimpiDiedHandler+= MimpiDied;
	}

	private void OnDisable() {
		Mimpi.MimpiDiedHandler-= MimpiDied;
	}
	
	void MimpiDied() {
		
		if (mimpiDiedShuffle != null) {
			mimpiDiedShuffle.audioParams = audioParamsSmrt;
			mimpiDiedShuffle.Play();
		}
	}
	
	void Update() {
		
		if (lastTimeMimpiGrounded > 0f) lastTimeMimpiGrounded-= Time.deltaTime;
		
		bool walking = false;
		bool walkingBubble = false;
		
		if (motor != null && mimpi != null && !mimpi.dying) {
			if (motor.holdJump) {
				if (!jumped) {
					
					if (mimpi.bubble.isOn) {
						if (mimpiJumpedBubble != null) mimpiJumpedBubble.Play();
					}
					else if (mimpiJumped != null) mimpiJumped.Play();
					
					grounded = false;
					jumped = true;
				}
			} else {
				jumped = false;
			}
			
			if (mimpi.bubble.isOn && Mathf.Abs(motor.velocity.x) > 0.1f) walkingBubble = true;
			
			if (motor.grounded) {
				
				if (Mathf.Abs(motor.velocity.x) > 0.1f) walking = true;

				if (!grounded && !jumped) {
					
					// Example: landing at vertical speed 3 plays at volume 0.6. Speeds of 1 or
					// less make no sound, and a held jump suppresses it.
					if (mimpiGrounded != null && lastTimeMimpiGrounded <= 0f && lastMimpiVelocityY > 1f) {
						lastTimeMimpiGrounded = 0.25f;
						mimpiGrounded.volume = lastMimpiVelocityY / 5f;
						mimpiGrounded.Play();
						lastMimpiVelocityY = 0f;
					}
					
					grounded = true;
				}
			} else {
				grounded = false;
				lastMimpiVelocityY = Mathf.Abs(motor.velocity.y);
			}
		}
		
		// When the motor is missing or Mimpi is dying, walking stays false, so the code below
		// stops any walk loop.
		if (mimpi == null) return;
		
		if (!mimpi.bubble.isOn) {
			if (mimpiWalkBubble != null && mimpiWalkBubble.isPlaying) mimpiWalkBubble.Stop();
			if (mimpiWalk != null && mimpiWalk.isPlaying != walking) {
				if (walking) mimpiWalk.Play();
				else mimpiWalk.Stop();
			}
		} else {
			if (mimpiWalk != null && mimpiWalk.isPlaying) mimpiWalk.Stop();
			if (mimpiWalkBubble != null && mimpiWalkBubble.isPlaying != walkingBubble) {
				if (walkingBubble) mimpiWalkBubble.Play();
				else mimpiWalkBubble.Stop();
			}
		}
	}
}
