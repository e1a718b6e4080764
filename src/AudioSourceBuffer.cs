/*
 * Runs a fixed pool of child AudioSources, reached through a static Instance, so that many clips,
 * including the same clip, can sound at once. Every Play variant takes a source from
 * GetFreeAudioSource, which reuses a stopped source or takes over the one furthest through its
 * clip. It then copies the first AudioParams given, or a 2D or 3D preset, onto that source. The
 * PlaySync variants align playback to note boundaries of the BPM tempo. Only the Play overloads
 * track their sources, scaling each volume by the saved master volume and rescaling it when that
 * setting changes; Update prunes finished sources every three seconds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/*
 *	AudioSourceBuffer - puffered version of the AudioSource object.
 *	Always use aliased sounds to allow multiple firing same sounds at the same time.
 */

public class AudioSourceBuffer : MonoBehaviour
{

    /// <summary>
    /// Note lengths in beats. GetTempoRatio maps DOUBLE_WHOLE to 8 and halves the value for each
    /// step down to T64TH at 0.0625; ZERO maps to 0.
    /// </summary>
    public enum NoteTempo
    {
        DOUBLE_WHOLE = 0,
        WHOLE,
        HALF,
        QUARTER,
        EIGHTH,
        SIXTEENTH,
        T32ND,
        T64TH,
        ZERO
    }

    // Protected values
    protected static float GARBAGE_COLLECTING_TIMEOUT = 3f;
    /// <summary>
    /// Static, so the pruning interval in GarbageCollect is shared by every instance and carries
    /// across scene loads.
    /// </summary>
    protected static float lastGarbageCollectTime = 0f;
    /// <summary>
    /// Copied from SaveManager in Awake and on each change event. It multiplies the base volume of
    /// sources started through Play.
    /// </summary>
    private static float masterSoundVolume = 1f;

    public static AudioSourceBuffer Instance;
    /// <summary>
    /// The inspector value, pushed into the static BPM in Awake. The BPM setter writes back here,
    /// so the two stay equal.
    /// </summary>
    [HideInInspector] public int bpm = 100;
    
    /// <summary>
    /// When set, Awake instantiates the Resources prefab named by musicPrefabLo as a child of this
    /// object.
    /// </summary>
    public bool loadMusicPrefabs = false;
    public string musicPrefabLo;
    public string musicPrefabHi;

    // Easy access to beat per second ratio
    private static int _bpm;
    public static int BPM
    {
        get { return _bpm; }
        // Negative values are raised to 0. _bps is stored as 60 / bpm, which is the length of one
        // beat in seconds: 100 BPM gives 0.6.
        set
        {
            if (value < 0) 
                value = 0;
            _bpm = value;
            _bps = 60f / value;
            if (Instance != null)
                Instance.bpm = _bpm;
        }
    }
    private static float _bps;

    // Holder of the audio sources
    private AudioSource[] audioSources;
    /// <summary>
    /// The pool size is fixed from this value when Awake runs, so changing it later has no effect.
    /// </summary>
    public int maxAudioSources = 10;
    /// <summary>
    /// Sources started through Play that have not yet been pruned; this is the list the master
    /// volume handler rescales.
    /// </summary>
    private static List<AudioSource> audioSourcesPlaying;
    /// <summary>
    /// Each source's volume from its AudioParams before the master multiply. Keeping the base lets
    /// a master volume change rescale from it instead of compounding.
    /// </summary>
    private static Dictionary<AudioSource, float> audioSourcesVolumes;


    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        // Init singleton
        AudioSourceBuffer[] instances = (AudioSourceBuffer[])FindObjectsOfType(typeof(AudioSourceBuffer));
        // Keeps the first instance Unity finds as Instance and destroys the GameObjects of all the
        // others.
        if (instances != null)
        {
            for (int i = 0; i < instances.Length; i++)
            {
                if (i > 0)
                {
                    Destroy(instances[i].gameObject);
                }
            }
            Instance = instances[0];
        }
        else
        {
            Instance = this;
        }


        // Set some global values
        AudioSourceBuffer.BPM = this.bpm;
        // Creates the pool: one child GameObject with an AudioSource per slot, parented under this
        // object so they go away with it.
        this.audioSources = new AudioSource[maxAudioSources];
        audioSourcesPlaying = new List<AudioSource>();
        audioSourcesVolumes = new Dictionary<AudioSource, float>();
        // Read here as well, because the change event covers only later changes.
        masterSoundVolume = SaveManager.masterSoundVolume;

