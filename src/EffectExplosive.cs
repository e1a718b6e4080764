/*
 * On start, spawns the explosion prefab at this object's position and hides this object's renderer
 * and collider. Reset destroys the spawned instance and shows them again.
 */
using UnityEngine;

public class EffectExplosive : EffectBase {

	public ParticleSystem explosionPrefab;
	
	public Object emitorInstance;
	
	
	void  hideCollider (){
		renderer.enabled = false;
		collider.enabled = false;
		
	}
	
	void  showCollider (){
		renderer.enabled = true;
		collider.enabled = true;
		
	}
	
	
	
	public override void effectStart(){
		callOnEffectStarted();
		emitorInstance = Instantiate(explosionPrefab, transform.position, Quaternion.identity);
		hideCollider();
		callOnEffectFinished();
	}
	
	public override void effectReset(){
		callOnEffectRestarting();
		// Instantiating a ParticleSystem prefab returns the component, so its whole game object is
		// destroyed; otherwise destroying the component alone would leave the spawned object in
		// the scene.
		ParticleSystem emitorSystem = emitorInstance as ParticleSystem;
		if (emitorSystem != null) Destroy(emitorSystem.gameObject);
		else Destroy(emitorInstance);
		showCollider();
		callOnEffectRestarted();
	}
}//class
