/*
 * A switch whose effects start delay seconds after start() (at once when delay is 0).
 */
using UnityEngine;

public class SwitchTimed : SwitchBase
{
	public float delay;
	protected float timerStarted;

	protected override void start()
	{
		if (faze != Faze.ready) return;
		if (delay > 0) {
			timerStarted = Time.time;
			faze = Faze.execDelay;
		} else {
			execute();
		}
	}

	public virtual void Update()
	{
		if (faze == Faze.execDelay && timerStarted + delay <= Time.time) {
			execute();
		}
	}
}
