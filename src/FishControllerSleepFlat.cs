/*
 * Swaps colliders. After Awake and on effectStart, the other colliders are on and body is off.
 * When closeMouth leaves hunger at or below zero, they flip, with body set last so it wins.
 */
using UnityEngine;

public class FishControllerSleepFlat : FishController
{
	public Collider body;
	
	public override void Awake()
	{
		base.Awake();

		setBodyEnabled(false);
	}
	
	protected override void closeMouth()
	{
		base.closeMouth();
		if (hunger <= 0)
		{
			setBodyEnabled(true);
		}
	}
	
	protected void setBodyEnabled(bool bodyEnabled)
	{
		Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
		foreach (Collider coll in colliders)
		{
			if (coll == null)
				continue;
				
			coll.enabled = !bodyEnabled;
		}
		if (body != null) body.enabled = bodyEnabled;
	}
	
	public override void effectStart()
	{
		setBodyEnabled(false);
		base.effectStart();
	}
}
