/*
 * The cockpit's on-screen instruments in the space mini-level; disable hides them for good when
 * the planet phase starts.
 */
using UnityEngine;

public class GUICockpit : MonoBehaviour {

	public GameObject[] instruments;

	public void disable(){
		if(instruments != null){
			foreach(GameObject instrument in instruments){
				if(instrument != null)
					instrument.SetActive(false);
			}
		}
		enabled = false;
	}

}
