/*
 * Snap socket whose holdEnabled flag decides whether the turbine may snap in.
 */
using UnityEngine;

public class TurbinaHolder : MonoBehaviour {

    public bool holdEnabled;

}
