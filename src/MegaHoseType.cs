/// <summary>
/// Hose cross-section shapes: Round, Rectangle and DSection, numbered from zero.
/// </summary>
public enum MegaHoseType
{
	Round,
	Rectangle,
	DSection,
}
