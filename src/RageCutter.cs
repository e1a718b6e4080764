/*
 * Splits a closed RageSpline outline along a straight line and turns each resulting closed outline
 * into a new child shape. Split reads the spline's points into a BezierCurveObject, one cubic per
 * edge, and calls its Cut twice: once with the line direction and once with it negated, so each
 * call keeps the loops on one side. Cut passes every edge to BezierCurve.Cut, which finds where
 * the edge meets the line with solveCubic, solveQuadric and solveLinear. It then rejoins the
 * pieces into loops, using straight bridges along the line. Split keeps the children only when
 * both calls together give at least two loops.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// Class that holds logic for cutting vectors.
/// </summary>
public partial class RageCutter : MonoBehaviour
{
    /// <summary>
    /// Struct that holds the information of a bezier curve using 4 points 
    /// </summary>
    public partial struct BezierCurve
    {
        /// <summary>
        /// The initial point.
        /// </summary>
        public Vector2 p0;
        /// <summary>
        /// The control point of the initial point.
        /// </summary>
        public Vector2 p1;

        /// <summary>
        /// The control point of the second point.
        /// </summary>
        public Vector2 p2;

        /// <summary>
        /// The second point.
        /// </summary>
        public Vector2 p3;

        /// <summary>
        /// Initializes a new instance of the <see cref="RageCutter+BezierCurve"/> struct.
        /// </summary>
        /// <param name="i0">The initial position.</param>
        /// <param name="i1">The initial point control position.</param>
        /// <param name="i2">The second point control position.</param>
        /// <param name="i3">The second point position.</param>
        public BezierCurve(Vector2 i0, Vector2 i1, Vector2 i2, Vector2 i3)
        {
            p0 = i0;
            p1 = i1;
            p2 = i2;
            p3 = i3;
        }

        /// <summary>
        /// Evaluates the position of the bezier curve at t.
        /// </summary>
        /// <returns>The position of the bezier curve at t.</returns>
        /// <param name="t">The distance along the curve.</param>
        public Vector2 Eval(float t)
        {
            // De Casteljau evaluation: three rounds of linear blending with weights s and t.
            // Example with p0 (0,0), p1 (0,1), p2 (1,1), p3 (1,0) and t 0.5: the q points are
            // (0,0.5), (0.5,1) and (1,0.5); the r points are (0.25,0.75) and (0.75,0.75); the
            // result is (0.5,0.75). t 0 gives p0 and t 1 gives p3.
            float s = 1.0f - t;
            Vector2 q0 = s * p0 + t * p1;
            Vector2 q1 = s * p1 + t * p2;
            Vector2 q2 = s * p2 + t * p3;

            Vector2 r0 = s * q0 + t * q1;
            Vector2 r1 = s * q1 + t * q2;
            Vector2 b = s * r0 + t * r1;
            return b;
        }

        /// <summary>
        /// Cuts this bezier curve using o, and d as the plane normal.
        /// </summary>
        /// <returns>The resulting curves</returns>
        /// <param name="o">o is a point on the plane.</param>
        /// <param name="d">d is the normal to the plane.</param>
        public List<BezierCurve> Cut(Vector2 o, Vector2 d)
        {
            // get hit distances
            float a = d.y * (-p0.x + 3 * p1.x - 3 * p2.x + p3.x) - d.x * (-p0.y + 3 * p1.y - 3 * p2.y + p3.y);
            // Together with a above, these are the t³, t², t and constant coefficients of
            // d.y·(Bx(t)−o.x) − d.x·(By(t)−o.y), written in power form. This is the cross product
            // of d with the vector from o to the curve point. It is zero where the curve meets the
            // line that passes through o along d, so d acts as the line's direction.
            float b = d.y * (3 * p0.x - 6 * p1.x + 3 * p2.x) - d.x * (3 * p0.y - 6 * p1.y + 3 * p2.y);
            float c = d.y * (-3 * p0.x + 3 * p1.x) - d.x * (-3 * p0.y + 3 * p1.y);
            float e = d.y * (p0.x - o.x) - d.x * (p0.y - o.y);
            // The roots may lie outside 0..1; only the filter below decides which of them become
            // cuts. They are sorted, as the remapping below needs them in increasing order.
            float[] dists = solveCubic(a, b, c, e); // solve for all cuts
            System.Array.Sort(dists);
            
            // perform cut
            List<BezierCurve> res = new List<BezierCurve>();
            BezierCurve c0;
            BezierCurve rem = this;
            // last is the original-curve parameter where rem now starts, so rem covers last..1 of
            // this curve.
            float last = 0;
            for (int i = 0; i < dists.Length; i++)
            {
                // Roots within 0.000001 of either end are skipped, so a line through an end point
                // does not produce a zero-length piece.
                if (dists[i] > 0.000001f && dists[i] < 0.999999f) // cut hit a real point on the bezier curve
                {
                    // Subdivide works on rem's own 0..1 range, so each root is remapped. For roots
                    // 0.25 then 0.5, the first split is at 0.25 and leaves rem covering 0.25..1;
                    // 0.5 then maps to (0.5−0.25)/(1−0.25) = 1/3.
                    rem.Subdivide((dists[i] - last) / (1 - last), out c0, out rem); // subdivide the curve
                    res.Add(c0);
                    last = dists[i];
                }
            }
            // With no valid root the list holds just the unchanged curve; otherwise it holds one
            // more piece than there were cuts.
            res.Add(rem); // finish off remainder leftover from the cuts
            return res;
        }
    }

    /// <summary>
    /// Struct that holds bezier curves, and the information for cutting the bezier curves.
    /// </summary>
    public struct BezierCurveObject
    {
        /// <summary>
        /// A list of all bezier curves that makes up this object
        /// </summary>
        public List<BezierCurve> curves;

        /// <summary>
        /// Initializes a new instance of the <see cref="RageCutter+BezierCurveObject"/> struct.
        /// </summary>
        /// <param name="l">a list of all the bezier curves</param>
        public BezierCurveObject(List<BezierCurve> l)
        {
            // Stores the given list itself, not a copy, so later changes made through l show up
            // here.
            curves = l;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RageCutter+BezierCurveObject"/> struct.
        /// </summary>
        /// <param name="o">the object to use when initializing this struct</param>
        public BezierCurveObject(RageSpline o)
        {
            curves = new List<BezierCurve>();
            // The loop is closed: j trails i, starting at the last point, so n points make n
            // curves and the first joins the last point back to point 0. Each curve runs from
            // point j, through j's out control and i's in control, to point i, all taken in world
            // space. Zero points give an empty list.
            for (int i = 0, j = o.GetPointCount() - 1; i < o.GetPointCount(); j = i, i++)
            {
                curves.Add(new BezierCurve(o.GetPositionWorldSpace(j), o.GetOutControlPositionWorldSpace(j), o.GetInControlPositionWorldSpace(i), o.GetPositionWorldSpace(i)));
            }
        }

        /// <summary>
        /// Applies the data from this object to a new RageSvgObject.
        /// </summary>
        /// <param name="c">the rage svg object to.</param>
        public void ApplyToNewRageSvgObject(ref RageSvgObject c)
        {
            c.Spline = null;
            c.Spline = Spline.Add(c.Object);

            // If Spline.Add gives null, no points are added to the object.
            if (c.Spline != null)
            {
                c.Spline.RemoveAllPoints();
                for (int i = 0, j = curves.Count - 1; i < curves.Count; j = i, i++)
                {
                    // Point i sits at curves[i].p0. Its in control comes from the previous curve's
                    // p2 and its out control from this curve's p1, both stored as offsets from the
                    // point. This reverses how the RageSpline constructor built the curves.
                    // Because j trails i, curve 0 takes its in control from the last curve.
                    c.Spline.Rs.AddPoint(i, curves[i].p0, curves[j].p2 - curves[i].p0, curves[i].p1 - curves[i].p0, 1.0f, false);
                }
            }
        }

        /// <summary>
        /// Cuts this bezier curvev object using o, and d as the plane normal.
        /// </summary>
        /// <returns>The resulting curve objects.</returns>
        /// <param name="o">The cut's origin.</param>
        /// <param name="d">The cut's normal.</param>
        public List<BezierCurveObject> Cut(Vector2 o, Vector2 d)
        {
            List<BezierCurveObject> res = new List<BezierCurveObject>();

            // for all bezier curves, cut it and store the result
            List<BezierCurve> cuts = new List<BezierCurve>();
            List<int> cutDirs = new List<int>();
            List<bool> used = new List<bool>();
            for (int i = 0; i < curves.Count; i++)
            {
                List<BezierCurve> tmp = curves[i].Cut(o, d);
                for (int j = 0; j < tmp.Count; j++)
                {
                    // A piece is recorded when its start lies within 0.001 of the line (every piece
                    // after a cut, and a curve starting on the line), since the cross value is
                    // compared with 0.001 times the length of d. Recorded indices are the only
                    // places where a walk can jump across the line.
                    if (Mathf.Abs(d.x * (tmp[j].p0.y - o.y) - d.y * (tmp[j].p0.x - o.x)) < 0.001 * d.magnitude)
                    {
                        cutDirs.Add(cuts.Count);
                    }
                    // cuts holds every piece in outline order, so cuts[i+1] continues cuts[i] and
                    // the last piece wraps to the first; used runs parallel to it.
                    cuts.Add(tmp[j]);
                    used.Add(false);
                }
            }
            // Orders the recorded start points by their projection on d, so points that are
            // neighbours in cutDirs are also neighbours along the line.
            cutDirs.Sort((a, b) => { Vector2 pa = cuts[a].p0;
                return Vector2.Dot(pa, d).CompareTo(Vector2.Dot(cuts[b].p0, d));                         });

            // match +cut to -cut
            Dictionary<int, int> conns = new Dictionary<int, int>();
            // Pairs the first point with the second, the third with the fourth, and so on, in both
            // directions; with an odd count the point farthest along d stays unpaired. The indices
            // are distinct, so Add never meets a duplicate key.
            for (int i = 0; i < cutDirs.Count - 1; i += 2)
            {
                conns.Add(cutDirs[i], cutDirs[i + 1]);
                conns.Add(cutDirs[i + 1], cutDirs[i]);
            }

            // generating polygons
            for (int i = 0; i < cuts.Count; i++)
            {
                // Each unused piece starts a new loop. The walk moves this for loop's own i, so
                // scanning resumes after the index where the walk closed.
                if (!used[i])
                {
                    // walk through the segment curves
                    List<BezierCurve> walk = new List<BezierCurve>();
                    do
                    {
                        used[i] = true;
                        walk.Add(cuts[i]);

                        // Steps to the next piece in outline order, wrapping from the last piece
                        // to index 0.
                        i++;
                        if (i == cuts.Count)
                            i = 0;

                        // On reaching a paired point, the walk leaves the outline, adds a bridge
                        // to the partner point and continues from the partner's piece. Control
                        // points at one and two thirds of the way make this cubic a straight
                        // segment traced at even speed.
                        if (conns.ContainsKey(i))
                        {
                            int x = i;
                            conns.TryGetValue(i, out x);
                            walk.Add(new BezierCurve(cuts[i].p0, (cuts[i].p0 * 2 + cuts[x].p0) * 0.3333333f, (cuts[i].p0 + cuts[x].p0 * 2) * 0.3333333f, cuts[x].p0));
                            i = x;
                        }
                    }
                    while (!used[i]);

                    // collapse zero-area polygons : the two cuts are linking the same dot (the points rest on the cut)
                    // compute the signed area of the walk relative to the cut line
                    float sum = walk.Count * 3 * (-d.x * o.y + d.y * o.x);
                    // Adds d.x·(y−o.y) − d.y·(x−o.x) for p0, p1 and p2 of every curve; the
                    // starting walk.Count·3 term supplies the o parts. Each term is positive for
                    // points to the left of d. For example, with d (1,0) and o at the origin, the
                    // sum is just the total y of those points.
                    for (int j = 0; j < walk.Count; j++)
                    {
                        sum += d.x * (walk[j].p0.y + walk[j].p1.y + walk[j].p2.y) - d.y * (walk[j].p0.x + walk[j].p1.x + walk[j].p2.x);
                    }
                    // Keeps only loops whose sum exceeds 0.01·|d|, that is, loops lying mostly
                    // left of d. Loops on the other side, or flat along the line, are dropped, so
                    // Split gets the other side by cutting again with −dir.
                    if (sum > 0.01 * d.magnitude)
                    {
                        // generate curve object
                        res.Add(new BezierCurveObject(walk));
                    }
                }
            }
            return res;
        }
    }

    /// <summary>
    /// Solves original linear equation.
    /// </summary>
    /// <returns>solutions</returns>
    /// <param name="a">The a coefficient.</param>
    /// <param name="b">The b coefficient.</param>
    public static float[] solveLinear(float a, float b)
    {
        // A zero slope gives no root, even when b is also zero and every x would satisfy the
        // equation.
        if (a == 0)
        {
            return new float[0];
        }
        return new float[] { -b / a };
    }

    /// <summary>
    /// Solves quadric equation.
    /// </summary>
    /// <returns>The quadric's solution.</returns>
    /// <param name="a">The a coefficient.</param>
    /// <param name="b">The b coefficient.</param>
    /// <param name="c">The c coefficient.</param>
    public static float[] solveQuadric(float a, float b, float c)
    {
        if (a == 0)
        {
            return solveLinear(b, c);
        }

        // With no constant term, x factors out, giving the roots 0 and −b/a directly.
        if (c == 0)
        {
            return new float[] { 0, -b / a };
        }

        // Solve the quadratic equation
        b = -b / 2;
        // b now holds −b/2, so sqr is the discriminant divided by four.
        float sqr = b * b - a * c;
        if (sqr < 0)
        {
            // No real roots
            return new float[0];
        }
        // z takes the sign of b, so the square root is added rather than subtracted and no
        // cancellation occurs. The roots are c/z and z/a. Example x²−3x+2: b becomes 1.5, sqr is
        // 0.25 and z is 2, giving roots 1 and 2. A double root comes back twice.
        float z = b + (b > 0 ? Mathf.Sqrt(sqr) : -Mathf.Sqrt(sqr));

        return new float[] { c / z, z / a };
    }

    /// <summary>
    /// Solves cubic equation.
    /// </summary>
    /// <returns>The cubic's solution.</returns>
    /// <param name="a">The a coefficient.</param>
    /// <param name="b">The b coefficient.</param>
    /// <param name="c">The c coefficient.</param>
    /// <param name="d">The d coefficient.</param>
    public static float[] solveCubic(float a, float b, float c, float d)
    {
        // A zero leading coefficient drops to the quadratic solver.
        if (a == 0)
        {
            return solveQuadric(b, c, d);
        }

        // With d zero, x = 0 is a root; the others come from a·x²+b·x+c, and 0 is appended last.
        if (d == 0)
        {
            float[] z = solveQuadric(a, b, c);
            float[] zres = new float[z.Length + 1];
            z.CopyTo(zres, 0);
            zres[z.Length] = 0;
            return zres;
        }

        // The function is: a*x^3 + b*x^2 + c*x + d

        float g = -b / (3 * a); // inflection point
        // Horner steps at g: h and i are the quotient coefficients for dividing by (x−g), j is
        // f(g), k is f′(g), and di is f(g)/a.
        float h = a * g + b;
        float i = h * g + c;
        float j = i * g + d;
        float k = (a * g + h) * g + i; // and calculate the value
        float di = j / a;

        // The first guess moves g by the cube root of |di|, to the side opposite di's sign. When
        // k·a is negative the cubic has two turning points, at g ± √(−k/(3a)). The step is then
        // widened to at least √(−k/a) times the constant, so Newton starts beyond both turning
        // points.
        float root = Mathf.Pow(Mathf.Abs(di), (1.0f / 3.0f));
        if (k * a < 0) { root = 1.324718f * (root > Mathf.Sqrt(-k / a) ? root : Mathf.Sqrt(-k / a)); } // correct initial guess for large a
        float start = di > 0 ? g - root : g + root;

        // start equals g only when root is zero; g is then already a root, and h and i describe
        // the remaining quadratic as they stand.
        if (start != g)
        { // Root does not coincide with the inflection point
            do
            {
                // Newton iteration for root
                g = start;
                h = a * g + b;
                i = h * g + c;
                k = (a * g + h) * g + i;

                // Each pass takes a Newton step f(g)/f′(g), shrunk by the factor 0.999999, and
                // skips the step when f′(g) is zero. The loop stops once a step no longer moves
                // start in the starting direction. g is then the last estimate, and h and i are
                // its quotient coefficients.
                if (k != 0)
                {
                    start -= ((i * g + d) / k) * 0.999999f;
                }
            }
            while ((di > 0) ? start > g : start < g);

            // When |a|·g² outweighs |d/g|, h and i are rebuilt from the constant end instead: the
            // quotient satisfies i·g + d = 0 and h·g + c = i.
            if (Mathf.Abs(a) * g * g > Mathf.Abs(d / g))
            {
                i = -d / g;
                h = (i - c) / g;
            }
        }

        // The quotient a·x²+h·x+i supplies the other roots and g is appended last; the result is
        // unsorted and may hold values outside 0..1.
        float[] res = solveQuadric(a, h, i);
        float[] algn = new float[res.Length + 1];
        res.CopyTo(algn, 0);
        algn[res.Length] = g;
        return algn;
    }

    /// <summary>
    /// Splits a RageSpline (vector).
    /// </summary>
    /// <param name="o">A local RageSpline.</param>
    /// <param name="cutPoint">The cut's origin in Local Space.</param>
    /// <param name="dir">The cut's normal in Local Space.</param>
    public static void Split(RageSpline o, Vector2 cutPoint, Vector2 dir)
    {
        // cut the vector bezier object
        RageCutter.BezierCurveObject rbz = new RageCutter.BezierCurveObject(o);
        // Points are read from the RageSpline in world space, so the local cut is moved to world
        // space too. The line runs through cutPoint along dir, as the equation in BezierCurve.Cut
        // is built.
        dir = o.transform.TransformPoint(cutPoint + dir) - o.transform.TransformPoint(cutPoint);
        cutPoint = o.transform.TransformPoint(cutPoint);
        List<RageSvgObject> objs = new List<RageSvgObject>();
        // Outline, density, fill and gradient settings are copied from this ISpline to every
        // child.
        ISpline spline = Spline.GetSpline(o.gameObject);
        int i = 0;
        // Cutting with dir keeps the loops left of dir. They are named with L: the first takes no
        // number, and later ones take L2, L3 and so on.
        foreach (RageCutter.BezierCurveObject l in rbz.Cut(cutPoint, dir))
        {
            RageSvgObject rso = RageSvgObject.NewInstance();
            rso.Object = new GameObject();
            ++i;
            rso.Object.name = (i == 1 ? o.gameObject.name + "L" : o.gameObject.name + "L" + i);
            // Each child is parented to the original shape's transform.
            rso.Object.transform.parent = o.gameObject.transform;
            l.ApplyToNewRageSvgObject(ref rso);


            rso.Spline.OutlineType = spline.OutlineType;
            rso.Spline.VertexDensity = spline.VertexDensity;
            rso.Spline.FillType = spline.FillType;
            rso.Spline.FillColor = spline.FillColor;
            rso.Spline.FillType = spline.FillType;
            rso.Spline.FillGradient.StartColor = spline.FillGradient.StartColor;
            rso.Spline.FillGradient.EndColor = spline.FillGradient.EndColor;
            rso.Spline.FillGradient.StyleLocalPositioning = spline.FillGradient.StyleLocalPositioning;
            rso.Spline.FillGradient.Offset = spline.FillGradient.Offset;
            rso.Spline.FillGradient.Scale = spline.FillGradient.Scale;
            rso.Spline.FillGradient.Angle = spline.FillGradient.Angle;
            objs.Add(rso);
        }
        i = 0;
        // Cutting with −dir keeps the loops on the other side, named with R in the same way.
        foreach (RageCutter.BezierCurveObject l in rbz.Cut(cutPoint, -dir))
        {
            RageSvgObject rso = RageSvgObject.NewInstance();

            rso.Object = new GameObject();
            ++i;
            rso.Object.name = (i == 1 ? o.gameObject.name + "R" : o.gameObject.name + "R" + i);
            rso.Object.transform.parent = o.gameObject.transform;
            l.ApplyToNewRageSvgObject(ref rso);

            rso.Spline.OutlineType = spline.OutlineType;
            rso.Spline.VertexDensity = spline.VertexDensity;
            rso.Spline.FillType = spline.FillType;
            rso.Spline.FillColor = spline.FillColor;
            rso.Spline.FillType = spline.FillType;
            rso.Spline.FillGradient.StartColor = spline.FillGradient.StartColor;
            rso.Spline.FillGradient.EndColor = spline.FillGradient.EndColor;
            rso.Spline.FillGradient.StyleLocalPositioning = spline.FillGradient.StyleLocalPositioning;
            rso.Spline.FillGradient.Offset = spline.FillGradient.Offset;
            rso.Spline.FillGradient.Scale = spline.FillGradient.Scale;
            rso.Spline.FillGradient.Angle = spline.FillGradient.Angle;
            objs.Add(rso);
        }

        // Zero or one loop in total means the line did not divide the shape. The new children are
        // destroyed and the original keeps all its components.
        if (objs.Count <= 1)
        {
            foreach (RageSvgObject rso in objs)
            {
                DestroyImmediate(rso.Object);
            }
        }
        else
        {
            // Otherwise the original's mesh filters, mesh renderers and RageSpline components are
            // removed at once, leaving its GameObject as the parent of the pieces.
            foreach (Component comp in o.gameObject.GetComponents(typeof(MeshFilter)))
            {
                DestroyImmediate(comp);
            }

            foreach (Component comp in o.gameObject.GetComponents(typeof(MeshRenderer)))
            {
                DestroyImmediate(comp);
            }

            foreach (Component comp in o.gameObject.GetComponents(typeof(RageSpline)))
            {
                DestroyImmediate(comp);
            }

            foreach (RageSvgObject rso in objs)
            {
                // Each piece's mesh is rebuilt only after its points and settings have been set.
                rso.Spline.Rs.RefreshMeshInEditor(true, true, true);
            }
        }
    }
}
