/*
 * Marks a water surface trigger: a fly falling into it stops and sinks (FlyController).
 */
using UnityEngine;

public class SplashWater : MonoBehaviour
{
}
