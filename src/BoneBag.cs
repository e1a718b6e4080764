/*
 * Shows how many of the loaded level's bones are saved as collected, as the text "collected/total"
 * on a tk2d label. It also exposes the last awakened instance and a static showGui flag that other
 * code can toggle. Update recounts from GameData's bone list and SaveManager every fifth frame and
 * rebuilds the label only when the text changes.
 */
using UnityEngine;

public class BoneBag : MonoBehaviour
{
    public tk2dTextMesh boneLabel;

    public static bool showGui;
    static BoneBag instance = null;
    public static BoneBag Instance
    {
        get { return instance; }
    }
	// Use this for initialization
	void Awake () 
	{
        useGUILayout = false;

        instance = this;

        showGui = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
        // The count runs only on frames whose number is divisible by 5, which is one frame in
        // five.
        if (Time.frameCount % 5 != 0)
        {
            return;
        }

        if (boneLabel != null)
        {
            // ennumerate level bones
            int totalCount = 0;
            int coll = 0;

            // If there is no level data for levelLoadedUID, both counters stay 0 and the label
            // reads "0/0".
            LevelData ld = GameData.data.GetLevel(CheckPointManager.levelLoadedUID);
            
            if (ld != null)
            {
                BoneData[] bonesOnLevel = GameData.data.boneManager.GetItemsByLevel(CheckPointManager.levelLoadedUID);

                if (bonesOnLevel != null && bonesOnLevel.Length > 0)
                {
                    for (int i = 0; i < bonesOnLevel.Length; i++)
                    {
                        // Null entries are skipped, so they count toward neither the total nor the
                        // collected number.
                        if (bonesOnLevel[i] == null)
                        {
                            continue;
                        }

                        totalCount++;

                        if (SaveManager.HasBone(bonesOnLevel[i].UID))
                        {
                            coll++;
                        }
                    }
                }
            }

            string n = "" + coll + "/" + totalCount;

            // Commit rebuilds the text mesh, so it is skipped when the text is unchanged.
            if (boneLabel.text != n)
            {
                boneLabel.text = n;
                boneLabel.Commit();
            }
        }

	}

    /// <summary>
    /// Both fields are static and outlive this object, so they are cleared here; showGui goes back
    /// to true so a hidden GUI does not carry into the next scene.
    /// </summary>
    void OnDestroy()
    {
        instance = null;
        showGui = true;
    }


    public static void enableGui(bool enable)
    {
        if (enable)
        {
            showGui = true;
        }
        else
        {
            showGui = false;
        }
    }
}
