/*
 * A trigger volume that ends a demo run. It removes itself in Awake unless the build is a demo and
 * the demo is still locked, and it re-checks this on entry. Entering sets the menu history so the
 * menu opens at the timeline with START behind it, enables input and freezes time. It then plays a
 * 0.1 out-transition, and on completion restores time and loads the menu scene.
 */
using UnityEngine;

public class DemoTrigger : MonoBehaviour 
{
	private void Awake()
	{
		Debug.Log("Is demo: " + PaymentManager.isDemo.ToString() + ", is unlocked: " + SaveManager.unlockedDemo.ToString());
		if ( PaymentManager.isDemo == false || SaveManager.unlockedDemo == true )
		{
			gameObject.SetActive(false);
			Destroy(gameObject);
		}
	}
	
	// On Trigger
	private void OnTriggerEnter(Collider other)
	{
		Debug.Log("Entered Demo Block");
		Debug.Log("Is demo: " + PaymentManager.isDemo.ToString() + ", is unlocked: " + SaveManager.unlockedDemo.ToString());
		if ( PaymentManager.isDemo == false || SaveManager.unlockedDemo == true )
		{
			DestroyDemo();
			
			return;
		}
		
		MenuCameraGUI.ClearHistory();
		MenuCameraGUI.AddHistory( MenuCameraGUI.MenuScreen.START );
		MenuCameraGUI.defaultScreen = MenuCameraGUI.MenuScreen.TIMELINE;
		
		if ( FingerGestures.Instance != null )
		{
			FingerGestures.Instance.enabled = true;
		}
		AbstractInput.enableInput = true;
		
		// Game time stays frozen for the transition; OnTransitionComplete sets it back to 1 before
		// the scene load.
		Time.timeScale = 0;
		
		MenuTransition.CreateTransition( MenuTransition.TransitionState.OUT, MenuCameraGUI.GetCamera(), 0.1f, OnTransitionComplete );
	}
	
	private void OnTransitionComplete()
	{
		MenuTransition.blackScreen = ScreenTransitionControl.CreateBlackScreen();
	
		if ( FingerGestures.Instance != null )
		{
			FingerGestures.Instance.enabled = true;
		}
		AbstractInput.enableInput = true;
		
		Time.timeScale = 1;
		
		Application.LoadLevel( "menuScene" );
	}
	
	private void DestroyDemo()
	{
		gameObject.SetActive(false);
		Destroy(gameObject);
	}
}
