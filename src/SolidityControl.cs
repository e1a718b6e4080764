/*
 * Makes a cloud's collider solid or pass-through while it is dragged: aplySolid(false) turns it
 * into a trigger at once; aplySolid(true) asks for solidity, which DispatchOnLateUpdate gives back
 * only once the hero no longer overlaps the collider, so the hero is never caught inside.
 */
using UnityEngine;

public class SolidityControl : MonoBehaviour
{
	private bool wantSolid = true;

	public void aplySolid(bool solid)
	{
		wantSolid = solid;
		if (!solid) {
			collider.isTrigger = true;
		}
	}

	public void DispatchOnLateUpdate()
	{
		if (!wantSolid || !collider.isTrigger) return;
		GameObject player = CheckPointManager.player;
		if (player != null && player.collider != null && player.collider.bounds.Intersects(collider.bounds)) return;
		collider.isTrigger = false;
	}
}
