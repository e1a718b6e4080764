/*
 * While its FishController still has hunger, a clam destroys food-tagged objects and eats them as
 * kind 0, and kills the player with die(false); eat(-1) leaves hunger unchanged.
 */
using UnityEngine;

public class ClamEatController : FishEatController 
{
    protected override void OnTriggerEnter(Collider other)
    {
        if (fishControl.canEat())
        {
            if (other.gameObject.CompareTag(foodTag))
            {
                Destroy(other.gameObject);
                Debug.Log("clam is eating: " + other.name);
                fishControl.eat(0);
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
