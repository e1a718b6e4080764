/*
 * Checks two library pieces. SimpleGraphBuilder packs every node's arcs into one flat array and
 * gives each node a start offset into it. RageCutter leaves a closed RageSpline whole when the
 * cutting line misses it. When the line crosses it, the shape is replaced by left and right child
 * shapes, and a single Bezier edge is cut at each crossing along the line.
 */
using UnityEngine;
using Xunit;

// Graph builder, RageSpline cutter.
public class LibraryTests : GameTest
{
	[Fact]
	public void GraphBuilderPacksEachNodesArcsAfterTheLast()
	{
		SimpleGraphBuilder builder = new SimpleGraphBuilder();
		builder.NewNode();
		builder.AddArcs(1, 2);
		builder.NewNode();
		builder.NewNode();
		builder.AddArcs(0);
		SimpleGraph graph = builder.Build();
		// Node 0 takes arcs 1 and 2 from offset 0. Node 1 adds none, so it starts at 2. Node 2
		// also starts at 2 and holds arc 0.
		Assert.Equal(new[] { 0, 2, 2 }, graph.nodes);
		Assert.Equal(new[] { 1, 2, 0 }, graph.arcs);
	}

	// A line missing the shape leaves it whole; one across it, given in the shape's own space, cuts
	// it into two child shapes. An edge that a line crosses twice is cut at both crossings in order.
	[Fact]
	public void SplitCutsAClosedShapeIntoTwoChildShapesAlongALineAcrossIt()
	{
		RageSpline shape = Make("rock", new Vector3(10f, 0f, 0f)).AddComponent<RageSpline>();
		shape.gameObject.AddComponent<MeshFilter>();
		shape.fillColor = Color.red;
		foreach (Vector2 p in new[] { new Vector2(-1f, -1f), new Vector2(1f, -1f), new Vector2(1f, 1f), new Vector2(-1f, 1f) })
			shape.AddPoint(shape.GetPointCount(), p, Vector3.zero, Vector3.zero, 1f, false);
		// In its own space the square spans -1 to 1 on x, so the vertical line at x 10 misses it,
		// even though 10 is the object's world x.
		RageCutter.Split(shape, new Vector2(10f, 0f), Vector2.up);
		Assert.Equal(4, shape.GetPointCount());
		Assert.NotNull(shape.GetComponent<MeshFilter>());
		Assert.Equal(0, shape.transform.childCount);

		// Once cut, the parent keeps neither RageSpline nor MeshFilter and only holds the two
		// pieces, named from its own name plus L and R.
		RageCutter.Split(shape, Vector2.zero, Vector2.up);
		GameObject rock = GameObject.Find("rock");
		Assert.Null(rock.GetComponent<RageSpline>());
		Assert.Null(rock.GetComponent<MeshFilter>());
		Assert.Equal(2, rock.transform.childCount);
		foreach (string side in new[] { "rockL", "rockR" })
		{
			RageSpline piece = GameObject.Find(side).GetComponent<RageSpline>();
			Assert.Equal(4, piece.GetPointCount());
			Assert.Equal(Color.red, piece.fillColor);
			foreach (RageSpline.Point p in piece.points)
				Assert.True(side == "rockL" ? p.position.x <= 10.001f : p.position.x >= 9.999f);
		}

		RageCutter.BezierCurve edge = new RageCutter.BezierCurve(Vector2.zero, new Vector2(1f, 4f), new Vector2(2f, 1f), new Vector2(3f, 0f));
		System.Collections.Generic.List<RageCutter.BezierCurve> pieces = edge.Cut(new Vector2(0f, 0.5f), Vector2.right);
		// The control points pull the curve up and it ends back at y 0, so y 0.5 is crossed once
		// rising and once falling. That gives three pieces, and the middle one runs left to right
		// between the two crossings.
		Assert.Equal(3, pieces.Count);
		Assert.Equal(0.5f, pieces[1].p0.y, 3);
		Assert.Equal(0.5f, pieces[1].p3.y, 3);
		Assert.True(pieces[1].p0.x < pieces[1].p3.x);
	}
}
