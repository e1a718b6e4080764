/// <summary>
/// Falloff choices Gauss, Linear and Point, numbered zero to two.
/// </summary>
public enum MegaFallOff { Gauss, Linear, Point };
