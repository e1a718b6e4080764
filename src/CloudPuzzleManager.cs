/*
 * Runs a cloud puzzle from template clouds. Each template in mraky is cloned under this object and
 * then hidden, and the live copies are tracked in kopie. Merge and split events from the copies
 * swap the old clouds in kopie for the new ones and move the event subscriptions with them, so
 * kopie follows the clouds in play. Effect start destroys all copies and clones the templates
 * again, which restores the starting layout.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudPuzzleManager : ResetterBase
{
    public delegate void OnResetMrakyDelegate();

    public CloudController[] mraky;

    [System.NonSerialized]  // Prevent Unity from serializing this array
    [HideInInspector]       // Don't want it shown
    public List<CloudController> kopie;

    /// <summary>
    /// Invoked at the end of every cloneMraky call, even when mraky is null, so listeners learn
    /// that the clouds were rebuilt.
    /// </summary>
    public OnResetMrakyDelegate OnResetMrakyHandler;

    private EffectAudioOneShotSwitch splitAudioEffect;

    bool inited = false;

    //STANDARD
    void Awake()
    {
        if (!inited)
        {
            inited = true;
            cloneMraky();
        }
    }

    /// <summary>
    /// Unsubscribes from every remaining copy so that destroyed clouds stop calling back into this
    /// manager.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (kopie == null) return;
        foreach (CloudController k in kopie)
        {
            if (k == null) continue;
            k.onCloudMerge -= onMerge;
            k.onCloudSplit -= onSplit;
        }
    }

    protected void cloneMraky()
    {
        if (mraky != null)
        {
            if (kopie == null)
            {
                kopie = new List<CloudController>();
            }
            else
            {
                kopie.Clear();
            }

            for (int i = 0; i < mraky.Length; ++i)
            {
                CloudController mrak = mraky[i];

                // Copies take the template's position but an identity rotation; the template is
                // deactivated after cloning so that only the copies take part.
                GameObject go = (GameObject)Instantiate(mrak.gameObject, mrak.transform.position, Quaternion.identity);
                CloudController kopyMraku = go.GetComponent<CloudController>();
                go.transform.parent = base.gameObject.transform;
                kopie.Add(kopyMraku);
                kopyMraku.onCloudMerge += onMerge;
                kopyMraku.onCloudSplit += onSplit;
                mrak.gameObject.SetActive(false);
                go.gameObject.SetActive(true);
            }
        }

        if (OnResetMrakyHandler != null)
        OnResetMrakyHandler();
    }

    protected void delKopie()
	{
        if (kopie == null) return;
        foreach (CloudController k in kopie)
        {
            if (k == null) continue;
			k.onCloudMerge -= onMerge;
			k.onCloudSplit -= onSplit;
            k.unparent();
            // Colliders are switched off first because Destroy only takes effect at the end of the
            // frame, and the dying clouds should not collide or trigger until then.
            Collider[] col = k.gameObject.GetComponentsInChildren<Collider>();
            foreach (Collider f in col)
            {
                f.enabled = false;
            }
            Destroy(k.gameObject);
        }
        kopie.Clear();
    }

    void onMerge(CloudController a, CloudController b, CloudController merged)
    {
        Debug.Log("clouds merged");
        // Both parent clouds leave the list and lose the handlers before the merged cloud is added
        // and subscribed.
        kopie.Remove(a);
        a.onCloudMerge -= onMerge;
        a.onCloudSplit -= onSplit;

        kopie.Remove(b);
        b.onCloudMerge -= onMerge;
        b.onCloudSplit -= onSplit;

        kopie.Add(merged);
        merged.onCloudMerge += onMerge;
        merged.onCloudSplit += onSplit;
    }

    void onSplit(CloudController a, CloudController split1, CloudController split2)
    {
        Debug.Log("split");
        kopie.Remove(a);
        a.onCloudMerge -= onMerge;
        a.onCloudSplit -= onSplit;

        kopie.Add(split1);
        split1.onCloudMerge += onMerge;
        split1.onCloudSplit += onSplit;

        kopie.Add(split2);
        split2.onCloudMerge += onMerge;
        split2.onCloudSplit += onSplit;

        // The one-shot audio component is added on the first split whose parent has a clip, and
        // reused afterwards with each parent cloud's clip.
        if (a.splitAudio != null)
        {
            if (splitAudioEffect == null)
            {
                splitAudioEffect = gameObject.AddComponent<EffectAudioOneShotSwitch>();
            }
            
            splitAudioEffect.audioClip = a.splitAudio;
            splitAudioEffect.effectStart();
        }
    }

    //STATE TRANSITIONS

    public override void effectStart()
    {
        callOnEffectStarted();
        delKopie();
        cloneMraky();
        callOnEffectFinished();
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        if (kopie != null)
        {
            foreach (CloudController mrak in kopie)
            {
                Gizmos.DrawSphere(mrak.transform.position, 0.05f);
                Gizmos.DrawLine(transform.position, mrak.transform.position);
            }
        }
    }
}
