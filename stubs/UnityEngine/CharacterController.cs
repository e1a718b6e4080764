// Stand-in for the Unity engine's CharacterController (a box moved and pushed out of solid colliders), CollisionFlags, ControllerColliderHit.
using System;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		internal override Bounds localBox { get { return new Bounds(center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f)); } }

		// Moves at once; sends OnControllerColliderHit for each collider it is pushed out of.
		public CollisionFlags Move(Vector3 motion) { return Physics.MoveController(this, motion); }
	}

	public class ControllerColliderHit
	{
		internal ControllerColliderHit(Collider collider, Vector3 normal, Vector3 moveDirection)
		{
			this.collider = collider;
			this.normal = normal;
			this.moveDirection = moveDirection;
		}

		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Vector3 normal { get; private set; }
		public Vector3 moveDirection { get; private set; }
	}
}
