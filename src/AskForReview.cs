/*
 * Asks the Android plugin to prompt for a store review, using the launch-count and hours
 * thresholds from GlobalMessages.
 */
using UnityEngine;

public class AskForReview : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Prime31.EtceteraAndroid.askForReview(GlobalMessages.ASK_LAUNCH_COUNT,GlobalMessages.ASK_LAUNCH_HOURS,40,GlobalMessages.ASK_REVIEW_TITLE,GlobalMessages.ASK_REVIEW_MESSAGE,false);
	}
}
