/*
 * On Awake, finds the object tagged PersistentManager or spawns one from the prefab, and gives its
 * LvlToLoad component a reference back to this watcher. It then turns on the main camera, the HUD
 * camera and the game logic, and creates the shared black fade screen, unless a HiddenObjects
 * component is present.
 */
using UnityEngine;

/// <summary>
/// создаёт менеджер при необходимости, включает объекты уровня
/// </summary>
public class PersistentManagerWatcher : MonoBehaviour
{
	public GameObject persManPrefab;		//менеджер проигрывает и сохраняет данные по требованию
	public GameObject gameManager;			//логика игровых объектов
	public GameObject cameraHud;
	public GameObject cameraMain;
	
	void checkManagerExists ()
	{
		GameObject persManObj = GameObject.FindWithTag ("PersistentManager");
		if (persManObj == null)
		{
			persManObj = (GameObject)Instantiate (persManPrefab, Vector3.zero, Quaternion.identity);
		}
		
		//получаем ссылку для удобства
		LvlToLoad persMan = persManObj.GetComponent<LvlToLoad> ();
		persMan.watcher = this;
	}
	
	public void activatObjects ()
	{
		if (cameraMain != null)
			cameraMain.SetActive (true);
		if (cameraHud != null)
			cameraHud.SetActive (true);
		if (gameManager != null)
		gameManager.SetActive (true);
		// blackScreen is static, so it is created only on the first level start and reused
		// afterwards.
		if (MenuTransition.blackScreen == null)//первый раз запускаем уровень - создаём экран затемнений
			MenuTransition.blackScreen = ScreenTransitionControl.CreateBlackScreen ();

	}
	
	void Awake ()
	{
		checkManagerExists ();
		// When HiddenObjects exists, nothing is activated here; activatObjects stays public for a
		// later call.
		if (!FindObjectOfType (typeof(HiddenObjects)))
		{
			activatObjects ();
		}

	}
	
}
