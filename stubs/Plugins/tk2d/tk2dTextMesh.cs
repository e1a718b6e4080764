// Stand-in for 2D Toolkit: a text mesh holding its text. Nothing is drawn, so Commit has no mesh to rebuild.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";

	public void Commit() { }
}
