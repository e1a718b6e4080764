using UnityEngine;

public class PreprocessQualitySettings : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		QualitySettingsManager.PreProcess();
	}
}
