/*
 * Base for a moving or animated object whose dispatch update paces a puzzle's check: it registers
 * its bounds (relative to the object) with CentralDispatch and raises onUpdate, at most once a frame,
 * while they are in view or when RunDispatchOnUpdate is called.
 */
using UnityEngine;

public class ReceiverDelegate : MonoBehaviour {

	public delegate void DispatchOnUpdateHandler();
	public event DispatchOnUpdateHandler onUpdate;

	public Bounds bounds;

	private CentralDispatchReceiver receiver;
	private int lastFrame = -1;

	protected virtual void Awake(){
		receiver = CentralDispatch.Add(new CentralDispatchReceiver(this, new Bounds(transform.position + bounds.center, bounds.size)));
		receiver.OnRecieverUpdate += RunDispatchOnUpdate;
	}

	protected virtual void OnDestroy(){
		if(receiver != null){
			receiver.Destroy();
		}
	}

	public void RunDispatchOnUpdate(){
		if(lastFrame == Time.frameCount){
			return;
		}
		lastFrame = Time.frameCount;
		if(onUpdate != null){
			onUpdate();
		}
	}

}
