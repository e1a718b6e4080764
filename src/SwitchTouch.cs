/*
 * Timed switch started by a tap on its own collider: Awake subscribes to FingerGestures
 * finger-down and OnDestroy unsubscribes.
 */
using UnityEngine;

public class SwitchTouch : SwitchTimed{
	public SwitchTouch(){}
	
	public override void Awake(){
		base.Awake();
		FingerGestures.OnFingerDown += onFingerDown;
		
	}
	public override void OnDestroy(){
		FingerGestures.OnFingerDown -= onFingerDown;
		base.OnDestroy();
	}
	
	protected virtual void onFingerDown(int finger, Vector2 coords){
		if(!enabled) return; //если скрипт дезактивирован - вернуть управление
		
		RaycastHit hitInfo;
		if(enabled && CameraManager.raycast(coords, out hitInfo)){
			// Only a hit on this exact object counts, not a child collider.
			if(gameObject == hitInfo.collider.gameObject){
				start();
			}
		}
	}
}
