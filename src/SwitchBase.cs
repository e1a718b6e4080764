/*
 * Base of the switches: start() (called by a subclass on a tap, trigger, collision or timer) starts
 * every effect and raises onSwitchEffectsStarted, once per arming. The switch listens to its
 * effects: when they finish it resets them (resetting) or stays done; when they are reset from
 * anywhere it is ready again. resetManual re-arms it by hand.
 */
using UnityEngine;

public class SwitchBase : MonoBehaviour
{
	public enum Faze { ready, execDelay, executing, done, resetting }

	public EffectBase[] effect;
	public bool resetting = true;
	protected Faze faze = Faze.ready;

	public event onEffectStartEventHandler onSwitchEffectsStarted;

	public virtual void Awake()
	{
		if (effect == null) return;
		foreach (EffectBase a in effect) {
			if (a == null) continue;
			a.onEffectFinished += onEffectFinished;
			a.onEffectRestarted += onEffectRestarted;
		}
	}

	public virtual void OnDestroy()
	{
		if (effect == null) return;
		foreach (EffectBase a in effect) {
			if (a == null) continue;
			a.onEffectFinished -= onEffectFinished;
			a.onEffectRestarted -= onEffectRestarted;
		}
	}

	protected virtual void onEffectFinished(ZEffect e)
	{
		if (resetting) {
			resetEffects();
		} else {
			faze = Faze.done;
		}
	}

	protected virtual void onEffectRestarted(ZEffect e)
	{
		faze = Faze.ready;
	}

	protected virtual void start()
	{
		if (faze == Faze.ready) {
			execute();
		}
	}

	// Starts the effects and tells the listeners; with no effect to report back, the switch finishes at once.
	protected void execute()
	{
		faze = Faze.executing;
		bool any = false;
		if (effect != null) {
			foreach (EffectBase a in effect) {
				if (a == null) continue;
				any = true;
				a.effectStart();
			}
		}
		if (onSwitchEffectsStarted != null) {
			onSwitchEffectsStarted(effect != null && effect.Length > 0 ? effect[0] : null);
		}
		if (!any && faze == Faze.executing) {
			onEffectFinished(null);
		}
	}

	public void resetEffects()
	{
		faze = Faze.ready;
		if (effect == null) return;
		foreach (EffectBase a in effect) {
			if (a != null) a.effectReset();
		}
	}

	public void resetManual(bool withEffects = false)
	{
		faze = Faze.ready;
		if (withEffects) {
			resetEffects();
		}
	}
}
