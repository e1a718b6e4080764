/*
 * Marks an object whose contact the hero's bubble ignores while safe is true.
 */
using UnityEngine;

public class BubbleRest : MonoBehaviour {

	public bool safe = true;
	
	public bool isSafe(){
		return safe;
	}
	
}
