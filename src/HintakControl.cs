/*
 * Two-state creature. Awake applies the inspector-chosen faze: sleeping shows closed eyes with the
 * sleep animation and particles, while ready shows open eyes with both stopped and the particles
 * cleared. A finger press whose raycast hits this object's own collider switches it to ready,
 * plays hintClip and starts every attached effect.
 */
using UnityEngine;

public class HintakControl : MonoBehaviour {
    public enum Faze {ready, sleeping}
    public GameObject eyeOpen;
    public GameObject eyeClosed;

    public EffectBase[] effect;

    public Faze faze;

    public Animation anim;
    public ParticleSystem sleepParticles;
    public string  sleepClip;
    public string  hintClip;
    public Camera raycastCamera;

    void Awake(){
        if (raycastCamera == null) raycastCamera = Camera.main;
        FingerGestures.OnFingerDown += onFingerDown;
        setState();
    }

    public virtual void OnDestroy() {
        FingerGestures.OnFingerDown -= onFingerDown;
    }

    void setState(){
        if(faze == Faze.ready){
            eyeOpen.SetActive(true);
            eyeClosed.SetActive(false);

            anim.Stop();

            sleepParticles.Stop();
            sleepParticles.Clear();
        }else if (faze == Faze.sleeping) {
            eyeOpen.SetActive(false);
            eyeClosed.SetActive(true);

            anim.Play(sleepClip);

            sleepParticles.Play();
        }
    }

    protected virtual void onFingerDown(int finger, Vector2 coords) {
        RaycastHit hit;
        if (CameraManager.raycast(coords, out hit) && this.gameObject == hit.collider.gameObject){
            faze = Faze.ready;
            setState();

            // setState has just stopped the sleep animation, so hintClip starts on a stopped
            // Animation.
            anim.Play(hintClip);

            if (effect != null) {
                foreach (EffectBase fx in effect) {
                    fx.effectStart();
                }
            }
        }
    }
}
