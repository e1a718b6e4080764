/*
 * Hands out clips from an array in shuffled rounds. Each round reshuffles the array in place, and
 * that is the caller's own array, because the field holds the reference passed in. It then steps
 * through the array to its last element, which is remembered so the next round does not open with
 * it.
 */
using System;
using UnityEngine;

public class AudioClipShuffle
{
    private AudioClip[] _audioClips;
    public AudioClip[] audioClips
    {
        get
        {
            return _audioClips;
        }
        set
        {
            _audioClips = value;
        }
    }
    private int currentIndex;
    private AudioClip lastAudioClip;

    public AudioClipShuffle(AudioClip[] clips)
    {
        this.audioClips = clips;
    }

    public AudioClip GetAudioClip()
    {
        if (audioClips == null) return null;
        if (audioClips.Length < 1) return null;
        if (audioClips.Length == 1) return audioClips[0];
        // A currentIndex of 0 starts a new round. With three clips, the calls return [0], then
        // [1], then [2]; the third call resets the index to 0 and stores [2] as lastAudioClip. If
        // the next shuffle puts that clip at [0], the round opens at [1] instead (with two clips,
        // that is the whole round).
        if (currentIndex <= 0)
        {
            Shuffle(audioClips);
            this.currentIndex = 1;
            if (lastAudioClip == null) // First time.
            {
                return audioClips[0];
            }
            if (lastAudioClip == audioClips[0]) // Prevent repeat same audio clip again.
            {
                lastAudioClip = audioClips[currentIndex++];
                if (currentIndex >= audioClips.Length) currentIndex = 0; // Two clips: this round is over.
                return lastAudioClip;
            }
            return audioClips[0];
        }
        if (currentIndex < audioClips.Length - 1)
        {
            currentIndex++;
            return audioClips[currentIndex - 1];
        }
        else
        {
            currentIndex = 0;
            lastAudioClip = audioClips[audioClips.Length - 1];
            return lastAudioClip;
        }
    }

    /// <summary>
    /// Fisher-Yates Shuffle
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="array"></param>
    public static void Shuffle<T>(T[] array)
    {
        // Walks i down from Length to 2 and swaps slot i-1 with a random slot j in 0..i-1, since
        // the integer Range excludes its upper bound.
        for (int i = array.Length; i > 1; i--)
        {
            int j = UnityEngine.Random.Range(0, i);
            T t = array[j];
            array[j] = array[i - 1];
            array[i - 1] = t;
        }
    }
}
