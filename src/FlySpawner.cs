/*
 * Keeps flies around itself. While its bounds are in camera view and spawning is enabled, it
 * instantiates flies until the list holds maxFlyes, which follows fish.hunger when a fish is
 * linked. Entering or leaving view activates or deactivates every listed fly. Flies unregister
 * through rem, and the kill and eat flags decide whether losses lower maxFlyes.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlySpawner : MonoBehaviour
{
	public int maxFlyes = 1;
	public GameObject flyPrefab;
	public FishController fish;
	public bool spawningEnabled = true;
	
	public float radius = 1f;
	public bool diminishFlyesWhenEaten = true;
	public bool parentFlyes = true;
	
    public Bounds bounds = new Bounds(Vector3.zero, new Vector3(3, 3, 1));
	
	/// <summary>
	/// -1 means nothing has been applied yet, so the first Update always activates or deactivates.
	/// 1 and 0 record the last state applied.
	/// </summary>
	private int flyesActive = -1;
	protected bool isInFrustum = false;
	
	private List<FlyController> flyes;
	
	public bool diminishFlyesWhenKilled;
	
	public Vector3 spawnPoint = Vector3.zero;
	
	public EffectAudio flyKillSound;
    public float overrideRozkladDelay = 0;

    private void Awake()
    {
		flyesActive = -1;	
		useGUILayout = false;
		flyes = new List<FlyController>();
	}
	
	public void flyWasEaten()
	{
		// With a fish linked, Update overwrites maxFlyes from hunger while in view and spawning,
		// so it is lowered here only without a fish.
		if (fish == null && diminishFlyesWhenEaten)
		{
			maxFlyes--;
		}
	}
	
	private void Update()
	{
        if (CameraManager.IsInFrustum(transform.position + bounds.center, bounds.size))
        {
			if (spawningEnabled)
			{
				if (fish != null)
				{
					maxFlyes = fish.hunger;
				}
				
				// Only tops up: 1 fly with maxFlyes 3 spawns 2, and surplus flies are left alone.
				for (int i = flyes.Count; i < maxFlyes; i++)
				{
					spawn();
				}
			}
			
			if (flyesActive != 1)
			{
				ActivateFlyes();
				flyesActive = 1;
			}
		}
		else
		{
			if (flyesActive != 0)
			{
				DeactivateFlyes();
				flyesActive = 0;
			}
		}
	}
	
	private void spawn()
	{
		GameObject g = (GameObject)Instantiate(flyPrefab, transform.position + spawnPoint, Quaternion.identity);
		FlyController flyCont = g.GetComponent<FlyController>();
		
		if (parentFlyes)
		{
			g.transform.parent = transform;
		}
		
		ObjectRandomMover flyMover = flyCont.GetComponent<ObjectRandomMover>();
		// Flies wander within radius of the spawner's position, not the spawn point offset.
		flyMover.setStartPos(transform.position);
		flyMover.radius = radius;
		
		flyCont.spawner = this;

        // Zero keeps the prefab's own rozkladDelay.
        if (overrideRozkladDelay != 0)
        {
            flyCont.rozkladDelay = overrideRozkladDelay;
        }
		
		flyes.Add(flyCont);
	}
	
	public void FlyTapped()
	{
		if (flyKillSound != null)
		{
			flyKillSound.Play();
		}
	}
	
	public void rem(FlyController fly)
	{
		flyes.Remove(fly);
		
		if (diminishFlyesWhenKilled)
		{
			maxFlyes--;
		}
	}


    private void DeactivateFlyes()
    {
        if (flyes == null) return;
        for (int i = 0; i < flyes.Count; i++)
        {
            if (flyes[i] == null) continue;
            flyes[i].gameObject.active = false;
        }
    }

    private void ActivateFlyes()
    {
        if (flyes == null) return;

        for (int i = 0; i < flyes.Count; i++)
        {
            if (flyes[i] == null) continue;
            flyes[i].gameObject.active = true;
        }
    }
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(transform.position + spawnPoint, 0.1f);
		Gizmos.DrawWireSphere(transform.position, radius);
		
        Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);

        if (flyes != null)
        {
            foreach (var fly in flyes)
            {
                Gizmos.DrawLine(transform.position, fly.gameObject.transform.position);
            }
        }
	}
	
	public void reset()
	{
		// Destroys every listed fly through a copied array and clears the list, bypassing rem, so
		// maxFlyes is unchanged.
		FlyController[] children = flyes.ToArray();
		foreach (FlyController fly in children)
		{
			Destroy(fly.gameObject);
		}
		
		flyes.Clear();
	}
}
