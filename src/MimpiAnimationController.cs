/*
 * Plays the hero's animation on a 2D Toolkit sprite and, when a skin is loaded, mirrors it on a 3D
 * skin model. setActivity turns an activity into a sprite clip name, and PlayAnimation maps that
 * name to one or more skin clips. A lock keeps non-interruptable clips playing until the sprite
 * reports completion. ChangeSkin swaps the skin prefab under skinHolder and replays the current
 * animation on it. setDirection flips the sprite, skin and bubble horizontally.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MimpiAnimationController : MonoBehaviour {
	public static MimpiAnimationController Instance;
	public enum activity {
		stand = 0,
		swim = 1,
		idle = 2,
		bubble_jump = 3,
		bubble_hit = 4,
		walk = 5,
		jump_vert_up = 6,
		jump_vert_down = 7,
		jump_hor_up = 8,
		jump_hor_down = 9,
		piss = 10,
		bark = 11,
		cutScenePark = 12,
		cutSceneMolo = 13
	}
	
	public enum dirs {
		left = 1,
		right = 2
	}
	
	[HideInInspector][System.NonSerialized]
	public int skinUID = -1;
	[HideInInspector][System.NonSerialized]
	public string[] animNames = new string[14];
	[HideInInspector][System.NonSerialized]
	public Animation skinAnimation;

	public GameObject skinHolder;
	
	public dirs dir = dirs.right;
	
	public bool locked = false;
	
	public tk2dAnimatedSprite sprite;
	public GameObject bubble;
	
	public bool moves = false;
	
	public string curAnim;

	private GameObject skinInstance;
	private static Dictionary<string, int> nn;
	
	public void Awake() {
		Instance = this;
		
		animNames[0] = "stand";
		animNames[1] = "idle_notongue_loop";
		animNames[2] = "idle_tongue_full";
		animNames[3] = "jump_bubble";
		animNames[4] = "hit_sitting";
		animNames[5] = "walk";
		animNames[6] = "jump_vert_up";
		animNames[7] = "jump_vert_down";
		animNames[8] = "jump_hor_up";
		animNames[9] = "jump_hor_down";
		animNames[10] = "piss";
		animNames[11] = "bark_standing";
		animNames[12] = "cutscene_park";
		animNames[13] = "cutscene_molo";

		sprite.animationCompleteDelegate = AnimationCompleteDelegate;

		// Loading the skin waits for the end of the first frame, after Awake has finished.
		StartCoroutine( CreateSkin() );
	}

	IEnumerator CreateSkin()
	{
		yield return new WaitForEndOfFrame();
		ChangeSkin(SaveManager.GetCurrentSlot().activeSkinUID);
	}

	void OnDestroy() {
		Instance = null;
	}
	
	public void setDirection(dirs newDir){
		
		if(dir != newDir) {
			dir = newDir;
			
			rotateSprite();
			rotateBubble();
		}
	}
	
	

	/// <summary>
	/// skinUID starts at -1, so the first call always loads. An unknown uid falls back to the item
	/// at index 0. Replaying curAnim afterwards puts the new skin in the same pose as the sprite.
	/// </summary>
	public void ChangeSkin(int uid)
	{
		if (uid == skinUID){
			return;
		}

		SkinData sd = GameData.data.skinManager.GetItem(uid);

		if (sd == null){//doesn't exist!

			sd = GameData.data.skinManager.GetItemByIndex(0);
		}

		skinUID = sd.UID;
		SkinControlGUI.skinPath = sd.skinPrefab;

		InstantiateSkin();
		rotateSprite();

		PlayAnimation(curAnim);
	}
	
	
	protected void InstantiateSkin()
	{
		DestroySkin();
		
		if (SkinControlGUI.skinPrefab == null)
		{
			return;
		}
		
		skinInstance = (GameObject)GameObject.Instantiate(SkinControlGUI.skinPrefab);
		// The instance stays inactive while it is reparented, reset to the holder's origin and
		// moved onto skinHolder's layer with all its children. Stopping its Animation keeps any
		// default clip from playing before PlayAnimation chooses one.
		skinInstance.active = false;
		skinInstance.transform.parent = skinHolder.transform;
		skinInstance.transform.localPosition = Vector3.zero;
		skinInstance.transform.localEulerAngles = Vector3.zero;
		skinInstance.transform.localScale = Vector3.one;
		skinAnimation = skinInstance.GetComponent<Animation>();
		skinAnimation.Stop();
		Transform[] trs = skinInstance.GetComponentsInChildren<Transform>();
		foreach (Transform t in trs){
			t.gameObject.layer = skinHolder.layer;
		}
		skinInstance.active = true;
	}
	
	protected void DestroySkin()
	{
		// Cleared first, so PlayClip does nothing even if there was no instance to destroy.
		skinAnimation = null;
		if (skinInstance == null)
		{
			return;
		}
		skinInstance.transform.parent = null;
		GameObject.DestroyImmediate(skinInstance);
		skinInstance = null;
	}
	
	public void setActivity(activity a, bool force = false, bool interuptable = true){
		
		string newAnimName = animNames[(int)a];
		
		setAnim(newAnimName, force, interuptable);
	}
	
	protected void setAnim(string animName, bool force, bool interuptable){
		
		// Parsed as (name differs and not locked) or force. A forced call replays even the same or
		// a locked clip. Non-interruptable clips set locked until AnimationCompleteDelegate clears
		// it.
		if(curAnim != animName && !locked || force) {
			// for animation / sound syncing script
			PlayAnimation(animName);
			int id = sprite.anim.GetClipIdByName(animName);
			if (id != -1){
				sprite.Play(id);
			}
			
			curAnim = animName;
			locked = !interuptable;
		}
	}
	
	//flip Mimpi
	private void rotateSprite(){
		
		Vector3 currScale = sprite.scale;
		// Absolute values let dir set the sign rather than toggle it, so repeated calls give the
		// same result.
		float x = Mathf.Abs(currScale.x);
		
		Vector3 localPos = sprite.transform.localPosition;
		float posX = Mathf.Abs(localPos.x);
		
		if(dir == dirs.right) {	
			currScale.x = x;
			localPos.x = posX;
		} else {
			currScale.x = -x;
			localPos.x = -posX;
		}
		sprite.scale = currScale;
		sprite.transform.localPosition = localPos;
		
		//flip skin if present
		if(skinAnimation != null) {
			
			Vector3 currSkModelScale = skinHolder.transform.localScale;
			
			Vector3 skModelPos = skinHolder.transform.localPosition;
			
			if(dir == dirs.right) {	
				skinHolder.transform.localScale = new Vector3(1f, currSkModelScale.y, currSkModelScale.z);
				skinHolder.transform.localPosition = new Vector3( Mathf.Abs(skModelPos.x), skModelPos.y, skModelPos.z );
			} else {
				skinHolder.transform.localScale = new Vector3(-1f, currSkModelScale.y, currSkModelScale.z);
				skinHolder.transform.localPosition = new Vector3( -Mathf.Abs(skModelPos.x), skModelPos.y, skModelPos.z );
			}
		
		}
		
	}
	
	 
	
	protected void PlayClip(string animName, float speed, bool queued)
	{
		if (skinAnimation == null){
			return;
		}
		
		// Sets the speed only on states whose name matches. A non-queued play cross-fades in 0.1 s
		// and stops everything else; a queued one fades in over 0.2 s after the current clips
		// complete.
		foreach (AnimationState state in skinAnimation)
		{	
			if(state == null) continue;
			if(state.name != animName) continue;
			state.speed = speed;
		}
		if( !queued ) {
			skinAnimation.CrossFade(animName, 0.1f, PlayMode.StopAll);
		}else {
			skinAnimation.CrossFadeQueued(animName, 0.2f, QueueMode.CompleteOthers);
		}
	
	}
	
	protected void PlayClip(string animName){
		PlayClip(animName, 1.0f, false);
	}
	
	protected void PlayClip(string animName, float speed){
		PlayClip(animName, speed, false);
	}
	
	protected void PlayAnimation(string animName) {
		if (skinAnimation == null){
			return;
		}

		// The idle cases queue a start clip followed by looping clips. bark_standing, and any
		// unlisted name, leave the skin animation unchanged.
		switch(animName) {
			case "stand":
				PlayClip("Stand", 1.0f);
				break;
			case "idle_notongue_loop":
				PlayClip("IdleSedStart", 1.0f);
				PlayClip("IdleSedLoop", 0.5f, true);
				
				break;
			case "idle_tongue_full":
	
				PlayClip("IdleSedStart", 1.0f);
				PlayClip("IdleSedJazyk", 1.0f, true);
				PlayClip("IdleSedLoopJazyk", 0.6f, true);
				
				break;
			case "jump_bubble":
				PlayClip("JumpBubble");
				break;
			case "hit_sitting":
				PlayClip("JumpBubble");
				break;
			case "walk":
				PlayClip("Walk", 1.5f);
				break;
			case "jump_vert_up":
				PlayClip("JumpVertUp");
				break;
			case "jump_vert_down":
				PlayClip("JumpVertDown");
				break;
			case "jump_hor_up":
				PlayClip("JumpHorUp");
				break;
			case "jump_hor_down":
				PlayClip("JumpHorDown");
				break;
			case "piss":
				PlayClip("Checkpoint");
				break;
			case "bark_standing":
				break;
			case "cutscene_park":
				PlayClip("CutScenePark");
				break;
			case "cutscene_molo":
				PlayClip("CutSceneMolo");
				break;
		}
	}
	
	//flip bubble
	private void rotateBubble(){
		
		Vector3 localPos = bubble.transform.localPosition;
		float posX = Mathf.Abs(localPos.x);
		
		if(dir == dirs.right) {	
			localPos.x = posX;
		} else {
			localPos.x = -posX;
		}
		bubble.transform.localPosition = localPos;
	}
	
	private void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
	{
	}
	
	private void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {
		
		// Fires when a sprite clip ends and releases a lock set by a non-interruptable
		// setActivity.
		locked = false;

	}
}
