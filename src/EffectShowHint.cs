/*
 * On start, spawns a bubble at bubbleOffset as a child and shows one image after another inside
 * it, switching every imageDuration. Once bubbleDuration has passed, both are destroyed. Starting
 * again while the bubble is shown restarts the timer and reuses the bubble. Reset does not hide
 * it.
 */
using UnityEngine;

using System.Collections.Generic;

public class EffectShowHint : EffectBase 
{
	public GameObject bubble;
	public float bubbleDuration = 4;
	public Vector3 bubbleOffset = new Vector3(1, 1, 0);

	public List<GameObject> images;
	public float imageDuration = 1;
	/// <summary>
	/// A slightly lower z than the bubble, so the image sits apart from it in depth.
	/// </summary>
	protected Vector3 imageOffset = new Vector3(0, 0, -0.01f);
	
	protected GameObject spawnedBubble = null;
	protected GameObject spawnedImage = null;
	
	/// <summary>
	/// Until the first start, Update does nothing because no bubble exists.
	/// </summary>
	protected float timerStarted = -Mathf.Infinity;
	protected int prevIndex = -1;
	
	public override void  effectStart ()
	{
		ShowBubble();
		callOnEffectStarted();
		callOnEffectFinished();
	}
	
	public override void  effectReset ()
	{
		callOnEffectRestarting();
		callOnEffectRestarted();
	}
	
	public void Update()
	{
		if (spawnedBubble != null)
		{
			if (Time.time > timerStarted + bubbleDuration)
			{
				HideBubble ();
			}
			else
			{
				// E.g. 2.5 s in with imageDuration 1 gives index 2; indices past the list wrap in
				// ShowImage.
				ShowImage ((int)((Time.time - timerStarted) / imageDuration));
			}
		}
	}
	
	private void ShowBubble()
	{
		timerStarted = Time.time;
		
		if (spawnedBubble == null)
		{
			spawnedBubble = Instantiate (bubble, gameObject.transform.position + bubbleOffset, Quaternion.identity) as GameObject;
			spawnedBubble.transform.parent = transform;
			spawnedBubble.transform.localScale = Vector3.one;
		}

		// If image 0 is already showing, it is kept rather than spawned again.
		ShowImage (0);
	}
	
	private void HideBubble()
	{
		DestroyAndReset (ref spawnedBubble);
		DestroyAndReset(ref spawnedImage);
		// Clearing prevIndex makes the next ShowImage(0) spawn a fresh image.
		prevIndex = -1;
	}
	
	private void ShowImage(int index)
	{
		if (images.Count == 0)
			return;
		
		// E.g. with three images, 4 becomes 1. A negative remainder is shifted up so it still
		// indexes the list.
		index %= images.Count;
		
		if (index < 0)
			index += images.Count;
		
		// A new image is spawned only when the index changes, so at most one image object exists
		// at a time.
		if (index != prevIndex)
		{
			DestroyAndReset (ref spawnedImage);
			spawnedImage = Instantiate(images[index], gameObject.transform.position + bubbleOffset + imageOffset , Quaternion.identity) as GameObject;
			spawnedImage.transform.parent = transform;
			spawnedImage.transform.localScale = Vector3.one;
			
			prevIndex = index;
		}
	}
	
	private void DestroyAndReset(ref GameObject o)
	{
		if (o != null)
		{
			Destroy (o);
			o = null;
		}
	}
}
