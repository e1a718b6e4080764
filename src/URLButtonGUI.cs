/*
 * Logs the click with its configured url, then opens that url after the base action.
 */
using UnityEngine;

public class URLButtonGUI : FunctionButtonGUI
{
    public string url;

    protected override void DoAction()
    {
        AnalyticsManager.Action("click url", url);

        base.DoAction();

        Application.OpenURL(url);
    }
}
