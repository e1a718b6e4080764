/*
 * Debug panel of buttons that destroy the target, toggle whether it is active, and stop, play or
 * clear every particle system under it.
 */
using UnityEngine;

public class OptimizationParticleTest : MonoBehaviour {

	public GameObject target;

	void OnGUI() {
		float width = Screen.width * 0.25f;
		float height = Screen.height * 0.1f;
		
		// Nothing is drawn once target is gone, so the panel empties after Destroy takes effect.
		if (target == null) return;
		
        if (GUILayout.Button("Destroy", GUILayout.Width(width), GUILayout.Height(height))) {
            Destroy(target);
        }
 
        // Only the button that matches the current state is shown.
        if (target.active) {
        if (GUILayout.Button("Disable", GUILayout.Width(width), GUILayout.Height(height))) {
			target.SetActive(false);
        }
			} else {
        if (GUILayout.Button("Enable", GUILayout.Width(width), GUILayout.Height(height))) {
            target.SetActive(true);
        }
			}
 
        if (GUILayout.Button("Stop", GUILayout.Width(width), GUILayout.Height(height))) {
            // GetComponentsInChildren includes the target itself but skips inactive objects, so
            // these buttons do nothing while the target is disabled.
            ParticleSystem[] systems = target.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem sys in systems) {
				sys.Stop();
			}
        }
 
        if (GUILayout.Button("Play", GUILayout.Width(width), GUILayout.Height(height))) {
            ParticleSystem[] systems = target.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem sys in systems) {
				sys.Play();
			}
        }
        
        if (GUILayout.Button("Clear", GUILayout.Width(width), GUILayout.Height(height))) {
            ParticleSystem[] systems = target.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem sys in systems) {
				sys.Clear();
				// Calling Stop after Clear keeps the system from emitting again.
				sys.Stop();
			}
        }
    }
}
