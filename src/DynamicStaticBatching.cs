/*
 * Combines the listed objects into static batches under staticBatchingRoot once, at Awake.
 */
using UnityEngine;

public class DynamicStaticBatching : MonoBehaviour
{	
	public GameObject staticBatchingRoot;	
	public GameObject[] staticGameObjects;
	
	public void Awake()
	{
		StaticBatchingUtility.Combine (staticGameObjects, staticBatchingRoot);
	}
}
