/*
 * One owner's area of interest in the CentralDispatch grid: the owner, its world bounds and whether
 * the main camera sees them. The dispatcher raises the events (Reciever spelt as the callers spell
 * it); setting bounds moves it in the grid, Destroy takes it out and drops its listeners.
 */
using UnityEngine;

public class CentralDispatchReceiver {

	public delegate void OnReceiverEnableDelegate();
	public delegate void OnReceiverDisableDelegate();
	public delegate void OnReceiverUpdateDelegate();
	public delegate void OnReceiverFixedUpdateDelegate();
	public delegate void OnReceiverLateUpdateDelegate();

	public event OnReceiverEnableDelegate OnRecieverEnable;
	public event OnReceiverDisableDelegate OnRecieverDisable;
	public event OnReceiverUpdateDelegate OnRecieverUpdate;
	public event OnReceiverFixedUpdateDelegate OnRecieverFixedUpdate;
	public event OnReceiverLateUpdateDelegate OnRecieverLateUpdate;

	public MonoBehaviour owner;

	internal CentralDispatch dispatch;
	internal bool visible;

	private Bounds _bounds;

	public CentralDispatchReceiver(MonoBehaviour owner, Bounds bounds){
		this.owner = owner;
		this._bounds = bounds;
	}

	public Bounds bounds{
		get{
			return this._bounds;
		}
		set{
			Bounds old = this._bounds;
			this._bounds = value;
			if(this.dispatch != null){
				this.dispatch.Move(this, old, value);
			}
		}
	}

	public void Destroy(){
		if(this.dispatch != null){
			this.dispatch.Remove(this);
		}
		this.dispatch = null;
		this.visible = false;
		OnRecieverEnable = null;
		OnRecieverDisable = null;
		OnRecieverUpdate = null;
		OnRecieverFixedUpdate = null;
		OnRecieverLateUpdate = null;
	}

	internal void RaiseEnable(){
		if(OnRecieverEnable != null) OnRecieverEnable();
	}

	internal void RaiseDisable(){
		if(OnRecieverDisable != null) OnRecieverDisable();
	}

	internal void RaiseUpdate(){
		if(OnRecieverUpdate != null) OnRecieverUpdate();
	}

	internal void RaiseFixedUpdate(){
		if(OnRecieverFixedUpdate != null) OnRecieverFixedUpdate();
	}

	internal void RaiseLateUpdate(){
		if(OnRecieverLateUpdate != null) OnRecieverLateUpdate();
	}

}
