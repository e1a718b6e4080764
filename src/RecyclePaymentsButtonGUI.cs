/*
 * Logs a restore-purchases click to analytics, then calls RestorePayments before the base action.
 */
using UnityEngine;

public class RecyclePaymentsButtonGUI : FunctionButtonGUI
{
    protected override void DoAction()
    {
        AnalyticsManager.Action("click recycle payments");

        RestorePayments();

        base.DoAction();
    }

    private void RestorePayments()
    {

    }
}
