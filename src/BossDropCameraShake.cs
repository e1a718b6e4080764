/*
 * Adds no members and behaves exactly as EffectCameraShake, under its own component type.
 */
using UnityEngine;

public class BossDropCameraShake : EffectCameraShake {
}
