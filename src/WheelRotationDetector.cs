/*
 * Component with no members; it only exists as a type.
 */
using UnityEngine;

public class WheelRotationDetector : MonoBehaviour
{
}
