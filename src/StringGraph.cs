/*
 * The routing a rope must take: route lists the nodes it must run through, in order. Awake packs
 * the route into a SimpleGraph (an arc from each node to the next); each frame the rope's links are
 * checked against the arcs, and onSolved is raised when they all hold (again after they stopped
 * holding, e.g. after a reset).
 */
using UnityEngine;

public class StringGraph : MonoBehaviour {
	public StringNode[] route;

	public event System.Action onSolved;

	protected SimpleGraph graph;
	protected bool solved = false;

	void Awake() {
		SimpleGraphBuilder builder = new SimpleGraphBuilder();
		for (int i = 0; i < route.Length; i++) {
			builder.NewNode();
			if (i + 1 < route.Length)
				builder.AddArcs(i + 1);
		}
		graph = builder.Build();
	}

	void Update() {
		bool now = isSolved();
		if (now && !solved && onSolved != null)
			onSolved();
		solved = now;
	}

	public bool isSolved() {
		if (graph.nodes.Length == 0)
			return false;
		for (int i = 0; i < graph.nodes.Length; i++) {
			for (int a = graph.nodes[i]; a < graph.nodes[i] + graph.ArcCount(i); a++) {
				if (route[i].nextNode != route[graph.arcs[a]])
					return false;
			}
		}
		return true;
	}
}
