/*
 * Draws a two-point world-space LineRenderer from this object to secondObject, reusing or adding
 * the renderer and styling it with the width, color and material fields. Awake sets up and
 * positions the line once, and nothing here repositions it later, so updateLine must be called
 * again after either end moves.
 */
using UnityEngine;

public class LineKeeper : MonoBehaviour
{
    public Material materialLana;
    public Transform secondObject;
    public LineRenderer line;
    public float sirkaLana = 0.1f;
    public Color barvyLana1 = Color.gray;
    public Color barvyLana2 = Color.gray;

	void Awake()
	{
		initLine();		
		updateLine();
	}

	public virtual void initLine()
	{
		if (line == null) line = GetComponent<LineRenderer>();
		if (line == null) line = gameObject.AddComponent<LineRenderer>();

		if (line != null)
		{
			line.SetWidth(sirkaLana, sirkaLana);
			line.SetColors(barvyLana1, barvyLana2);
			line.material = materialLana;
			line.useWorldSpace = true;
			line.SetVertexCount(2);
		}		
	}

    public void updateLine()
    {
        if (line != null && secondObject != null)
        {
            line.SetPosition(0, transform.position);
            line.SetPosition(1, secondObject.position);
        }
    }

    void OnDrawGizmosSelected()
    {
        if (secondObject != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position, secondObject.position);
        }
    }
}
