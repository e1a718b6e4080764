/*
 * Trigger that destroys each entering fly-tagged object with a FlyController, without feeding any
 * fish.
 */
using UnityEngine;

public class FishEatControllerRider : MonoBehaviour
{
	public FishControllerRider control;
	
	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("fly"))
		{
			FlyController flyController = other.gameObject.GetComponent<FlyController>();
			if (flyController != null)
			{
				flyController.disposeBody();
			}
		}
	}
}
