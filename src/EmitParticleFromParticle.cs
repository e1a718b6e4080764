/*
 * Each frame copies the reference system's live particles into a buffer and picks one at random.
 * It moves the emitter onto that particle and emits a frame-rate-scaled burst there. On the LOW
 * quality setting the component disables itself in Awake.
 */
using UnityEngine;

public class EmitParticleFromParticle : MonoBehaviour {

	public ParticleSystem reference;
	public ParticleSystem emitor;
	public int emitParticlesPerSecond = 200;

	private ParticleSystem.Particle[] particles;

	void Awake() {
		if (QualitySettingsManager.GetQuality() == QualitySettingsManager.Quality.LOW) {
			emitParticlesPerSecond = 0;
			this.enabled = false;
		}
	}

	void Update () {
		if (emitParticlesPerSecond <= 0) {
			return;
		}
		if (reference == null || emitor == null) {
			return;
		}
		
		bool update = false;
		if (particles == null) {
			update = true;
		} else {
			if (particles.Length != reference.particleCount) {
				update = true;
			}
		}
		if (update) {
			particles = new ParticleSystem.Particle[reference.particleCount];
		}
		
		reference.GetParticles(particles);
		
		if (particles != null && particles.Length > 0) {
			ParticleSystem.Particle randParticle = particles[Mathf.RoundToInt(UnityEngine.Random.value * (particles.Length-1))];
			
			emitor.transform.position = randParticle.position;
			
			// The count per frame is rate times frame time, rounded. At 200 per second and 0.016 s
			// this gives round(3.2) = 3.
			emitor.Emit(Mathf.RoundToInt((float)(emitParticlesPerSecond) * Time.deltaTime));
		}
	}
}
