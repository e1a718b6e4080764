/*
 * Resets a rope puzzle: every node (the nodes listed, else the StringNodes under this object) gets
 * back the link the scene started with, unbroken, and the rope's end returns to its start.
 */
using UnityEngine;

public class StringPuzzleManager : ResetterBase {
	public StringNode[] nodes;

	void Awake() {
		if (nodes == null || nodes.Length == 0)
			nodes = GetComponentsInChildren<StringNode>();
	}

	public override void effectStart() {
		callOnEffectStarted();
		foreach (StringNode node in nodes) {
			if (node != null)
				node.resetNode();
		}
		callOnEffectFinished();
	}
}
