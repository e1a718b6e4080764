/*
 * Start runs as a coroutine and initialises AchievementsManager after a two-second wait.
 */
using UnityEngine;
using System.Collections;

public class InitialiseAchievements : MonoBehaviour 
{
	// Use this for initialization
	IEnumerator Start () 
	{	
		yield return new WaitForSeconds(2);
		
		AchievementsManager.Init();
	}
}
