/*
 * Emits the given count of particles from the assigned system, if one is set.
 */
using UnityEngine;

public class EmitParticlesHelp : MonoBehaviour
{
    public ParticleSystem tapParticleSystem;

    public void EmitTapParticles(int value)
    {
        if (tapParticleSystem != null)
        {
            tapParticleSystem.Emit(value);
        }
    }
}
