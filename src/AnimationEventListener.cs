/*
 * On an animated object: the clips' animation events call OnAnimationEvent with a string, which
 * is passed on to the listeners (e.g. "DOOR_HIT_GROUND", "BOSS_JUMP_IMPACT").
 */
using UnityEngine;

public delegate void onAnimationEventHandler(string info);

public class AnimationEventListener : MonoBehaviour
{
	public event onAnimationEventHandler onAnimationEvent;

	public void OnAnimationEvent(string info)
	{
		if (onAnimationEvent != null) {
			onAnimationEvent(info);
		}
	}
}
