/*
 * Draws an AudioClip's waveform as gizmo lines while the object is selected, laid along world z
 * from this object's position over length units, with amplitude scaled by scale, inside a wire
 * box. Sample data is read once and cached until the clip changes. channel chooses the left, right
 * or both interleaved stereo channels.
 */
using UnityEngine;

public class WaveformDisplay : MonoBehaviour
{
    public AudioClip audioClip;
    public enum Channel { LEFT, RIGHT, BOTH };
    public Channel channel = Channel.BOTH;

    public float length = 1f;
    public float scale = 1f;
    
    private float[] clipSamples;
    private AudioClip lastAudioClip;

    void Awake()
    {
   
    }

    private void GetSamples()
    {
        // GetData fills interleaved samples, so a stereo clip stores left at even indices and
        // right at odd ones.
        clipSamples = new float[audioClip.samples * audioClip.channels];
        audioClip.GetData(clipSamples, 0);
    }

    void OnDrawGizmosSelected()
    {
        if (audioClip == null) return;
        if (clipSamples == null || lastAudioClip != audioClip) GetSamples();
        if (length < 0.01f) length = 0.01f;
        if (clipSamples.Length <= 0) return;

        lastAudioClip = audioClip;
       
        float lastSampleValue = 0;
        // Spacing uses the total interleaved count, so each channel still spans the full length: a
        // one-second 44100 Hz stereo clip has 88200 samples, and each channel draws 44100
        // segments.
        float zLength = length / clipSamples.Length;
        int lastZPoint = 0;

        if (audioClip.channels == 1)
        {
            for (int i = 0; i < clipSamples.Length; i++)
            {
                // Each segment joins the previous sample to the current one. The first segment
                // starts from value 0 at index 0, and every z is shifted back by half a step.
                Gizmos.DrawLine(transform.position + new Vector3(0, lastSampleValue * scale * 0.5f, lastZPoint * zLength - zLength * 0.5f),
                                transform.position + new Vector3(0, clipSamples[i] * scale * 0.5f, i * zLength - zLength * 0.5f));
                lastSampleValue = clipSamples[i];
                lastZPoint = i;
            }
            // Mono clips force channel back to LEFT.
            channel = Channel.LEFT;
        }
        else if (channel == Channel.LEFT)
        {
            for (int i = 0; i < clipSamples.Length; i += 2)
            {
                Gizmos.DrawLine(transform.position + new Vector3(0, lastSampleValue * scale * 0.5f, lastZPoint * zLength - zLength * 0.5f),
                                transform.position + new Vector3(0, clipSamples[i] * scale * 0.5f, i * zLength - zLength * 0.5f));
                lastSampleValue = clipSamples[i];
                lastZPoint = i;
            }
        }
        else if (channel == Channel.RIGHT)
        {
            for (int i = 1; i < clipSamples.Length; i += 2)
            {
                Gizmos.DrawLine(transform.position + new Vector3(0, lastSampleValue * scale * 0.5f, lastZPoint * zLength - zLength * 0.5f),
                                transform.position + new Vector3(0, clipSamples[i] * scale * 0.5f, i * zLength - zLength * 0.5f));
                lastSampleValue = clipSamples[i];
                lastZPoint = i;
            }
        }
        else if (channel == Channel.BOTH)
        {
            for (int i = 0; i < clipSamples.Length; i += 2)
            {
                // In BOTH mode each channel is drawn at half height: left centred scale/4 above
                // the origin and right scale/4 below, each with amplitude scale/4.
                Gizmos.DrawLine(transform.position + new Vector3(0, lastSampleValue * scale * 0.25f + scale * 0.25f, lastZPoint * zLength - zLength * 0.5f),
                                transform.position + new Vector3(0, clipSamples[i] * scale * 0.25f + scale * 0.25f, i * zLength - zLength * 0.5f));
                lastSampleValue = clipSamples[i];
                lastZPoint = i;
            }
            lastZPoint = 0;
            lastSampleValue = 0;
            for (int i = 1; i < clipSamples.Length; i += 2)
            {
                Gizmos.DrawLine(transform.position + new Vector3(0, lastSampleValue * scale * 0.25f - scale * 0.25f, lastZPoint * zLength - zLength * 0.5f),
                                transform.position + new Vector3(0, clipSamples[i] * scale * 0.25f - scale * 0.25f, i * zLength - zLength * 0.5f));
                lastSampleValue = clipSamples[i];
                lastZPoint = i;
            }
        }
        // The box height of scale matches the ±scale/2 reach of full-scale samples in the
        // single-channel views.
        Gizmos.DrawWireCube(transform.position + new Vector3(0, 0, length * 0.5f), new Vector3(0, scale, length));
    }

}
