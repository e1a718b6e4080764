/*
 * On a cut-scene's animation object: the letterbox bars show (LetterBoxController.cinematic, which
 * also blocks input) while it exists.
 */
using UnityEngine;

public class AnimationLetterBox : MonoBehaviour
{
	void Awake()
	{
		LetterBoxController.cinematic = true;
	}

	void OnDestroy()
	{
		LetterBoxController.cinematic = false;
	}
}
