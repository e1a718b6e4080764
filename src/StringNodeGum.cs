/*
 * Adds no members, so it behaves exactly like StringNodeStart.
 */
using UnityEngine;

public class StringNodeGum : StringNodeStart {
}
