/*
 * Holds the AudioSource settings that AudioSourceBuffer copies onto a pooled source before playing
 * it. Default3D, Default2D and GetDefault2D each build a fresh object, so a caller can change the
 * result without affecting other sounds. They differ only in panLevel, which is 1 for the 3D
 * preset and 0 for the 2D ones, and in the volume given to GetDefault2D. Clone makes an
 * independent copy of an existing set.
 */
using UnityEngine;
using System;

/// <summary>
/// Audio source parameters helper class.
/// </summary>
[System.Serializable]
public class AudioParams
{
    /// <summary>
    /// These initializers are what a new or inspector-serialized instance gets. They differ from
    /// the factory presets, which use logarithmic rolloff, a maxDistance of 500 and a dopplerLevel
    /// of 0.
    /// </summary>
    public int priority = 128;
    public float volume = 1f;
    public float pan = 0f;
    public float panLevel = 1f;
    public float pitch = 1f;
    public bool loop = false;
    public bool bypassEffects = false;
    public float spread = 0f;
    /// <summary>
    /// Copied to the source's rolloffMode by AudioSourceBuffer.AssignAudioParams.
    /// </summary>
    public AudioRolloffMode rollofMode = AudioRolloffMode.Linear;
    public float minDistance = 1f;
    public float maxDistance = 5f;
    public float dopplerLevel = 1f;
    /// <summary>
    /// Keeps the enum's default value unless it is set; the presets set it to Auto explicitly.
    /// </summary>
    public AudioVelocityUpdateMode velocityUpdateMode;

    // Returns default 3D initialized object.
    public static AudioParams Default3D
    {
        get
        {
            AudioParams audioParams = new AudioParams();
            audioParams.priority = 128;
            audioParams.volume = 1f;
            audioParams.pan = 0f;
            audioParams.panLevel = 1f;
            audioParams.pitch = 1f;
            audioParams.loop = false;
            audioParams.bypassEffects = false;
            audioParams.spread = 0f;
            audioParams.rollofMode = AudioRolloffMode.Logarithmic;
            audioParams.minDistance = 1f;
            audioParams.maxDistance = 500f;
            audioParams.dopplerLevel = 0f;
            audioParams.velocityUpdateMode = AudioVelocityUpdateMode.Auto;
            return audioParams;
        }
    }

    // Returns default 2D initialized object.
    public static AudioParams Default2D
    {
        get
        {
            AudioParams audioParams = new AudioParams();
            audioParams.priority = 128;
            audioParams.volume = 1f;
            audioParams.pan = 0f;
            // A panLevel of 0 is the only difference from Default3D.
            audioParams.panLevel = 0f;
            audioParams.pitch = 1f;
            audioParams.loop = false;
            audioParams.bypassEffects = false;
            audioParams.spread = 0f;
            audioParams.rollofMode = AudioRolloffMode.Logarithmic;
            audioParams.minDistance = 1f;
            audioParams.maxDistance = 500f;
            audioParams.dopplerLevel = 0f;
            audioParams.velocityUpdateMode = AudioVelocityUpdateMode.Auto;
            return audioParams;
        }
    }

    public static AudioParams GetDefault2D(float volume)
    {
        AudioParams audioParams = new AudioParams();
        audioParams.priority = 128;
        audioParams.volume = volume;
        audioParams.pan = 0f;
        audioParams.panLevel = 0f;
        audioParams.pitch = 1f;
        audioParams.loop = false;
        audioParams.bypassEffects = false;
        audioParams.spread = 0f;
        audioParams.rollofMode = AudioRolloffMode.Logarithmic;
        audioParams.minDistance = 1f;
        audioParams.maxDistance = 500f;
        audioParams.dopplerLevel = 0f;
        audioParams.velocityUpdateMode = AudioVelocityUpdateMode.Auto;
        return audioParams;
    }

    // Clone this object's values to new one.
    public AudioParams Clone()
    {
        // Copies every field one by one. A field added to the class must also be added here and in
        // AssignAudioParams, or it will not be carried over.
        AudioParams audioParams = new AudioParams()
        {
            priority = this.priority,
            volume = this.volume,
            pan = this.pan,
            panLevel = this.panLevel,
            pitch = this.pitch,
            loop = this.loop,
            bypassEffects = this.bypassEffects,
            spread = this.spread,
            rollofMode = this.rollofMode,
            minDistance = this.minDistance,
            maxDistance = this.maxDistance,
            dopplerLevel = this.dopplerLevel,
            velocityUpdateMode = this.velocityUpdateMode
        };
        return audioParams;
    }
}
