/*
 * Plays the named movie full-screen through Handheld with hidden controls, aspect-fit scaling and
 * bgColor behind it. Afterwards the in-game menu is hidden when visible. Started and finished are
 * raised around the call.
 */
using UnityEngine;

public class EffectPlayVideo : EffectBase {
	public string movieFileName;
	public Color bgColor = Color.black;

	public void Play()
	{
		Debug.Log("[PLAYIG VIDEO: "+movieFileName+"]");
		FullScreenMovieScalingMode myScalingMode = FullScreenMovieScalingMode.AspectFit;
		FullScreenMovieControlMode myControlMode = FullScreenMovieControlMode.Hidden;
		Handheld.PlayFullScreenMovie(movieFileName, bgColor, myControlMode, myScalingMode);

		if(InGameMenuGUI.visible)
		{
			InGameMenuGUI.HideInGameMenu();
		}
	}
	
	public override void  effectStart (){
		Debug.Log("starting Video Play effect");
		callOnEffectStarted();
		Play ();
		
		callOnEffectFinished();
	}
}
