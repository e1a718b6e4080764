// Stand-in for the Unity engine's Rigidbody (integrated by Physics each fixed step), ForceMode, RigidbodyConstraints and Joint.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32
	}

	public class Rigidbody : Component
	{
		[NonSerialized] internal Vector3 velocityValue, angularValue, pending;
		[NonSerialized] internal bool sleeping;
		[NonSerialized] Vector3? movePosition;
		[NonSerialized] Quaternion? moveRotation;

		public float mass = 1f;
		public float drag;
		public bool useGravity = true;
		public bool isKinematic;
		public bool detectCollisions = true;
		public Vector3 centerOfMass;
		public RigidbodyConstraints constraints;

		public Vector3 velocity { get { return velocityValue; } set { velocityValue = value; sleeping = false; } }
		public Vector3 angularVelocity { get { return angularValue; } set { angularValue = value; sleeping = false; } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } }

		// Applied at the next fixed step.
		public void MovePosition(Vector3 position) { movePosition = position; }
		public void MoveRotation(Quaternion rot) { moveRotation = rot; }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			float dt = Time.fixedDeltaTime;
			pending += mode == ForceMode.Force ? force * (dt / mass) : mode == ForceMode.Acceleration ? force * dt
				: mode == ForceMode.Impulse ? force / mass : force;
			sleeping = false;
		}
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }

		public void Sleep() { sleeping = true; velocityValue = angularValue = pending = Vector3.zero; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }

		internal bool moving { get { return !isKinematic && !sleeping; } }

		// Start of a fixed step: pending moves, then forces, gravity, drag and constraints into the velocity; spin.
		internal void Integrate(float dt)
		{
			if (movePosition.HasValue) transform.position = movePosition.Value;
			if (moveRotation.HasValue) transform.rotation = moveRotation.Value;
			movePosition = null;
			moveRotation = null;
			Vector3 v = velocityValue + pending;
			pending = Vector3.zero;
			if (!moving) return;
			if (useGravity) v += Physics.gravity * dt;
			v *= Math.Max(0f, 1f - drag * dt);
			for (int i = 0; i < 3; i++)
			{
				if (((int)constraints & (2 << i)) != 0) v[i] = 0f;
				if (((int)constraints & (16 << i)) != 0) angularValue[i] = 0f;
			}
			velocityValue = v;
			if (angularValue != Vector3.zero) transform.rotation = Quaternion.Euler(angularValue * (Mathf.Rad2Deg * dt)) * transform.rotation;
		}
	}

	/// <summary>
	/// Joint has no members here and links nothing; Unity joints connect a rigidbody to another
	/// body or to a point in the world.
	/// </summary>
	public class Joint : Component { }

	public partial class Component { public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } } }
	public sealed partial class GameObject { public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } } }
}
