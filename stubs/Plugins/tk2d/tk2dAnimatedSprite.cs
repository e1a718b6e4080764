// Stand-in for 2D Toolkit: a sprite that plays the clips of its animation library, advancing the frames in Update
// and calling animationCompleteDelegate when a clip that does not loop has played its frames.
using System;
using UnityEngine;

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

	public tk2dSpriteAnimation anim;
	/// The clip that Play() starts.
	public int clipId;
	public AnimationCompleteDelegate animationCompleteDelegate;

	tk2dSpriteAnimationClip playing;
	float clipTime;

	public void Play() { Play(clipId); }

	public void Play(string name) { Play(anim.GetClipIdByName(name)); }

	public void Play(int id)
	{
		if (id < 0 || id >= anim.clips.Length)
			return;
		clipId = id;
		playing = anim.clips[id];
		clipTime = 0f;
		ShowFrame(0);
	}

	void Update()
	{
		if (playing == null)
			return;
		clipTime += Time.deltaTime * playing.fps;
		int frame = (int)clipTime, count = playing.frames.Length;
		if (playing.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
			ShowFrame(frame % Mathf.Max(1, count));
		else if (frame < count)
			ShowFrame(frame);
		else {
			ShowFrame(count - 1);
			playing = null;
			if (animationCompleteDelegate != null)
				animationCompleteDelegate(this, clipId);
		}
	}

	void ShowFrame(int frame)
	{
		if (frame >= 0 && frame < playing.frames.Length)
			spriteId = playing.frames[frame].spriteId;
	}
}

// An asset: kept by reference when a sprite is instantiated.
public class tk2dSpriteAnimation : UnityEngine.Object
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public int GetClipIdByName(string name)
	{
		return Array.FindIndex(clips, c => c.name == name);
	}
}

[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once }

	public string name;
	public float fps = 30f;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public WrapMode wrapMode = WrapMode.Loop;
}

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public int spriteId;
}
