/*
 * Holds a track trigger reference and a minimum speed value.
 */
using UnityEngine;

public class DriftTrapTrigger : MonoBehaviour
{
  public TrackTrigger trigger;
  public float minSpeed = 0.7f;
}
