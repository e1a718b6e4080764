/*
 * Counts how many of a level's bone items the save holds and shows it as "acquired/total" on a
 * text mesh, recounting on each enable; SlotColor only holds three default colours.
 */
using UnityEngine;

[System.Serializable]
public class SlotColor {
	public Color selectedColor = Color.white;
	public Color normalColor = new Color(1, 1, 1, 0.5f);
	public Color lockedColor = Color.clear;
}

public class CollectedBonesLevelText : MonoBehaviour 
{
	public tk2dTextMesh textMesh;
	public int levelUID = -1;
	
	void OnEnable()
	{
		enabled = true;
		int numBones = 0;
		int numAcquired = 0;
		
		// If no level matches levelUID, both counts stay zero and the text reads "0/0".
		LevelData level = GameData.data.GetLevel(levelUID);
		if (level != null)
		{
			BoneData[] boneData = GameData.data.boneManager.GetItemsByLevel(levelUID);		
			if (boneData != null && boneData.Length > 0)
			{
				for (int i = 0; i < boneData.Length; i++)
				{
					// Null entries are skipped, so they count toward neither number.
					if (boneData[i] == null)
						continue;
					
					numBones++;
					if (SaveManager.HasBone(boneData[i].UID))
						numAcquired++;
				}
			}				
		}
		
		if (textMesh != null)
		{
			textMesh.text = numAcquired.ToString() + "/" + numBones.ToString();
			textMesh.Commit();
		}
	}
}
