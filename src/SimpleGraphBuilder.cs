/*
 * Collects a directed graph node by node and packs it into a SimpleGraph. All arc targets go into
 * one shared arcs array, and graph.nodes[i] gives the index where node i's arcs begin.
 */
using UnityEngine;
using System.Collections;

public class SimpleGraphBuilder {
	
	// 'nodes' serves as a list of nodes.
	// Items are indices into the 'arcs' list,
	// with the precondition that they appear
	// in the order of the nodes they represent.
	private ArrayList nodes;
	
	// Running total of arcs added to arcs list
	private int arcTotal;
	
	public SimpleGraphBuilder ()
	{
		nodes = new ArrayList();
	}
		
	public void NewNode ()
	{
		nodes.Add( new ArrayList() );
	}
	
	/// <summary>
	/// NewNode must be called first; arcs always go to the most recently added node.
	/// </summary>
	public void AddArcs (params int[] targetNodes)
	{
		// Operate on last node added
		ArrayList arcList = (ArrayList)nodes[ nodes.Count - 1 ];
		
		foreach ( int target in targetNodes )
			arcList.Add( target );
	
		// Keep track of running total
		arcTotal += targetNodes.Length;
	}
	
	public SimpleGraph Build ()
	{
		SimpleGraph graph = new SimpleGraph (nodes.Count, arcTotal);
		
		// Example: nodes with arcs {1,2}, {} and {0} give nodes = [0,2,2] and arcs = [1,2,0].
		int j = 0;
		for ( int i = 0 ; i < nodes.Count; i++ )
		{
			graph.nodes[ i ] = j;
			ArrayList nodeArcs = (ArrayList)nodes[i];
			nodeArcs.CopyTo(graph.arcs, j);
			j += nodeArcs.Count;
		}
		
		return graph;
	}
}
