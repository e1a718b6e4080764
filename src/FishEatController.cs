/*
 * Mouth trigger. When canEat allows, an uneaten fly-tagged object is disposed, its spawner is
 * told, and its edibleCode is fed to the fish. A Player dies, and the fish eats code -1.
 */
using UnityEngine;

public class FishEatController : MonoBehaviour
{

	public FishController fishControl = null;
	public string foodTag = "fly";
	
	
	
	protected virtual void OnTriggerEnter(Collider other)
	{
		if (fishControl.canEat())
		{
			if (other.gameObject.CompareTag(foodTag))
			{
				FlyController flyController = other.gameObject.GetComponent<FlyController>();
				if (flyController != null && !flyController.isEaten())
				{
					flyController.disposeBody();
					flyController.spawner.flyWasEaten();
					
					fishControl.eat(flyController.edibleCode);
				}
			}
			else if (other.gameObject.CompareTag("Player"))
			{
				Mimpi mimpi = other.gameObject.GetComponent<Mimpi>();
				mimpi.die(false);
				
				fishControl.eat(-1);
			}
			
			
		}
	}
}
