/*
 * Logs the click, then plays the configured movie full screen, scaled to fit, with bgColor behind
 * it and stopped by any player input.
 */
using UnityEngine;

public class VideoButtonGUI : FunctionButtonGUI
{
    public string movieFileName;
    public Color bgColor = Color.black;

    protected override void DoAction()
    {
        AnalyticsManager.Action("click video", movieFileName);

        base.DoAction();

        FullScreenMovieScalingMode scaling = FullScreenMovieScalingMode.AspectFit;
        FullScreenMovieControlMode controlMode = FullScreenMovieControlMode.CancelOnInput;

        Handheld.PlayFullScreenMovie(movieFileName, bgColor, controlMode, scaling);
    }
}
