/*
 * Runs a volleyball minigame: it counts bounces, seeks a counter animation to show the count, and
 * latches a solved flag once the target is reached. Awake resets the counter and hooks the
 * counter's animation events and the start effect. It also registers a dispatch receiver over the
 * bounds box, whose updates step the ball and then the partner. effectStart resets the counter and
 * the ball and rearms the start effects; the start effect's started event then triggers the first
 * serve.
 */
using UnityEngine;

public class VolleyballGame : ResetterBase {
    private CentralDispatchReceiver receiver;
    public VolleyballBall ball;
    public VolleyballPartner partner;
    public bool playersTurn;
    public int bounces = 0;
    public int bouncesNeeded = 10;
    public EffectBase[] onStartEffects;
    public EffectBase[] onBounceEffects;
    public EffectBase startEffect;
    public Animation counterAnimation;
    public AnimationEventListener counterAnimationEventListener;
    public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
    public EffectAudio audioBounce;
    public EffectAudio audioJump;
    public EffectAudio audioFail;
    public EffectAudio audioWin;

    public float groundHeight = -1;
    public float wallDistance = 3;
    public float netTopHeight;

    private bool solved = false;

    public void Awake() {
        Reset();

        if (counterAnimationEventListener != null) {
            counterAnimationEventListener.onAnimationEvent += onCounterAnimationEvent;
        }
        if (startEffect != null) {
            startEffect.onEffectStarted += onStartEffect;
        }

        receiver = CentralDispatch.Add(new CentralDispatchReceiver(this, new Bounds(transform.position + bounds.center, bounds.size)));
        receiver.OnRecieverUpdate += DispatchOnUpdate;
    }

    void DispatchOnUpdate() {
        // The ball is stepped before the partner, so the partner's prediction reads the ball's
        // state from this update.
        ball.DispatchOnUpdate();
        partner.DispatchOnUpdate();
    }

    void OnDestroy() {
        receiver.Destroy();
    }

    /// <summary>
    /// Rewinds the counter to time 0; if bounces were counted, plays Totem from a time chosen by
    /// the old count (2 bounces gives 4.93, counts other than 1 to 3 give 0) before clearing the
    /// count.
    /// </summary>
    public void Reset() {
        foreach (EffectBase e in onBounceEffects) {
            if (e != null) {
                e.effectReset();
            }
        }
        solved = false;
        playersTurn = true;
        counterAnimation["Totem"].time = 0.0f;
        counterAnimation.Sample();
        if (bounces > 0) {
            counterAnimation.Play("Totem");
            float t = 0.0f;
            switch (bounces) {
                case 3: t = 4.75f; break;
                case 2: t = 4.93f; break;
                case 1: t = 5.18f; break;
            }
            counterAnimation["Totem"].time = t;
            bounces = 0;
            counterAnimation.Sample();
        }
        bounces = 0;
    }

    public override void effectStart() {
        callOnEffectStarted();
        Reset();
        ball.Reset(false);
        foreach (EffectBase e in onStartEffects) {
            e.effectReset();
        }
        callOnEffectFinished();
    }

    private void onStartEffect(ZEffect e) {
        ball.doFirstServe();
    }

    /// <summary>
    /// Fires the bounce effect indexed by the count before incrementing, so the first bounce starts
    /// onBounceEffects[0]. It then seeks the clip to a per-count time: the fourth bounce seeks to
    /// 3.48 and plays the win sound, and counts above 4 seek to 0.
    /// </summary>
    public void AddBounce() {
        if (bounces < onBounceEffects.Length && onBounceEffects[bounces] != null) {
            onBounceEffects[bounces].effectStart();
        }
        bounces++;
        Debug.Log("BOUNCE " + bounces);
        counterAnimation.Play();
        float t = 0.0f;
        switch (bounces) {
            case 1: t = 0.0f; break;
            case 2: t = 1.2f; break;
            case 3: t = 2.2f; break;
            case 4: t = 3.48f;
                if (audioWin != null) audioWin.Play(null);
                break;
        }
        counterAnimation["Totem"].time = t;
        counterAnimation.Sample();
    }
    
    /// <summary>
    /// Only sets solved, never clears it; Reset is what clears it.
    /// </summary>
    public void CheckIfSolved() {
        if (!solved && bounces >= bouncesNeeded) {
            solved = true;
        }
    }

    public bool IsSolved() { return solved; }

    public void GameSolved() {
        ball.SetVisible(false);
    }

    private void onCounterAnimationEvent(string s) {
        if (bounces > 0) {
            counterAnimation.Stop();
        }
    }

    private void OnDrawGizmosSelected() {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
    }
}
