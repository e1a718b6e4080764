/// <summary>
/// Integration schemes: Euler, Verlet, time-corrected Verlet and MidPoint, in that order.
/// </summary>
public enum MegaIntegrator { Euler, Verlet, VerletTimeCorrected, MidPoint };
