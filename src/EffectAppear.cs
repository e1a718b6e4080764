/*
 * Hides tgt on Awake and on reset, and shows it on effect start. After showing it, active clouds
 * without Unity's "(Clone)" suffix are hidden again when their parent holds a CloudPuzzleManager
 * on itself or below, so only the puzzle's copies appear.
 */
using UnityEngine;

public class EffectAppear : EffectBase
{
	public GameObject tgt;

	void Awake()
	{
		reset();
	}

	public override void effectStart()
	{
		callOnEffectStarted();
		tgt.SetActive(true);

        CloudController[] clouds = tgt.GetComponentsInChildren<CloudController>();
        foreach (CloudController cloud in clouds)
        {
            if (!cloud.name.Contains("(Clone)") && cloud.transform.parent.GetComponentInChildren<CloudPuzzleManager>() != null)
            {
                cloud.gameObject.SetActive(false);
            }
        }

		callOnEffectFinished();
	}

	public override void effectReset()
	{
		callOnEffectRestarting();
		reset();
		callOnEffectRestarted();
	}
	
	private void reset()
	{
		tgt.SetActive(false);
	}
}
