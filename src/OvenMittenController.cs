/*
 * Lets a finger drag this object through the ObjectFingerMover base. A press starts a drag only
 * when the raycast hits colider, and lifting that same finger ends it and resumes animFloat if the
 * object is still movable. Entering the trigger named cilName while movable sets destination
 * there, cancels the drag, clears movable and calls panna.setChnapka(true).
 */
using UnityEngine;

public class OvenMittenController : ObjectFingerMover {

	public UnityEngine.Animation Anim;
	public MorskaPannaController panna;

	public string animFloat = "chnapka-float";
	public string animStop = "chnapka-stop";
	
	protected string cilName = "detector-rukavice";

	public override void OnDestroy() {
		
		base.OnDestroy();
	}
	
	protected override void onFingerDown(int  finger, Vector2 coords)
	{		
		RaycastHit hit;
		if(CameraManager.raycast(coords, out hit) && colider == hit.collider.gameObject) //- trafil kolider na svoji pozici 
		{
			
			fingerDown = finger;
			
			// Grab offset in world space; scrCenterDif below holds the same offset in screen
			// pixels, taken as object minus touch.
			objectTouched = hit.point - movableObject.transform.position;
			
			Camera cam = CameraManager.GetCamera(CameraManager.CameraType.main);
			Vector3 objectPoint = cam.WorldToScreenPoint(movableObject.transform.position);
			
			scrCenterDif = (Vector2)objectPoint - coords;		
			
			isMouseDown = true;
			
			controllAnim(false);
			
		}	
	}
	
	
	protected override void onFingerUp(int finger, Vector2 coords, float time)	
	{
		if (finger == fingerDown)
		{
			fingerDown = -1;	
			isMouseDown = false;	
			
			// Once the mitt is locked (movable false), it keeps the stop pose instead of floating
			// again.
			if(movable)
			{
				controllAnim(true);				
			}						
			
		}	
	
	
	}	
	
	
	
	public void controllAnim(bool play)
	{
		
		if (play)
		{
			Anim.CrossFade(animFloat, 0.5f , PlayMode.StopAll);					
		
		}
		else
		{
			Anim.CrossFade(animStop, 0.5f, PlayMode.StopAll);			
		
		}
	
	
	}	
		
	   
	
	private void OnTriggerEnter(Collider col)
	{		
		
		if (col.name == cilName)
		{
			if (movable == true)
			{
				//zastav dal pohyb
				destination = col.transform.position;
								
				fingerDown = -1;	
				isMouseDown = false;	
				
				controllAnim(false);
				
				movable = false;
				panna.setChnapka(true);											
			
				Debug.Log("collided: " + col.name);
			}
		}
		
	}                   
	

}
