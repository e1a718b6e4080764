/*
 * A wall broken in stages: fazeDiry holds one object per stage (0 = whole), and only the one of
 * the current faze is shown.
 */
using UnityEngine;

public class BoneHoleController : MonoBehaviour
{
	public GameObject[] fazeDiry;
	public int faze = 0;

	void Awake()
	{
		setFaze(faze);
	}

	public void addFaze()
	{
		setFaze(faze + 1);
	}

	public void setFaze(int f)
	{
		faze = Mathf.Clamp(f, 0, fazeDiry.Length - 1);
		for (int i = 0; i < fazeDiry.Length; i++) {
			if (fazeDiry[i] != null) fazeDiry[i].SetActive(i == faze);
		}
	}
}
