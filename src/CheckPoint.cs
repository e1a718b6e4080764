/*
 * A level checkpoint trigger. When the player enters, it stores its UID as reached and as the last
 * visited, writes the save, reports to analytics and raises onCheckPoint, which CheckPointManager
 * subscribes to. It spawns a save-indicator bubble prefab at most once, restarts its resety
 * effects when the level part is reset, and gives the respawn position. enablePiss sets the
 * pissitude flag, which OnTriggerExit checks.
 */
using UnityEngine;

/// <summary>
/// The handler returns bool, but OnTriggerEnter ignores the result; with several subscribers, only
/// the last one's return value would come back.
/// </summary>
public delegate bool onCheckPointEnterEventHandler(CheckPoint cp);

public class CheckPoint : MonoBehaviour, IObjectUID
{
    [HideInInspector]
    public int UID = -1;
    
    public int GetUID()
    {
        return UID;
    }

    public void SetUID(int value)
    {
        UID = value;
    }

    public event onCheckPointEnterEventHandler onCheckPoint;
    public EffectBase[] resety;
    public bool resetOnDeath = true;
    public bool genBubble;
    public Vector3 bubbleStartOffset = Vector3.zero;
    public PissPoint pissPoint;
    public bool pissitude;
    public Vector3 respawnPoint = Vector3.zero;
    /// <summary>
    /// This makes the first resetLevelPart call run the effects even when resetOnDeath is false.
    /// </summary>
    protected bool firstResetEver = true;
    protected CheckpointBubbleGUI bubbleGUI;
    public GameObject saveIndicatorPrefab;
    public Vector3 saveIndicatorOffset = Vector3.zero;

    protected virtual void Awake()
    {
        pissitude = false;
        firstResetEver = true;

        // UID > 0 here, while the trigger tests >= 0, so a checkpoint with UID 0 never gets an
        // indicator on load. The checkpoint matching the first entry of the checkpoint data is
        // also excluded.
        if (UID > 0 && SaveManager.HasCheckpoint(UID) && GameData.data.checkPointManager.Internal_Data[0].UID != UID)
        {
            spawnIndicator();
        }
    }

    public Vector3 getSpawnPos()
    {
        Vector3 pos;

        // respawnPoint is added in world space, so it is not rotated or scaled with the
        // checkpoint, unlike bubbleStartOffset, which goes through TransformPoint.
        pos = transform.position + respawnPoint;

        return pos;
    }

    public void resetLevelPart()
    {

        // For example, with resetOnDeath false the first call restarts every non-null resety
        // effect and later calls do nothing.
        if (resetOnDeath || firstResetEver)
        {

            firstResetEver = false;

            foreach (EffectBase eb in resety)
            {
                if (eb == null)
                {
                    continue;
                }

                eb.effectStart();
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (UID >= 0)
            {
                // This first-visit test must run before AddCheckpoint below; otherwise
                // HasCheckpoint would already be true and the indicator and enablePiss would never
                // fire. The manager's first checkpoint never shows an indicator.
                if (!SaveManager.HasCheckpoint(UID) && CheckPointManager.Instance.checkPoints[0].UID != UID)
                {
                    spawnIndicator();
                    enablePiss();
                }

                // This is updated on every entry, so re-entering an older checkpoint makes it the
                // last visited again.
                SaveManager.GetCurrentSlot().lastVisitedCheckpoint = UID;


                SaveManager.AddCheckpoint(UID);

                SaveManager.Save(true);

                AnalyticsManager.AddCheckpoint(UID);
            }

            // The event fires even for a checkpoint with a negative UID, which saves nothing.
            if (onCheckPoint != null)
            {
                onCheckPoint(this);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (pissitude)
        {
            if (other.tag == "Player")
            {
                if (SaveManager.HasCheckpoint(UID) == false)
                {
                    spawnIndicator();
                    pissitude = false;
                }
            }
        }
    }

    public void spawnIndicator()
    {
        if (saveIndicatorPrefab != null)
        {
            // A non-null bubbleGUI means an indicator already exists. If the prefab has no
            // CheckpointBubbleGUI, the field stays null and each call spawns another copy.
            if (bubbleGUI == null)
            {
                // dat icostovej indikator spawnu

                Vector3 p=transform.TransformPoint(bubbleStartOffset);
                // The z coordinate comes straight from saveIndicatorOffset.z, not from the
                // checkpoint's own z.
                p.z = saveIndicatorOffset.z;

                GameObject go = (GameObject)Instantiate(saveIndicatorPrefab, p, Quaternion.identity);

                go.transform.parent = transform;

                bubbleGUI = go.GetComponentInChildren<CheckpointBubbleGUI>();

                if (bubbleGUI != null)
                {
                    // The offset is the move from the spawn point to the indicator position. For
                    // example, bubbleStartOffset (0,1,0) and saveIndicatorOffset (0,2,-1) give
                    // (0,1,-1).
                    bubbleGUI.offset = saveIndicatorOffset - bubbleStartOffset;

                    if (bubbleGUI.audioPopup != null)
                    {
                        // When spawned from Awake for an already saved checkpoint, the popup sound
                        // is off. On a first visit it is on, because OnTriggerEnter calls
                        // spawnIndicator before AddCheckpoint.
                        if (SaveManager.HasCheckpoint(UID))
                        {
                            bubbleGUI.audioPopup.enabled = false;
                        }
                        else
                        {
                            bubbleGUI.audioPopup.enabled = true;
                        }
                    }
                }
            }
        }
    }

    public void enablePiss()
    {
        if (pissPoint != null)
        {
            pissitude = true;
        }
    }

    /// <summary>
    /// Editor-only markers: a solid yellow sphere at the indicator offset, a red wire sphere at the
    /// respawn point, a yellow wire sphere at the bubble start, and lines to each resety effect.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position + saveIndicatorOffset, 0.1f);

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position + respawnPoint, 0.19f);

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.TransformPoint(bubbleStartOffset), 0.1f);

        if (resety != null)
        {
            foreach (EffectBase eb in resety)
            {
                if (eb != null)
                {
                    Gizmos.DrawLine(transform.position, eb.transform.position);
                    Gizmos.DrawSphere(eb.transform.position, 0.1f);
                }
            }
        }
    }
}//CheckPoint
