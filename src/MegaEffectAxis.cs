/// <summary>
/// Effect axis choices: X, Y, or both together as XY.
/// </summary>
public enum MegaEffectAxis { X, Y, XY };
