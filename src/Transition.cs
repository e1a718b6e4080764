/*
 * Counts time forward while playing, reports progress as a 0 to 1 fraction of duration to an
 * update callback, and fires a completion callback once. The owner must call Update with a time
 * step every frame.
 */
using UnityEngine;

// Simple timer to run delegate methods at a certain time interval

public class Transition {
	
	public delegate void OnTransitionCompleteDelegate();
	public delegate void OnTransitionUpdateDelegate(float progress);
	
	public OnTransitionCompleteDelegate OnTransitionCompleteHandler;
	public OnTransitionUpdateDelegate OnTransitionUpdateHandler;
	
	
	public float duration;
	
	protected float _progress;
	
	protected bool _isPlaying = false;
	
	public Transition(float duration, bool autoPlay)
	{
		this.duration = duration;
		this._progress = 0;
		
		if(autoPlay)
		{
			_isPlaying = true;
		}
		else
		{
			_isPlaying = false;
		}
	}
	
	public float progress
	{
		get 
		{ 
			// A zero or negative duration always reads as 0; otherwise, for example, 1.5 out of 2
			// gives 0.75.
			if(duration > 0)
			{
				return Mathf.Clamp01(_progress / duration);
			}
			else
			{
				return 0;
			}
		}
		set 
		{		
			_progress = Mathf.Clamp01(value) * duration;
		}
	}
	
	public bool isPlaying
	{
		get { return _isPlaying; }
	}


	public void Update (float deltaTime) 
	{
		if(!_isPlaying)
		{
			return;
		}
		
		// Completion fires on the first Update after progress passes duration, and the update
		// callback then receives 1.
		if(_progress > duration)
		{
			_progress = duration;
			_isPlaying = false;
			
			if(OnTransitionCompleteHandler != null)
			{
				OnTransitionCompleteHandler();
			}
		}
		else
		{
			_progress += deltaTime;
		}
		
		
		if(OnTransitionUpdateHandler != null)
		{
			OnTransitionUpdateHandler(progress);
		}
	
	}
	
	public void Play()
	{
		this._progress = 0;
		this._isPlaying = true;
	}
	
	public void Play(float time)
	{
		// Here time is in the same units as duration, not a fraction.
		this._progress = time;
		this._isPlaying = true;
	}
	
	public void Stop()
	{
		this._isPlaying = false;
		this._progress = 0f;
	}
	
	public void Pause()
	{
		this._isPlaying = !_isPlaying;
	}
}
