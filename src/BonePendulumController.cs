/*
 * Drives a pendulum that breaks a bone wall. While its bounds are on camera the pendulum runs and
 * a shadow follows its target's x. Each strong hit at the maximum angle advances the wall's damage
 * stage, emits smoke and starts a camera shake. At the last stage the pendulum's maxAngle widens
 * and further hits are ignored. Effect start restores the pendulum, the stage, the smoke and the
 * flags.
 */
using UnityEngine;

public class BonePendulumController : ResetterBase
{
    public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1, 1, 0.01f));

    public PendulumAnimator pendulum;
    public BoneHoleController boneHole;
    public ParticleSystem smoke;
    public Transform shadow;

    public float minHitVelocity = 0.5f;
    public float shakeDuration = 0.5f;
    public int smokeParticlesPerSecond = 10;
    public float newMaxAngle = 132;

    private float shakeCameraTime = 0;
    private float _velocity = 0; //Normalized (div vs 10)
    private bool brokenWall = false;


    //STATE TRANSITIONS

    public override void effectStart()
    {
        callOnEffectStarted();
        Reset();
        callOnEffectFinished();
    }


    //STANDARD

    void Awake()
    {
        pendulum.enabled = false;
    }

    void OnEnable()
    {
        pendulum.hitMinAngle += HitMinAngle;
        pendulum.hitMaxAngle += HitMaxAngle;
    }

    void OnDisable()
    {
        pendulum.hitMinAngle -= HitMinAngle;
        pendulum.hitMaxAngle -= HitMaxAngle;
    }


    void HitMinAngle(float velocity)
    {
    }

    void HitMaxAngle(float velocity)
    {
        if (brokenWall) return;


        // Incoming velocity is scaled by 0.1 before the threshold test: a velocity of 8 becomes
        // 0.8, which exceeds the default 0.5.
        _velocity = velocity * 0.1f;

        if (_velocity > minHitVelocity)
        {
            shakeCameraTime = shakeDuration;

            boneHole.addFaze();
            // Smoke grows with damage: at stage 2 of 4 stages, m is 1.5, so 10 particles per
            // second becomes 15 particles.
            float m = 1 + (float)boneHole.faze / (float)boneHole.fazeDiry.Length;
            if (!smoke.isPlaying) smoke.Play();
            smoke.Emit(Mathf.RoundToInt(smokeParticlesPerSecond * m));
        }
    }


    void Reset()
    {
        pendulum.Reset();
        boneHole.setFaze(0);
        smoke.Clear();
        smoke.Stop();
        shakeCameraTime = 0;
        _velocity = 0;
        brokenWall = false;
    }


    void Update()
    {
        if (CameraManager.IsInFrustum(transform.position + bounds.center, bounds.size))
        {
            pendulum.enabled = true;
        }
        else
        {
            pendulum.enabled = false;
            return;
        }

        //LANDMARK

        shadow.position = new Vector3(pendulum.target.transform.position.x, shadow.position.y, shadow.position.z);


        //HIT

        if (brokenWall) return;

        if (shakeCameraTime > 0)
        {
            // Shake strength is the clamped hit velocity, added to CameraManager's values every
            // visible frame until shakeDuration runs out.
            float k = Mathf.Clamp01(_velocity);
            shakeCameraTime -= Time.deltaTime;
            CameraManager.shakeAmount += 0.08f * k;
            CameraManager.shakeSpeed += 16 * k;
            CameraManager.shakeRotation += 100 * k;
        }

        // Reaching the last stage index, Length - 1, counts as a broken wall.
        if (boneHole.faze >= boneHole.fazeDiry.Length - 1)
        {
            pendulum.maxAngle = newMaxAngle;
            brokenWall = true;
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
    }
}
