/*
 * Draws a cubic Bezier curve from anchor1 to anchor2, shaped by two tangent transforms, by
 * sampling numSegments + 2 points into the line renderer inherited from LineStraight. initLine
 * sizes the vertex buffer and then fills it through updateLine, so numSegments must not change
 * between the two. When the object is selected, gizmos show the anchors, the tangents and the
 * handle lines between them.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BezierLine : LineStraight
{
    public Transform tangent1;
    public Transform tangent2;

    /// <summary>
    /// Counts the interior sample points; with the default of 1 the curve gets three points, at t =
    /// 0, 0.5 and 1.
    /// </summary>
    public int numSegments = 1;

    public enum updateType
    {
        no = -1,
        update = 0,
        lateUpdate = 1,
        PhysicsUpdate = 2
    }

    protected override void initLine()
    {
        line.SetVertexCount(numSegments + 2);
        updateLine();
    }

    protected override void updateLine()
    {
        // Without both tangents the line keeps whatever positions it already had.
        if (tangent1 == null || tangent2 == null) return;

        for (int i = 0; i < numSegments + 2; i++)
        {
            // Spreads t evenly from 0 at the first point to 1 at the last; for example,
            // numSegments 2 gives 0, 1/3, 2/3 and 1.
            float t = (float)i / (float)(numSegments + 1);
            Vector3 t1 = tangent1.position;
            Vector3 t2 = tangent2.position;

            Vector3 p = Bezier.Bezier3(anchor1.position, t1, t2, anchor2.position, t);

            line.SetPosition(i, p);
        }
    }

    public override void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;

        if (anchor1)
            Gizmos.DrawSphere(anchor1.position, 0.03f);

        if (tangent1)
            Gizmos.DrawSphere(tangent1.position, 0.03f);

        if (anchor1 && tangent1)
            Gizmos.DrawLine(anchor1.position, tangent1.position);

        if (anchor2)
            Gizmos.DrawSphere(anchor2.position, 0.03f);

        if (tangent2)
            Gizmos.DrawSphere(tangent2.position, 0.03f);

        if (anchor2 && tangent2)
            Gizmos.DrawLine(anchor2.position, tangent2.position);
    }
}
