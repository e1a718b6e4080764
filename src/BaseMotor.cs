/*
 * Holds the shared movement state for a CharacterController-driven character: input direction,
 * jump flags, velocity, grounded status and the liquids it is inside. inputControl is replaced
 * whenever InputControl raises OnInputControllerChanged while enabled, or through
 * inputControllerAssign. Liquid volumes report entry and exit via setLiquidIn and setLiquidOut,
 * which keep a count and the highest treni. omezFallSpeed picks the water or air fall cap from
 * that state.
 */
using System.Collections.Generic;
using UnityEngine;


public abstract class BaseMotor : MonoBehaviour
{
	// Components
	protected CharacterController controller;
	protected AbstractInput inputControl;
	public MimpiAnimationController animControl = null;

	// Movement variables
	public Vector3 inputMoveDirection = Vector3.zero;
	public bool inputJump = false;

	public bool grounded = true;
	protected float fallStarted;
	public float timeUngrounded = 0; // how long has Mimpi been off any platform - use it for coyote time
	public float maxTimeUngrounded = 2; // if he is off any platform for longer than this number of seconds, force falling animation
	/// <summary>
	/// Raised by setLiquidIn and lowered by setLiquidOut; _isInLiquid is true while it is above
	/// zero.
	/// </summary>
	private int _liquidsCount;
	private float _liquidsTotalTreni;
	private bool _isInLiquid = false;
	public List<SwimableLiquid> liquids = new List<SwimableLiquid>();
	protected GameObject liquid;

	public bool holdJump;
	public float jumpTime = 0;
	public Vector3 velocityInput = Vector3.zero;
	public Vector3 velocity = Vector3.zero;


	// Constants
	public float maxHorSpeed = 6f;
	public float jumpPower = 5.0f;

	public float maxJumpAccelTime = 0.1f;

	public float swimPower = 3.0f;

	public float maxFallSpeed = 9.8f;
	public float maxFallSpeedWater = 2;
	protected Vector3 lastColiderPosition;


	protected bool inputDisabled = false;
	protected float disabledTime = 0;
	protected float disabledHowLong = 0;
	public GameObject lastCollider = null;

	public virtual void Awake()
	{
		_liquidsCount = 0;
		controller = GetComponent<CharacterController>();
		if (animControl == null)
		{
			animControl = GetComponent<MimpiAnimationController>();
		}
		// Starts the character airborne, stamping fallStarted and clearing lastCollider until
		// ground is called.
		unground();
	}

	private void OnEnable()
	{
		// Subscribed only while enabled; OnDisable removes the same handler.
		InputControl.OnInputControllerChanged += OnInputControllerChanged;
	}

	private void OnDisable()
	{
		InputControl.OnInputControllerChanged -= OnInputControllerChanged;
	}

	void OnInputControllerChanged(AbstractInput inputControl)
	{
		this.inputControl = inputControl;
	}

	public void inputControllerAssign(AbstractInput inputControl)
	{
		Debug.Log("[ASSIGNING INPUT TO MIMPI]");
		OnInputControllerChanged(inputControl);
	}

	// Public functions

	public bool isInLiquid()
	{
		return this._isInLiquid;
	}

	public float getLiquidTreni()
	{
		return this._liquidsTotalTreni;
	}

	public virtual void setLiquidIn(SwimableLiquid liq)
	{
		liquids.Add(liq);
		this._liquidsCount++;
		UpdateLiquidTreni();
		this._isInLiquid = this._liquidsCount > 0;
	}

	public virtual void setLiquidOut(SwimableLiquid liq)
	{
		liquids.Remove(liq);
		this._liquidsCount--;
		UpdateLiquidTreni();
		this._isInLiquid = this._liquidsCount > 0;
	}

	protected void UpdateLiquidTreni()
	{
		this._liquidsTotalTreni = 0;
		foreach (SwimableLiquid liquid in liquids)
		{
			// Keeps the largest treni among overlapping liquids, or 0 when the list is empty;
			// treni values of 2 and 5 give 5.
			if (liquid.treni >= this._liquidsTotalTreni)
				this._liquidsTotalTreni = liquid.treni;
		}
	}

	public virtual void disableInput()
	{
		this.inputDisabled = true;
		// -1 marks an indefinite disable with no duration; only enableInput clears it.
		this.disabledHowLong = -1;
	}

	public virtual void disableInput(float howLong)
	{
		this.inputDisabled = true;
		// Records the start on the fixed-time clock together with the duration in seconds.
		this.disabledTime = Time.fixedTime;
		this.disabledHowLong = howLong;
	}

	public virtual void enableInput()
	{
		this.inputDisabled = false;
		this.disabledTime = 0;
		this.disabledHowLong = 0;

	}

	public bool isInputDisabled()
	{
		return this.inputDisabled;
	}

	public virtual void stop()
	{
		this.inputMoveDirection = Vector3.zero;
		this.holdJump = false;
		this.velocity = Vector3.zero;
		this.velocityInput = Vector3.zero;

		// Only a non-kinematic rigidbody has its velocity reset.
		if ((rigidbody != null) && !rigidbody.isKinematic)
		{
			rigidbody.velocity = Vector3.zero;
		}
	}

	protected virtual void rememberSpeed()
	{
		// Raises velocity.x to velocityInput.x in the pressed direction but never lowers it, so a
		// faster speed is kept: moving right, 8 against 6 stays 8, while 4 becomes 6.
		if (inputMoveDirection.x > 0 && velocity.x < velocityInput.x)
		{
			velocity.x = velocityInput.x;
		}
		if (inputMoveDirection.x < 0 && velocity.x > velocityInput.x)
		{
			velocity.x = velocityInput.x;
		}
	}

	protected Vector3 omezFallSpeed(Vector3 vel)
	{
		if (isInLiquid())
		{
			// Only downward speed is capped; in water with a cap of 2, a vel.y of -5 becomes -2.
			if (vel.y < -maxFallSpeedWater) vel.y = -maxFallSpeedWater;
		}
		else
		{
			if (vel.y < -maxFallSpeed) vel.y = -maxFallSpeed;
		}

		return vel;
	}

	public virtual void unground()
	{
		this.grounded = false;
		this.lastCollider = null;
		this.fallStarted = Time.time;
	}

	public virtual void ground()
	{
		this.grounded = true;
		// Clears vertical speed so a fall does not carry on after landing.
		this.velocity.y = 0f;
		this.lastCollider = null;
	}


	protected virtual void updateAnimation()
	{
	}


	protected void parenti(Transform par)
	{
		// The character then moves with its new parent; null detaches it.
		this.transform.parent = par;
	}
}
