/*
 * In Awake, controlled by three inspector flags that default to true, this marks the current save
 * slot unlocked and unlocks every checkpoint, and collects all bones and bulbs through
 * SaveManager. It does not call Save itself.
 */
using UnityEngine;

public class DebugCheats : MonoBehaviour
{
    public bool unlockAllCheckpoints=true;
    public bool collectAllBones=true;
    public bool collectAllBulbs = true;

    void Awake()
    {
        if (unlockAllCheckpoints)
        {
            SavePlayerData slot = SaveManager.GetCurrentSlot();
            slot.unlocked = true;

            SaveManager.UnlockAllCheckpoints();
        }

        if (collectAllBones)
        {
            SaveManager.CollectAllBones();
        }
        
        if (collectAllBulbs)
        {
            SaveManager.CollectAllBulbs();
        }
    }

}