        // Create and init emediate buffer.
        for (int i = 0, length = audioSources.Length; i < length; i++)
        {
            GameObject go = new GameObject("Audio " + i);
            go.transform.parent = this.transform;
            audioSources[i] = go.AddComponent<AudioSource>();
        }
        
        if (loadMusicPrefabs == true)
        {
            string resPref = musicPrefabLo;

            GameObject musicPrefab = (GameObject)GameObject.Instantiate(Resources.Load(resPref));
            musicPrefab.transform.parent = this.transform;
        }
    }

    void OnEnable()
    {
        // Subscribes on enable and unsubscribes on disable, so a disabled buffer does not react to
        // master volume changes. The handler is static and works on the static collections.
        SaveManager.onMasterSoundVolumeChanged += OnMasterSoundVolumeChanged;
    }

    void OnDisable()
    {
        SaveManager.onMasterSoundVolumeChanged -= OnMasterSoundVolumeChanged;
    }

    void OnDestroy()
    {
        // Clears Instance when it is this buffer, so every static Play call returns null once the
        // buffer is gone (a destroyed duplicate leaves the kept one), and then destroys the pooled
        // children.
        if (Instance == this)
            Instance = null;
        if (audioSources != null)
        {
            for (int i = 0, length = audioSources.Length; i < length; i++)
            {
                AudioSource audioSource = audioSources[i];
                if (audioSource != null)
                {
                    Destroy(audioSource.gameObject);
                    audioSource = null;
                }
            }
        }
        audioSources = null;
    }


    // Plays the clip synchronized with the global music with attached audio params.
    public static AudioSource PlaySync(AudioClip clip, NoteTempo noteTempo, params AudioParams[] audioParams)
    {
        // Every entry point returns null while no buffer exists.
        if (Instance == null) return null;

        AudioSource audioSource = GetFreeAudioSource();
        if (audioSource != null)
        {
            // Stopped before the clip changes, since GetFreeAudioSource may hand back a source
            // that is still playing.
            audioSource.Stop();
            audioSource.clip = clip;

            // Calculate audio time delay for par.
            int timeSamples = GetCurrentDelayTime(clip, Time.realtimeSinceStartup, noteTempo);
            // Starts playback that many samples into the clip rather than delaying it. Example: at
            // 100 BPM with QUARTER notes and a realtime of 10.0 s, the next boundary is
            // ceil(10/0.6) × 0.6 = 10.2 s, so playback starts 8820 samples in.
            audioSource.timeSamples = timeSamples;

            // Apply audio params.
            if (audioParams.Length > 0)
            {
                // Only the first AudioParams is used; with none given, the 2D preset applies.
                // AssignAudioParams overwrites volume, so sources started here are not scaled by
                // the master volume.
                AssignAudioParams(audioSource, audioParams[0]);
            }
            else
            {
                AssignAudioParams(audioSource, AudioParams.Default2D);
            }

            // Play
            audioSource.Play();
        }
        return audioSource;
    }

    // Plays the clip synchronized with the global music in 3D space with attached audio params.
    public static AudioSource PlaySync3D(AudioClip clip, NoteTempo noteTempo, Vector3 worldPosition, params AudioParams[] audioParams)
    {
        if (Instance == null) return null;

        AudioSource audioSource = GetFreeAudioSource();
        if (audioSource != null)
        {
            // Moves the pooled child to the sound's world position; the 3D preset is used when no
            // AudioParams is given.
            audioSource.transform.position = worldPosition;
            audioSource.clip = clip;
            audioSource.timeSamples = GetCurrentDelayTime(clip, Time.realtimeSinceStartup, noteTempo);

            // Apply audio params.
            if (audioParams.Length > 0)
            {
                AssignAudioParams(audioSource, audioParams[0]);
            }
            else
            {
                AssignAudioParams(audioSource, AudioParams.Default3D);
            }

            // Play
            audioSource.Play();
        }
        return audioSource;
    }

    // Plays the clip synchronized with the global music with delay and attached audio params.
    public static AudioSource PlaySyncDelay(AudioClip clip, NoteTempo noteTempo, params AudioParams[] audioParams)
    {
        if (Instance == null) return null;

        AudioSource audioSource = GetFreeAudioSource();
        if (audioSource != null)
        {
            // The clip starts from its beginning after a delay. Play(ulong) takes that delay in
            // samples at 44.1 kHz, which matches the 44100 factor in GetCurrentDelayTime.
            audioSource.clip = clip;

            // Apply audio params.
            if (audioParams.Length > 0)
            {
                AssignAudioParams(audioSource, audioParams[0]);
            }
            else
            {
                AssignAudioParams(audioSource, AudioParams.Default2D);
            }

            // Play
            audioSource.Play((ulong)GetCurrentDelayTime(clip, Time.realtimeSinceStartup, noteTempo));
        }
        return audioSource;
    }

    // Plays the clip synchronized with the global music with delay in 3D space and attached audio params.
    public static AudioSource PlaySync3dDelay(AudioClip clip, NoteTempo noteTempo, Vector3 worldPosition, params AudioParams[] audioParams)
    {
        if (Instance == null) return null;

        AudioSource audioSource = GetFreeAudioSource();
        if (audioSource != null)
        {
            // Same delayed start as PlaySyncDelay, but placed at a world position and using the 3D
            // preset by default.
            audioSource.transform.position = worldPosition;
            audioSource.clip = clip;

            // Apply audio params.
            if (audioParams.Length > 0)
            {
                AssignAudioParams(audioSource, audioParams[0]);
            }
            else
            {
                AssignAudioParams(audioSource, AudioParams.Default3D);
            }

            // Play
            audioSource.Play((ulong)GetCurrentDelayTime(clip, Time.realtimeSinceStartup, noteTempo));
        }
        return audioSource;
    }

    // Plays the clip with delay in time and attached audio params.
    public static AudioSource PlaySync(AudioClip clip, NoteTempo noteTempo, float time, params AudioParams[] audioParams)
    {
        if (Instance == null) return null;

        AudioSource audioSource = GetFreeAudioSource();
        if (audioSource != null)
        {
            audioSource.clip = clip;
            audioSource.timeSamples = GetCurrentDelayTime(clip, Time.realtimeSinceStartup + time, noteTempo);

            // Apply audio params.
            if (audioParams.Length > 0)
            {
                AssignAudioParams(audioSource, audioParams[0]);
            }
            else
            {
                AssignAudioParams(audioSource, AudioParams.Default2D);
            }

            // Play
            audioSource.Play();
        }
        return audioSource;
    }

    // Plays the clip in 3D space and with delay in time and attached audio params.
    public static AudioSource PlaySync3D(AudioClip clip, NoteTempo noteTempo, float time, Vector3 worldPosition, params AudioParams[] audioParams)
    {
        if (Instance == null) return null;

        AudioSource audioSource = GetFreeAudioSource();
        if (audioSource != null)
        {
            audioSource.transform.position = worldPosition;
            audioSource.clip = clip;

            // Calculate audio time delay for par.
            int timeSamples = GetCurrentDelayTime(clip, Time.realtimeSinceStartup + time, noteTempo);
            // The boundary is found for realtime plus time. When the samples until that boundary
            // are at least the clip's length, the source is returned with its clip and position
            // set, but with no params applied and playback not started.
            if (timeSamples >= clip.samples)
            {
                // Too long sound for playing.
                return (audioSource);
            }
            audioSource.timeSamples = timeSamples;

            // Apply audio params.
            if (audioParams.Length > 0)
            {
                AssignAudioParams(audioSource, audioParams[0]);
            }
            else
            {
                AssignAudioParams(audioSource, AudioParams.Default3D);
            }

            // Play
            audioSource.Play();
        }
        return audioSource;
    }

    // Plays the clip with delay in time and attached audio params.
    public static AudioSource PlaySyncDelay(AudioClip clip, NoteTempo noteTempo, float time, params AudioParams[] audioParams)
    {
        if (Instance == null) return null;

        AudioSource audioSource = GetFreeAudioSource();
        if (audioSource != null)
        {
            // As in PlaySyncDelay, but the delay is measured to the first note boundary after
            // realtime plus time. With time 0.5, 0.6 s beats and a realtime of 10.0 s, the
            // boundary is ceil(10.5/0.6) × 0.6 = 10.8 s. The delay is 10.8 - 10.5 = 0.3 s, or
            // 13230 samples.
            audioSource.clip = clip;

            // Apply audio params.
            if (audioParams.Length > 0)
            {
                AssignAudioParams(audioSource, audioParams[0]);
            }
            else
            {
                AssignAudioParams(audioSource, AudioParams.Default2D);
            }

            // Play
            audioSource.Play((ulong)GetCurrentDelayTime(clip, Time.realtimeSinceStartup + time, noteTempo));
        }
        return audioSource;
    }

    // Plays the clip in 3D space and with delay in time and attached audio params.
    public static AudioSource PlaySync3dDelay(AudioClip clip, NoteTempo noteTempo, float time, Vector3 worldPosition, params AudioParams[] audioParams)
    {
        if (Instance == null) return null;

        AudioSource audioSource = GetFreeAudioSource();
        if (audioSource != null)
        {
            audioSource.transform.position = worldPosition;
            audioSource.clip = clip;

            // Apply audio params.
            if (audioParams.Length > 0)
            {
                AssignAudioParams(audioSource, audioParams[0]);
            }
            else
            {
                AssignAudioParams(audioSource, AudioParams.Default3D);
            }

            // Play
            audioSource.Play((ulong)GetCurrentDelayTime(clip, Time.realtimeSinceStartup + time, noteTempo));
        }
        return audioSource;
    }

    // Play the clip with delay in samples and attached audio params.
    public static AudioSource PlaySync(AudioClip clip, int timeSamples, params AudioParams[] audioParams)
    {
        if (Instance == null) return null;

        AudioSource audioSource = GetFreeAudioSource();
        if (audioSource != null)
        {
            audioSource.clip = clip;
            // The caller gives the start position directly in samples, with no tempo alignment.
            audioSource.timeSamples = timeSamples;

            // Apply audio params.
            if (audioParams.Length > 0)
            {
                AssignAudioParams(audioSource, audioParams[0]);
            }
            else
            {
                AssignAudioParams(audioSource, AudioParams.Default2D);
            }

            audioSource.Play();
        }
        return audioSource;
    }

    // Play the clip with delay in samples and attached audio params.
    public static AudioSource Play(AudioClip clip, int timeSamples, params AudioParams[] audioParams)
    {
        if (Instance == null) return null;

        AudioSource audioSource = GetFreeAudioSource();
        if (audioSource != null)
        {
            audioSource.clip = clip;
            // Apply audio params.
            if (audioParams.Length > 0)
            {
                AssignAudioParams(audioSource, audioParams[0]);
            }
            else
            {
                AssignAudioParams(audioSource, AudioParams.Default2D);
            }

            // Play registers its source for master volume tracking. The 3D and PlaySync variants
            // do not, and leave the volume as set by AudioParams.
            if (audioSourcesPlaying != null)
                audioSourcesPlaying.Add(audioSource);

            if (audioSourcesVolumes != null)
            {
                // Remove comes before Add because a reused source may already have an entry, and
                // Dictionary.Add throws on a duplicate key. The stored value is the AudioParams
                // volume before scaling.
                audioSourcesVolumes.Remove(audioSource);
                audioSourcesVolumes.Add(audioSource, audioSource.volume);
            }
            // The master scale is applied after AssignAudioParams, which would otherwise overwrite
            // it. A volume of 0.8 with master 0.5 plays at 0.4, and 0.8 is stored.
            audioSource.volume *= masterSoundVolume;

            // Here timeSamples is a start delay, not a start position as in PlaySync(clip, int,
            // ...).
            audioSource.Play(((ulong)timeSamples));
        }
        return audioSource;
    }

    // Each parameters can be passed in unlimited number.
    public static AudioSource Play(AudioClip clip, params AudioParams[] audioParams)
    {
        if (Instance == null) return null;

        AudioSource audioSource = GetFreeAudioSource();
        if (audioSource != null)
        {
            audioSource.clip = clip;
            // Apply audio params.
            if (audioParams.Length > 0)
            {
                AssignAudioParams(audioSource, audioParams[0]);
            }
            else
            {
                AssignAudioParams(audioSource, AudioParams.Default2D);
            }

            // Same registration and master scaling as the overload above, but started without
            // delay.
            if (audioSourcesPlaying != null)
                audioSourcesPlaying.Add(audioSource);

            if (audioSourcesVolumes != null)
            {
                audioSourcesVolumes.Remove(audioSource);
                audioSourcesVolumes.Add(audioSource, audioSource.volume);
            }
            audioSource.volume *= masterSoundVolume;

            audioSource.Play();
        }
        return audioSource;
    }

    public static AudioSource Play3D(AudioClip clip, Vector3 worldPosition, params AudioParams[] audioParams)
    {
        if (Instance == null) return null;

        AudioSource audioSource = GetFreeAudioSource();
        if (audioSource != null)
        {
            // Positioned and started at once. It is not registered, so the master volume is not
            // applied to it.
            audioSource.transform.position = worldPosition;
            audioSource.clip = clip;
            // Apply audio params.
            if (audioParams.Length > 0)
            {
                AssignAudioParams(audioSource, audioParams[0]);
            }
            else
            {
                AssignAudioParams(audioSource, AudioParams.Default3D);
            }

            audioSource.Play();
        }
        return audioSource;
    }

    public static AudioSource PlaySync3D(AudioClip clip, int timeSamples, Vector3 worldPosition, params AudioParams[] audioParams)
    {
        if (Instance == null) return null;

        AudioSource audioSource = GetFreeAudioSource();
        if (audioSource != null)
        {
            audioSource.transform.position = worldPosition;
            audioSource.clip = clip;
            // Starts timeSamples into the clip, as the 2D PlaySync overload that takes samples
            // does.
            audioSource.timeSamples = timeSamples;
            // Apply audio params.
            if (audioParams.Length > 0)
            {
                AssignAudioParams(audioSource, audioParams[0]);
            }
            else
            {
                AssignAudioParams(audioSource, AudioParams.Default3D);
            }

            audioSource.Play();
        }
        return audioSource;
    }

    // Applys audio params to audio source.
    public static void AssignAudioParams(AudioSource source, AudioParams audioParams)
    {
        // Copies all thirteen fields, overwriting whatever the pooled source held from its
        // previous sound. Both source and audioParams must be non-null.
        source.priority = audioParams.priority;
        source.volume = audioParams.volume;
        source.pan = audioParams.pan;
        source.panLevel = audioParams.panLevel;
        source.pitch = audioParams.pitch;
        source.loop = audioParams.loop;
        source.bypassEffects = audioParams.bypassEffects;
        source.spread = audioParams.spread;
        source.rolloffMode = audioParams.rollofMode;
        source.minDistance = audioParams.minDistance;
        source.maxDistance = audioParams.maxDistance;
        source.dopplerLevel = audioParams.dopplerLevel;
        source.velocityUpdateMode = audioParams.velocityUpdateMode;
    }


    // Get the first free audio source.
    private static AudioSource GetFreeAudioSource()
    {
        // Sources are reused in this order. First comes the first source that is not playing. Next
        // comes the first one with a null clip, which is stopped. Otherwise the pick is the source
        // furthest through its clip, measured as timeSamples over samples. The source handed out
        // is removed from the tracking list; Play adds it back.
        float oldestPosition = 0f;
        int oldestIndex = 0;
        // Requires Instance to be set; the Play methods check it before calling.
        AudioSource[] audioSources = Instance.audioSources;

        for (int i = 0, count = audioSources.Length; i < count; i++)
        {
            AudioSource audioSource = audioSources[i];
            // player has stopped, can reuse.
            if (!audioSource.isPlaying)
            {
                if (audioSourcesPlaying != null)
                    audioSourcesPlaying.Remove(audioSource);
                return audioSource;
            }
            // Some clips are broken during changing scenes, reset them.
            if (audioSource.clip == null)
            {
                audioSource.Stop();
                if (audioSourcesPlaying != null)
                    if (audioSourcesPlaying.Contains(audioSource))
                        audioSourcesPlaying.Remove(audioSource);
                return audioSource;
            }

            // looks like we have to steal someone :)
            float position = ((float)audioSource.timeSamples) / ((float)audioSource.clip.samples);
            // The comparison is strictly greater, so ties keep the earlier index, and when every
            // playing source is at position 0, slot 0 is taken.
            if (position > oldestPosition)
            {
                // actualize the oldest index
                oldestPosition = position;
                oldestIndex = i;
            }
        }

        if (audioSourcesPlaying != null)
            audioSourcesPlaying.Remove(audioSources[oldestIndex]);
        return audioSources[oldestIndex];
    }

    /// <summary>
    /// Beat per second per beat ratio.
    /// </summary>
    public static float BPS
    {
        // Returns 60 / BPM, the length of one beat in seconds: 0.6 at 100 BPM.
        get { return _bps; }
    }

    /// <summary>
    /// Gets the time ratio for specified note.
    /// </summary>
    /// <returns>The tempo.</returns>
    /// <param name="noteTempo">Note tempo.</param>
    public static float GetTempo(NoteTempo noteTempo)
    {
        // Seconds per note, found as the beat length times the note's beat count, so an EIGHTH at
        // 100 BPM lasts 0.3 s.
        return (_bps * GetTempoRatio(noteTempo));
    }

    public static float GetTempoRatio(NoteTempo noteTempo)
    {
        // Counts a QUARTER as one beat; an unmatched enum value falls through with 0.
        float tempo = 0f;
        switch (noteTempo)
        {
            case NoteTempo.DOUBLE_WHOLE: tempo = 8f; break;
            case NoteTempo.WHOLE: tempo = 4f; break;
            case NoteTempo.HALF: tempo = 2f; break;
            case NoteTempo.QUARTER: tempo = 1f; break;
            case NoteTempo.EIGHTH: tempo = 0.5f; break;
            case NoteTempo.SIXTEENTH: tempo = 0.25f; break;
            case NoteTempo.T32ND: tempo = 0.125f; break;
            case NoteTempo.T64TH: tempo = 0.0625f; break;
            case NoteTempo.ZERO: tempo = 0f; break;
        }
        return tempo;
    }

    /// <summary>
    /// Gets the sample time with delay for that current time in the bar.
    /// </summary>
    /// <returns>The current delay time.</returns>
    /// <param name="clip">Clip.</param>
    /// <param name="time">Time.</param>
    /// <param name="noteTempo">Note tempo.</param>
    public static int GetCurrentDelayTime(AudioClip clip, float time, NoteTempo noteTempo)
    {
        float tempo = GetTempo(noteTempo);
        if (!(tempo > 0f) || float.IsInfinity(tempo))
            return 0;
        // Rounds time up to the next multiple of the note length and returns the gap in samples at
        // 44100 per second; a time already on a boundary, or a note length of 0 (ZERO or BPM 0),
        // gives 0.
        float nextBar = Mathf.Ceil(time / tempo);
        return Mathf.RoundToInt((nextBar * tempo - time) * 44100f);
    }

    void Update()
    {
        // Runs every frame, but GarbageCollect does work only once its timeout has elapsed.
        GarbageCollect();
    }

    /// <summary>
    /// Check if some object in the list has recently done playing.
    /// </summary>
    private void GarbageCollect()
    {
        // Time.fixedTime is compared with the static last run time, so pruning happens at most
        // once every GARBAGE_COLLECTING_TIMEOUT seconds (3).
        if (Time.fixedTime - lastGarbageCollectTime > GARBAGE_COLLECTING_TIMEOUT)
        {
            // Finished sources are gathered first and removed in a second loop, because removing
            // from a List while enumerating it with foreach throws.
            List<AudioSource> collectedClips = new List<AudioSource>();
            foreach (AudioSource audioSource in audioSourcesPlaying)
            {
                if (audioSource == null) continue;
                if (audioSource.isPlaying == false)
                {
                    audioSource.Stop();
                    collectedClips.Add(audioSource);
                }
            }
            foreach (AudioSource audioSource in collectedClips)
            {
                if (audioSource == null) continue;
                // Removal only ends master volume tracking; the pooled source itself is kept.
                audioSourcesPlaying.Remove(audioSource);
            }
            lastGarbageCollectTime = Time.fixedTime;
        }
    }

    #region - Events handling functions

    private static void OnMasterSoundVolumeChanged()
    {
        // Reads the new setting and rescales each tracked source that is still playing from its
        // stored base volume; a base of 0.8 at master 0.25 gives 0.2. A source with no stored base
        // is set to the master value itself.
        masterSoundVolume = SaveManager.masterSoundVolume;
        foreach (AudioSource audioSource in audioSourcesPlaying)
        {
            if (audioSource.isPlaying == true)
            {
                if (audioSourcesVolumes.ContainsKey(audioSource))
                {
                    audioSource.volume = masterSoundVolume * audioSourcesVolumes[audioSource];
                }
                else
                {
                    audioSource.volume = masterSoundVolume;
                }
            }
        }
    }

    #endregion
}
