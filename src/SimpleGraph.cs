/*
 * A directed graph packed by SimpleGraphBuilder: the arcs of node i are the targets
 * arcs[nodes[i]] up to the start of node i+1 (or the end of arcs).
 */
public class SimpleGraph {
	public int[] nodes;
	public int[] arcs;

	public SimpleGraph(int nodeCount, int arcCount) {
		nodes = new int[nodeCount];
		arcs = new int[arcCount];
	}

	public int ArcCount(int node) {
		return (node + 1 < nodes.Length ? nodes[node + 1] : arcs.Length) - nodes[node];
	}
}
