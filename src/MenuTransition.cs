/*
 * The classic fade to and from black over a camera (the HUD camera in levels, the menu camera in
 * menus). OnStartHandler hears each start, isPlaying holds while one runs, and the callback comes
 * when it ends. The fade runs in real time, so it also plays with Time.timeScale at 0. An OUT fade
 * leaves no cover behind: callers keep the screen dark with blackScreen.
 */
using UnityEngine;

public class MenuTransition {

	public enum TransitionState {
		IN,
		OUT
	}

	public delegate void OnCompleteDelegate();
	public delegate void OnStartDelegate(TransitionState state);

	public const float DURATION = 1f;

	public static OnStartDelegate OnStartHandler;

	public static GameObject blackScreen;

	private static ScreenTransitionControl current;

	public static bool isPlaying{
		get{
			return current != null;
		}
	}

	public static void CreateTransition(TransitionState state, Camera camera, OnCompleteDelegate onComplete){
		CreateTransition(state, camera, DURATION, onComplete);
	}

	public static void CreateTransition(TransitionState state, Camera camera, float duration, OnCompleteDelegate onComplete){
		ScreenTransitionControl.Stop(current);
		current = ScreenTransitionControl.Fade(camera, state == TransitionState.OUT, duration, delegate(){
			current = null;
			if(onComplete != null)
				onComplete();
		});
		if(OnStartHandler != null)
			OnStartHandler(state);
	}

}
