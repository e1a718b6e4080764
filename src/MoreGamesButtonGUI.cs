/*
 * Logs a more-games click to analytics, then runs the base button action.
 */
using UnityEngine;

public class MoreGamesButtonGUI : FunctionButtonGUI
{
    protected static bool adIsLoading = false;
    protected static bool adIsVisible;

    protected override void DoAction()
    {
        AnalyticsManager.Action("click more games");

        base.DoAction();

    }
}
