/*
 * Drives the bubble that shields the hero: its visibility, its collider, its wound state and its
 * sprite animation. Mimpi calls colide on a first hit, which starts a healing timer. While the
 * timer runs, Update pulses the sprite colour between baseColor and damageColor. breakBubble plays
 * the break animation and pop sound, but only while the bubble is on. turnOn and turnOff switch
 * the renderer, collider and flags together, so these stay in step.
 */
using UnityEngine;

public class BubbleController : MonoBehaviour {
	
	public bool wounded = false;
	protected MeshRenderer bRenderer;
	public SphereCollider bCollider;
	public Animation hitAnim;
	protected tk2dAnimatedSprite sprite;
	public bool startOn;
	public bool isColliding;
	public Color damageColor;
	protected Color baseColor;
	protected float collisionTime;
	public AudioParams audioParams = AudioParams.Default2D;
	public EffectAudio woundedAudioSource;
	public EffectAudio popAudioSource;
	public float healingTime = 3f;
	public float period = 3f;
	public float immortalityTimeout = 0.5f;
	public bool isOn;
		
	//this runs once at creation so BubbleController is able to initialize
	public void Awake(){
		//if bubble renderer is missing find it
		if(bRenderer==null)bRenderer = hitAnim.gameObject.GetComponent<MeshRenderer>();
		
		if(sprite==null)sprite = hitAnim.gameObject.GetComponent<tk2dAnimatedSprite>();
		
		baseColor = sprite.color;
						
		if(startOn)turnOn();
		else turnOff();
	}


	void Update () {
		if (wounded) {
			// t is the fraction of healingTime that has passed, and r is a cosine mapped into
			// 0..1. With the defaults of 3 and 3, r is 1 at the hit (full damageColor), 0.75 after
			// 1.5 s and 0.25 after 3 s. After that the bubble heals and snaps back to baseColor.
			float t = (Time.time - collisionTime) / healingTime;
			float r = Mathf.Cos( (t)*2*Mathf.PI / period)/2 + 0.5f;
			setSpriteColor( r );
			if (collisionTime + healingTime < Time.time) {
				wounded = false;
				resetSprite();
			}
		}
	}
	protected void setSpriteColor(float t){
		Color c = Color.Lerp(baseColor, damageColor, t);
		sprite.color = c;
	}
	
	public void resetSprite() {
		sprite.Play("bubble");
		setSpriteColor(0f);
		wounded = false;
	}
		
	public void turnOn() {
		bRenderer.enabled = true;
		bCollider.enabled = true;
		isOn = true;
		wounded = false;
		resetSprite();
		sprite.Play("bubble");
	}
	
	public void turnOff() {
		bRenderer.enabled = false;
		bCollider.enabled = false;
		isOn = false;
		wounded = false;
		isColliding = false;
		sprite.Play("bubble");
	}
	
	public void playBubbleBreak(){
		sprite.Play("break");
	}
	
	public void breakBubble(){
		wounded = true;
		isColliding = true;
		if(isOn){
			if(popAudioSource!=null){
				popAudioSource.audioParams = audioParams;
				popAudioSource.Play(null);
			}
			playBubbleBreak();			
		}
		
	}
	
	public void colide() {
		hitAnim.Play();
		collisionTime = Time.fixedTime;
		wounded = true;
		isColliding = true;
		if(woundedAudioSource!=null){
				woundedAudioSource.audioParams = audioParams;
				woundedAudioSource.Play(null);
		}
	}
	
	public bool isImmortal() {
		// For immortalityTimeout seconds after colide, a further hit cannot count as the second,
		// breaking hit.
		return collisionTime + immortalityTimeout >= Time.fixedTime;
	}
	
}
