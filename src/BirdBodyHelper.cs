/*
 * Registers this bird body with CentralDispatch over a fixed region, and enables or disables the
 * listed splines as the receiver turns on or off. It also exposes actions that play the feather,
 * claw and mast animations and that attach or destroy the caught fish. The fish field is set from
 * outside; BirdController assigns it when its detector reports an object.
 */
using UnityEngine;

public class BirdBodyHelper : MonoBehaviour
{
	public GameObject fish;
	public GameObject fishHolder;
	public Animation feathersAnim;
	public Animation clawsAnim;
	public Animation mastAnim;
	public Bounds bounds = new Bounds(Vector3.zero, new Vector3(10, 10, 1));
	public TurbinaHolder tHolder;
	public LineStraight[] splines;

	private CentralDispatchReceiver receiver;

	void Awake() {
		// The region is offset by the position at Awake, so moving the object later does not move
		// the registered bounds.
		receiver = CentralDispatch.Add(new CentralDispatchReceiver(this, new Bounds(transform.position + bounds.center, bounds.size)));
		receiver.OnRecieverEnable += ReceiverEnable;
		receiver.OnRecieverDisable += ReceiverDisable;
	}

	void ReceiverEnable() {
		for (int i = 0; i < splines.Length; i++)
		{
			if (splines[i] == null) continue;
			splines[i].enabled = true;
		}
	}

	void ReceiverDisable() {
		for (int i = 0; i < splines.Length; i++)
		{
			if (splines[i] == null) continue;
			splines[i].enabled = false;
		}         
	}
	
	public void parentFish() {
	    if(fish == null) return ;
	
		FishController3 fc3 = fish.GetComponent<FishController3>();
		// Only objects carrying a FishController3 are marked eaten and snapped to fishHolder's
		// origin with identity rotation; any other object is left where it is.
		if (fc3 != null)
		{
            fc3.makeEaten();
			fish.transform.parent = fishHolder.transform;
			fish.transform.localPosition = Vector3.zero;
			fish.transform.rotation = Quaternion.identity;
		}
	}

	public void destroyFish() {
		Destroy (fish);
	}
	
	public void releaseFeathers() {
		feathersAnim.Play ();
	}

	public void animateClaws() {
		clawsAnim.Play ();
	}

	public void animateMast() {
		mastAnim.Play ();
	}

	/// <summary>
	/// This parameterless Destroy only unregisters the receiver; OnDestroy calls it when the
	/// component is torn down.
	/// </summary>
	void Destroy() {
		receiver.Destroy();
	}

	void OnDestroy() {
		Destroy();
	}

	void OnDrawGizmosSelected () {
		Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
	}
}
