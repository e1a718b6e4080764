/*
 * Turns on a Player-tagged Mimpi's bubble when it enters this trigger, first playing the optional
 * sound.
 */
using UnityEngine;

public class BubbleActivator : MonoBehaviour
{
	public EffectAudio audioClip = null;
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player") { // it is Mimpi
			Mimpi mimpi = other.gameObject.GetComponent<Mimpi>();
			if(mimpi != null) {
				if (audioClip != null) {
					audioClip.Play(null);
				}
				BubbleController bubble = mimpi.bubble;
				if (bubble != null)
				{
					bubble.turnOn();
				}
			}
		}

	}
}
