/*
 * Plays sound clips for an effect on one of two kinds of AudioSource, chosen by
 * RebuildSourceFromAudioParams during Awake. A dedicated child source is used when volume follows
 * distance to the Mimpi position or the clip loops; otherwise a source is borrowed from
 * AudioSourceBuffer on each play. With a dedicated source, Play only assigns the clip and sets the
 * playing flag, and UpdateMuting then starts, stops or re-levels the source. DispatchOnUpdate is
 * driven by a CentralDispatch receiver when one was registered, or by a coroutine every 0.2 s
 * otherwise. A static map from borrowed sources to their owners lets a new owner stop the old one
 * and lets a periodic sweep mark finished plays stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectAudio : EffectBase
{
    protected static AudioListener audioListener;
    /// <summary>
    /// Shared by all instances: maps each borrowed AudioSource to the EffectAudio that last
    /// acquired it.
    /// </summary>
    protected static Dictionary<AudioSource, EffectAudio> sourceBufferMap;
    protected static float lastGarbageCollectTime;
    /// <summary>
    /// lastGarbageCollectTime is static, so the sweep runs at most once per this many seconds
    /// across all instances together.
    /// </summary>
    protected static float GARBAGE_COLLECTING_TIMEOUT = 3f;

    public AudioClip[] audioClips;
    public bool PlayOnAwake;
    public bool RandomOrder;
    public bool ForcePlayWhenPlaying;
    public AudioParams audioParams;
    public bool doNotUseReceiver;
    public bool VolumeByMimpiDistance = true;
    /// <summary>
    /// A distance volume below this counts as muted, which stops the source instead of playing it
    /// almost silently.
    /// </summary>
    public float MuteThresholdVolume = 0.01f;

    protected AudioClip clip;

    private AudioSource source;
    private bool usingReceiver;
    private bool playing;
    private bool mutedByMimpiDistance;
    private float mimpiDistanceVolume;
    private bool PlayOnAwakeDone;
    private CentralDispatchReceiver receiver;
    private static int totalInstances;
    private int instanceIndex;
    private int updateIndex;
    private bool usingCustomSource = true;
    private int currentClip = -1;
    private float masterSoundVolume = 1f;

    private static void GarbageCollect()
    {
        if (Time.time - lastGarbageCollectTime > GARBAGE_COLLECTING_TIMEOUT)
        {
            // The keys are copied first because CheckFinish can call Stop, which removes entries
            // from the map being walked.
            List<AudioSource> sources = new List<AudioSource>(sourceBufferMap.Keys);
            foreach (AudioSource src in sources)
            {
                if (sourceBufferMap.ContainsKey(src))
                {
                    sourceBufferMap[src].CheckFinish();
                }
            }
            lastGarbageCollectTime = Time.time;
        }
    }

    protected virtual void Awake()
    {
        // Every instance gets a running index; the 31st instance (index 30) gets updateIndex 0 and
        // the 32nd gets 1, spreading sweep attempts over 30 frame slots.
        instanceIndex = totalInstances++;
        updateIndex = instanceIndex % 30;
        if (sourceBufferMap == null)
        {
            sourceBufferMap = new Dictionary<AudioSource, EffectAudio>();
        }
        // The listener is looked up once for all instances; while it is null Get2DVolumeFromMimpi
        // returns 0, so distance-based sounds stay muted.
        if (audioListener == null)
        {
            Camera mainCamera = CameraManager.GetCamera(CameraManager.CameraType.main);
            if (mainCamera != null)
            {
                audioListener = mainCamera.GetComponent<AudioListener>();
            }
        }
        if (audioParams == null)
        {
            audioParams = new AudioParams();
        }
        masterSoundVolume = SaveManager.masterSoundVolume;
        RebuildSourceFromAudioParams();
    }

    public override void effectStart()
    {
        // The finished event fires right after Play and does not wait for the clip to end.
        callOnEffectStarted();
        Play(null);
        callOnEffectFinished();
    }

    public void PlayIndex(int index)
    {
        // Play advances currentClip before reading it, so PlayIndex(2) stores 1 and Play then
        // picks clip 2.
        currentClip = index - 1;
        Play(null);
    }

    public void Play(AudioClip forceClip = null)
    {
        if (!enabled)
        {
            return;
        }
        if (forceClip != null)
        {
            // A forced clip replaces the whole list, so later Play(null) calls repeat it.
            audioClips = new AudioClip[] { forceClip };
            clip = forceClip;
        }
        else if (audioClips.Length > 0)
        {
            // The list is reshuffled whenever the next step wraps to position 0, including the
            // first Play from -1; with 3 clips and currentClip 2, (2+1)%3 is 0.
            if (RandomOrder && (currentClip + 1) % audioClips.Length == 0)
            {
                shuffleClips();
            }
            currentClip = (currentClip + 1) % audioClips.Length;
            clip = audioClips[currentClip];
        }
        else
        {
            clip = null;
        }

        if (usingCustomSource)
        {
            // The dedicated source is not started here; UpdateMuting at the end of Play calls
            // source.Play when the sound is unmuted and the source is idle.
            if (source != null)
            {
                source.clip = clip;
                // Stopping here lets UpdateMuting restart the source on the new clip; without
                // ForcePlayWhenPlaying, UpdateMuting does not call Play on a source still playing.
                if (source.isPlaying && ForcePlayWhenPlaying)
                {
                    source.Stop();
                }
            }
        }
        else
        {
            if (isSourcePlaying)
            {
                Stop();
            }
            source = AudioSourceBuffer.Play(clip, new AudioParams[] { audioParams });
            // If the buffer returned a source another instance holds, that instance is stopped,
            // which removes its map entry and clears its reference.
            if (source != null && sourceBufferMap.ContainsKey(source) && sourceBufferMap[source] != this)
            {
                EffectAudio previousOwner = sourceBufferMap[source];
                previousOwner.Stop();
            }
            if (source != null && sourceBufferMap != null)
            {
                if (sourceBufferMap.ContainsKey(source))
                {
                    sourceBufferMap.Remove(source);
                }
                sourceBufferMap.Add(source, this);
            }
        }
        playing = true;
        UpdateMuting();
    }

    public void Stop()
    {
        playing = false;
        if (source != null)
        {
            StopSource();
        }
    }

    private void StopSource()
    {
        if (source == null)
        {
            return;
        }
        // A borrowed source is released by dropping its map entry and reference; a dedicated
        // source is only stopped and kept.
        if (!usingCustomSource)
        {
            sourceBufferMap.Remove(source);
            source.Stop();
            source = null;
        }
        else
        {
            source.Stop();
        }
    }

    protected void CheckFinish()
    {
        // Looping playback is never ended here; a one-shot whose source stopped by itself is
        // marked stopped.
        if (playing && source != null && !isSourcePlaying && !audioParams.loop)
        {
            Stop();
        }
    }

    private void DistpachOnEnable()
    {
        if (this == null || !usingReceiver)
        {
            return;
        }
        DispatchOnUpdate();
    }

    private void DistpachOnDisable()
    {
        if (this == null || !usingReceiver)
        {
            return;
        }
        UpdateMuting();
        if (!playing && isSourcePlaying)
        {
            Stop();
        }
    }

    private IEnumerator InvokedUpdate()
    {
        // Waiting instanceIndex × 0.01 s staggers instances, e.g. instance 25 first updates after
        // 0.25 s; the loop ends once a receiver takes over.
        yield return new WaitForSeconds(instanceIndex * 0.01f);
        while (!usingReceiver)
        {
            DispatchOnUpdate();
            yield return new WaitForSeconds(0.2f);
        }
    }

    protected virtual void DispatchOnUpdate()
    {
        if (this == null || !enabled || !gameObject.active)
        {
            return;
        }
        int frameSlot = Time.frameCount % 30;
        if (frameSlot == updateIndex)
        {
            GarbageCollect();
        }
        CheckFinish();
        if (PlayOnAwake && !PlayOnAwakeDone)
        {
            PlayOnAwakeDone = true;
            Play(null);
        }
        // Muting is refreshed on alternating frame slots: even-index instances on even slots,
        // odd-index ones on odd slots.
        if (instanceIndex % 2 == 0)
        {
            if (frameSlot % 2 == 0)
            {
                UpdateMuting();
            }
        }
        else if (frameSlot % 2 != 0)
        {
            UpdateMuting();
        }
        if (!playing && isSourcePlaying)
        {
            Stop();
        }
    }

    protected virtual void UpdateMuting()
    {
        mutedByMimpiDistance = false;
        if (VolumeByMimpiDistance)
        {
            mimpiDistanceVolume = 0f;
            mimpiDistanceVolume = Get2DVolumeFromMimpi();
            if (mimpiDistanceVolume < MuteThresholdVolume)
            {
                mutedByMimpiDistance = true;
            }
        }
        else
        {
            mimpiDistanceVolume = 1f;
        }

        // Muting stops the source but leaves playing true, so once the distance volume rises above
        // the threshold a later pass calls source.Play again.
        if (isMuted)
        {
            if (isSourcePlaying && source != null)
            {
                source.Stop();
            }
        }
        else if (isPlaying && !isSourcePlaying && source != null)
        {
            source.Play();
        }

        if (isSourcePlaying)
        {
            source.volume = getCurrentVolume();
        }
    }

    protected virtual float getCurrentVolume()
    {
        // Example: master 0.8, base volume 0.5 and distance volume 0.5 give 0.2.
        return masterSoundVolume * audioParams.volume * mimpiDistanceVolume;
    }

    public void RebuildSourceFromAudioParams()
    {
        if (source != null && usingCustomSource)
        {
            Destroy(source.gameObject);
        }
        if (receiver != null)
        {
            receiver.OnRecieverUpdate -= this.DispatchOnUpdate;
            receiver.OnRecieverEnable -= this.DistpachOnEnable;
            receiver.OnRecieverDisable -= this.DistpachOnDisable;
            receiver.Destroy();
        }
        usingReceiver = false;
        if (VolumeByMimpiDistance || audioParams.loop)
        {
            GameObject sourceObject = new GameObject("SoundSource");
            sourceObject.transform.parent = transform;
            sourceObject.transform.localPosition = Vector3.zero;
            source = sourceObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.loop = audioParams.loop;
            usingCustomSource = true;
            if (!doNotUseReceiver)
            {
                // Bounds takes a full size, so this box extends maxDistance / 2 from the object on
                // each axis.
                receiver = CentralDispatch.Add(new CentralDispatchReceiver(this, new Bounds(transform.position, new Vector3(audioParams.maxDistance, audioParams.maxDistance, audioParams.maxDistance))));
            }
            if (receiver != null)
            {
                receiver.OnRecieverUpdate += this.DispatchOnUpdate;
                receiver.OnRecieverEnable += this.DistpachOnEnable;
                receiver.OnRecieverDisable += this.DistpachOnDisable;
                usingReceiver = true;
            }
        }
        else
        {
            usingCustomSource = false;
        }
        UpdateMuting();
    }

    public void CreateCustomAudioSource()
    {
        GameObject sourceObject = new GameObject("SoundSource");
        sourceObject.transform.parent = transform;
        sourceObject.transform.localPosition = Vector3.zero;
        source = sourceObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.loop = audioParams.loop;
        usingCustomSource = true;
        UpdateMuting();
    }

    /// <summary>
    /// Draws clips one by one without replacement, giving a random order of the same clips; the int
    /// Random.Range upper bound is exclusive, so pick stays in range.
    /// </summary>
    private void shuffleClips()
    {
        List<AudioClip> remaining = new List<AudioClip>();
        foreach (AudioClip audioClip in audioClips)
        {
            remaining.Add(audioClip);
        }
        audioClips = new AudioClip[remaining.Count];
        for (int i = 0; i < audioClips.Length; i++)
        {
            int pick = Random.Range(0, remaining.Count);
            audioClips[i] = remaining[pick];
            remaining.RemoveAt(pick);
        }
    }

    public float Get2DVolumeFromMimpi()
    {
        float result = 0f;
        if (audioListener != null)
        {
            float distance = Vector3.Distance(CheckPointManager.MimpiPosition, transform.position);
            if (distance <= audioParams.maxDistance)
            {
                if (distance >= audioParams.minDistance)
                {
                    // Linear falloff: with minDistance 2, maxDistance 10 and distance 6, 1 −
                    // (6−2)/(10−2) = 0.5.
                    result = Mathf.Clamp01(1f - (distance - audioParams.minDistance) / (audioParams.maxDistance - audioParams.minDistance));
                }
                else
                {
                    result = 1f;
                }
            }
        }
        return result;
    }

    private void OnMasterSoundVolumeChanged()
    {
        masterSoundVolume = SaveManager.masterSoundVolume;
        if (isSourcePlaying)
        {
            source.volume = getCurrentVolume();
        }
    }

    private void OnEnable()
    {
        masterSoundVolume = SaveManager.masterSoundVolume;
        SaveManager.onMasterSoundVolumeChanged += this.OnMasterSoundVolumeChanged;
        // Unity runs Awake before OnEnable, so usingReceiver already reflects the chosen mode;
        // starting by name lets StopCoroutine stop it.
        if (!usingReceiver)
        {
            StartCoroutine("InvokedUpdate");
        }
    }

    private void OnDisable()
    {
        masterSoundVolume = SaveManager.masterSoundVolume;
        SaveManager.onMasterSoundVolumeChanged -= this.OnMasterSoundVolumeChanged;
        if (!usingReceiver)
        {
            StopCoroutine("InvokedUpdate");
        }
    }

    private void OnDestroy()
    {
        if (receiver != null && CentralDispatch.Instance != null)
        {
            receiver.Destroy();
        }
    }

    public void PlaySoundEffect()
    {
        Play(null);
    }

    public void PlayAudioClip(AudioClip clip)
    {
        Play(clip);
    }

    public void ClearAudioClips()
    {
        audioClips = new AudioClip[0];
    }

    public void AddAudioClip(AudioClip clip)
    {
        List<AudioClip> clips = new List<AudioClip>();
        foreach (AudioClip audioClip in audioClips)
        {
            clips.Add(audioClip);
        }
        clips.Add(clip);
        audioClips = clips.ToArray();
    }

    public void PlayAudioClipRandom()
    {
        RandomOrder = true;
        Play(null);
    }

    public void StopSoundEffect()
    {
        Stop();
    }

    public float volume
    {
        // The getter returns the effective volume with master and distance factors, while the
        // setter changes only the base volume, applied on the next UpdateMuting.
        get { return getCurrentVolume(); }
        set { audioParams.volume = value; }
    }

    public bool isPlaying
    {
        get { return playing; }
    }

    protected bool isSourcePlaying
    {
        get { return source != null && source.isPlaying; }
    }

    protected virtual bool isMuted
    {
        get { return mutedByMimpiDistance; }
    }

    public float pitch
    {
        get { return audioParams.pitch; }
        set
        {
            audioParams.pitch = value;
            if (source != null)
            {
                source.pitch = value;
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        CoreAudioSource.RenderSphereGizmo(audioParams, transform);
    }
}
