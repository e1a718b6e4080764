/*
 * Lets the swordfish loose: from the level's first update the fish hunts the dog (its chase is on)
 * until the bird eats it (FishController3.makeEaten stops the chase) or the puzzle is solved,
 * which kills it and stops the chase.
 */
using UnityEngine;

public class SwordfishLauncher : MonoBehaviour
{
	public enum State { waiting, hunting, killed }

	public State state = State.waiting;
	public FishController3 fish;

	void Update()
	{
		if (fish == null) return;
		if (state == State.waiting) {
			fish.setStihani(true);
			state = State.hunting;
		} else if (state == State.killed && fish.getStihani()) {
			fish.setStihani(false);
		}
	}
}
