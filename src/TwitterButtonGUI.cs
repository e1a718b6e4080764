/*
 * Logs the click, runs the base action, then opens the fixed social profile address.
 */
using UnityEngine;

public class TwitterButtonGUI : FunctionButtonGUI
{
    protected override void DoAction()
    {
        AnalyticsManager.Action("click twitter");

        base.DoAction();

        Application.OpenURL("http://twitter.com/ExampleGamePage");
    }
}
