/*
 * Draws a LineRenderer straight from anchor1 to anchor2, refreshed in the update chosen by
 * updateMode. Subclasses lay out other lines through initLine/updateLine.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LineStraight : MonoBehaviour
{
	/// <summary>
	/// With no, the line is set only once by initLine in Awake.
	/// </summary>
	public enum updateType { no = -1, update = 0, lateUpdate = 1, PhysicsUpdate = 2 }

	public Transform anchor1;
	public Transform anchor2;
	public updateType updateMode = updateType.update;

	protected LineRenderer line;

	void Awake()
	{
		// A LineRenderer is added when none exists, so the component works on its own.
		line = GetComponent<LineRenderer>();
		if (line == null) {
			line = gameObject.AddComponent<LineRenderer>();
		}
		initLine();
	}

	protected virtual void initLine()
	{
		line.SetVertexCount(2);
		updateLine();
	}

	protected virtual void updateLine()
	{
		// With either anchor missing, the line keeps its last positions.
		if (anchor1 == null || anchor2 == null) return;
		line.SetPosition(0, anchor1.position);
		line.SetPosition(1, anchor2.position);
	}

	void Update()
	{
		if (updateMode == updateType.update) updateLine();
	}

	void LateUpdate()
	{
		if (updateMode == updateType.lateUpdate) updateLine();
	}

	void FixedUpdate()
	{
		if (updateMode == updateType.PhysicsUpdate) updateLine();
	}

	public virtual void OnDrawGizmosSelected()
	{
		// Unity's object truth test also treats destroyed anchors as missing.
		if (anchor1 && anchor2) {
			Gizmos.DrawLine(anchor1.position, anchor2.position);
		}
	}
}
