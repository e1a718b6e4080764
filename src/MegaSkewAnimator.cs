/*
 * Sets a MegaSkew's amount each frame from a curve sampled at the playback position of
 * _animation's default clip, read normalized or in seconds. With the default linear curve, a
 * normalized time of 0.25 gives an amount of 0.25.
 */
using UnityEngine;

public class MegaSkewAnimator : MonoBehaviour
{
    public MegaSkew megaSkew;

    public Animation _animation;

    public bool animateAmount;
    public AnimationCurve amount = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    public bool normalizedTime = true;

    /// <summary>
    /// float.MinValue forces a write on the first update.
    /// </summary>
    float lastProgress = float.MinValue;

    private void Start()
    {
        UpdateProgress();
    }

    void Update()
    {
        UpdateProgress();
    }

    private void UpdateProgress()
    {
        float progress = 0f;
        if (normalizedTime == true)
        {
            progress = _animation[_animation.clip.name].normalizedTime;
        }
        else
        {
            progress = _animation[_animation.clip.name].time;
        }
        if (lastProgress != progress)
        {
            if (animateAmount == true)
            {
                megaSkew.amount = amount.Evaluate(progress);
            }
        }
        lastProgress = progress;
    }
}
