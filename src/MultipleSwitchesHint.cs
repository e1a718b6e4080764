using UnityEngine;

[System.Serializable]
public class MultipleSwitchesHintVariant {  
	public GameObject[] hintPrefabs; // Hint for each button
}

public class MultipleSwitchesHint : MonoBehaviour 
{
	public HintTrigger	hintTrigger;		// Hint on which this script should operate
	public MultipleSwitchesBase multiswitch;// Switch asking for hint
	public MultipleSwitchesHintVariant[] variants; // This must have as many indexes as there are variants in
												    // the switch

	protected void Start() {
		// Set the correct hints according to the variant chosen by the switch
		GameObject[] hintPrefabs = variants[multiswitch.variantIndex].hintPrefabs;
		for(int i = 0; i < hintTrigger.hints.Length; ++i)
		{
			
			hintTrigger.hints[i].hint = hintPrefabs[i];
		}
	}
}
