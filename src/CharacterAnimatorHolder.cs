/*
 * Finishes a level and routes the player to the next one. GlobalLoadLevel reads
 * CheckPointManager's static state to report the best time and achievements, and unlocks the first
 * checkpoint of the level listed after the current one. It then saves and loads LoadScene, with
 * the scene's LvlToLoad object told to show payWall before newLevelName. The instance methods
 * forward either to that routine or to the Mimpi's motor and animation controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterAnimatorHolder : MonoBehaviour
{
    public Mimpi mimpi;

    public static void GlobalLoadLevel(string newLevelName)
    {
        // The best time and the no-death achievement count only for runs begun at the level start,
        // and an elapsed time of zero is not recorded.
        if (CheckPointManager.spawnedFromBeginning)
        {
            if (CheckPointManager.elapsedTime > 0f)
            {
                AnalyticsManager.AddBestTime(CheckPointManager.elapsedTime);
            }
            if (!CheckPointManager.respawned)
            {
                AchievementsManager.ReportLevelCompletedWithoutDeath(CheckPointManager.levelLoadedUID);
            }
        }
        AchievementsManager.ReportLevelCompletedAchievement(CheckPointManager.levelLoadedUID);
        // Finds the current level by UID in list order. If the next entry exists and is non-null,
        // the UID of its first checkpoint is added to the save. When the current level is last in
        // the list, nothing is added.
        List<LevelData> levelDatas = GameData.data.Internal_LevelData;
        for (int i = 0; i < levelDatas.Count; ++i)
        {
            if (levelDatas[i] == null) continue;
            if (levelDatas[i].UID == CheckPointManager.levelLoadedUID)
            {
                if (i + 1 < levelDatas.Count && levelDatas[i + 1] != null)
                {
                    CheckPointData[] checkPointDatas = GameData.data.checkPointManager.GetItemsByLevel(levelDatas[i + 1].UID);
                    if (checkPointDatas != null && checkPointDatas.Length > 0 && checkPointDatas[0] != null)
                    {
                        SaveManager.AddCheckpoint(checkPointDatas[0].UID);
                    }
                }
                break;
            }
        }
        // Save runs before the scene load, so the checkpoint added above is already written when
        // LoadScene starts.
        SaveManager.Save(true);
        LetterBoxController.cinematic = false;
        LvlToLoad lvlToLoad = (LvlToLoad)FindObjectOfType(typeof(LvlToLoad));
        lvlToLoad.levelToLoad = "payWall";
        lvlToLoad.levelToLoadAfterPaywall = newLevelName;
        lvlToLoad.checkPointToLoadUID = -1;
        Application.LoadLevel("LoadScene");
    }

    public void LoadLevel(string newLevelName)
    {
        GlobalLoadLevel(newLevelName);
    }

    public void enableRotation()
    {
        // Clears the rotuj, naklaneni and resetRotationInAir flags on the Mimpi's motor.
        this.mimpi.motor.rotuj = false;
        this.mimpi.motor.naklaneni = false;
        this.mimpi.motor.resetRotationInAir = false;
    }

    public void characterActivity(MimpiAnimationController.activity ac)
    {
        this.mimpi.animControl.setActivity(ac, false, true);
    }

    public void characterDirection(MimpiAnimationController.dirs dir)
    {
        this.mimpi.animControl.setDirection(dir);
    }
}
