// Stand-in for MegaFiers (mesh modifiers): the components hold the values the game sets; no mesh is deformed.
using UnityEngine;

public class MegaBox3 { }

public class MegaModifiers : MonoBehaviour { }

public class MegaModifyObject : MegaModifiers
{
	public void ReStart() { }
	public void MeshUpdated() { }
}

public class MegaModifier : MonoBehaviour
{
	public void MeshChanged() { }
}

public class MegaMelt : MegaModifier
{
	public float Amount;
}

public class MegaWave : MegaModifier
{
	public float amp;
	public float amp2;
	public float phase;
}

public class MegaSkew : MegaModifier
{
	public float amount;
}
