/// <summary>
/// Five job kinds: modifier work plus face or vertex normal and tangent calculation.
/// </summary>
public enum MegaJobType
{
	Modifier,
	FaceNormalCalc,
	VertexNormalCalc,
	FaceTangentCalc,
	VertexTangentCalc,
}
