/*
 * At Start, and only when the quality level is LOW, destroys the listed objects and components.
 * For each applyStaticBatching root, it then removes every Animation underneath and static-batches
 * that root. Null entries are skipped, and at any other quality level nothing is changed.
 */
using UnityEngine;

public class DestroyOnSlowDevice : MonoBehaviour
{
    public GameObject[] targetGameObjects;
    public Component[] targetComponents;
    public GameObject[] applyStaticBatching;

    void Start()
    {
        if (QualitySettingsManager.GetQuality() == QualitySettingsManager.Quality.LOW)
        {
            for (int i = 0; i < targetGameObjects.Length; i++)
            {
                if (targetGameObjects[i] == null) continue;
                Destroy(targetGameObjects[i]);
            }

            for (int i = 0; i < targetComponents.Length; i++)
            {
                if (targetComponents[i] == null) continue;
                Destroy(targetComponents[i]);
            }

            for (int i = 0; i < applyStaticBatching.Length; i++)
            {
                if (applyStaticBatching[i] == null) continue;

                // Passing true includes inactive children, so animations on disabled parts are
                // removed as well before the root is combined.
                Animation[] anims = applyStaticBatching[i].GetComponentsInChildren<Animation>(true);
                if (anims != null)
                {
                    for (int k = 0; k < anims.Length; k++)
                    {
                        if (anims[k] == null) continue;
                        Destroy(anims[k]);
                    }
                }

                StaticBatchingUtility.Combine(applyStaticBatching[i]);
            }
        }
    }
}
