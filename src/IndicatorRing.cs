/*
 * Draws the target's value as an arc of radius radius with line1, clockwise from the top, and
 * optionally the remaining arc with line2 the other way, both in local space.
 */
using UnityEngine;

public class IndicatorRing : IndicatorBase
{
	public LineRenderer line1;
	public LineRenderer line2;
	public float	radius = 1f;
	public int		segments = 16;

	public override void initIndicator()
	{
		// An arc of n segments needs n + 1 points, one for each end.
		line1.SetVertexCount(segments + 1);
		line1.useWorldSpace = false;
		if (line2 != null)
		{
			line2.SetVertexCount(segments + 1);
			line2.useWorldSpace = false;
		}
	}
	
	public override void updateIndicator()
	{
		var min = target.getMin();
		var max = target.getMax();
		
		if (max < min)
		{
			float tmp = min;
			min = max;
			max = tmp;
		}
		
		var val = target.getVal();
		
		if (val < min)
		{ val = min; }
		
		if (val > max)
		{ val = max; }
		
		// With min 0, max 10 and val 2.5 the arc spans 90 degrees, which 16 segments split into
		// steps of 5.625 degrees.
		var arcAngle = 360f*((val-min)/(max-min));
		
		var angleStep = arcAngle/segments;
		for (int i=0; i <= segments; i++)
		{
			var angle = angleStep*i;
			var rad = angle*Mathf.Deg2Rad;
			var scaledPoint = Vector3.zero;
			// With sin for x and cos for y, angle 0 points to (0, radius) at the top, and rising
			// angles turn clockwise toward +x.
			scaledPoint.x = Mathf.Sin(rad)*radius;
			scaledPoint.y = Mathf.Cos(rad)*radius;
			line1.SetPosition(i, scaledPoint);
		}
		if (line2 != null)
		{
			var arc2Angle = 360f-arcAngle;
			var angle2Step = arc2Angle/segments;
			for (int i=0; i <= segments; i++)
			{
				var angle = angle2Step*i;
				// Negating the angle runs line2 the other way from the top; for a 90 degree arc it
				// covers -270 degrees and ends where line1 ends.
				var rad = -angle*Mathf.Deg2Rad;
				var scaledPoint = Vector3.zero;
				scaledPoint.x = Mathf.Sin(rad)*radius;
				scaledPoint.y = Mathf.Cos(rad)*radius;
				line2.SetPosition(i, scaledPoint);
			}
		}
	}

	/// <summary>
	/// This overload takes val as a fraction clamped to 0..1, so 0.25 draws 90 degrees; it does not
	/// read the target.
	/// </summary>
	public void updateIndicator(float val)
	{
		var min = 0f;
		var max = 1f;
		
		if (max < min)
		{
			float tmp = min;
			min = max;
			max = tmp;
		}
		
		if (val < min)
		{ val = min; }
		
		if (val > max)
		{ val = max; }
		
		var arcAngle = 360f*(val/(max-min));
		var angleStep = arcAngle/segments;
		for (int i=0; i <= segments; i++)
		{
			var angle = angleStep*i;
			var rad = angle*Mathf.Deg2Rad;
			var scaledPoint = Vector3.zero;
			scaledPoint.x = Mathf.Sin(rad)*radius;
			scaledPoint.y = Mathf.Cos(rad)*radius;
			line1.SetPosition(i, scaledPoint);
		}
		if (line2 != null)
		{
			var arc2Angle = 360f-arcAngle;
			var angle2Step = arc2Angle/segments;
			for (int i=0; i <= segments; i++)
			{
				var angle = angle2Step*i;
				var rad = -angle*Mathf.Deg2Rad;
				var scaledPoint = Vector3.zero;
				scaledPoint.x = Mathf.Sin(rad)*radius;
				scaledPoint.y = Mathf.Cos(rad)*radius;
				line2.SetPosition(i, scaledPoint);
			}
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
