/*
 * Drives a LineBillboardRenderer's minClamp and maxClamp from curves. The curves are sampled every
 * frame at the playback position of _animation's default clip, read either as normalized time or
 * in seconds. Each clamp is written only when its animate flag is set and the position has changed
 * since the last frame. With the default linear curve, a normalized time of 0.5 gives a clamp of
 * 0.5.
 */
using UnityEngine;

public class LineBillboardAnimator : MonoBehaviour
{
    public LineBillboardRenderer lineBillboardRenderer;

    public Animation _animation;

    public bool animateMinClamp;
    public AnimationCurve minClamp = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public bool animateMaxClamp;
    public AnimationCurve maxClamp = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    public bool normalizedTime = true;

    /// <summary>
    /// Starts at float.MinValue so the first UpdateProgress call, made from Start, always writes
    /// the curves.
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
            if (animateMinClamp == true)
            {
                lineBillboardRenderer.minClamp = minClamp.Evaluate(progress);
            }
            if (animateMaxClamp == true)
            {
                lineBillboardRenderer.maxClamp = maxClamp.Evaluate(progress);
            }
        }
        lastProgress = progress;
    }
}
