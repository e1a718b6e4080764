/*
 * Marks the lightning a storm cloud carries. Its collider is what the cable car cabin
 * (LanovkaController) waits to be hit by; PortalPuzzle plays a sound when a merge makes a cloud
 * with one.
 */
using UnityEngine;

public class Flash : MonoBehaviour
{
}
