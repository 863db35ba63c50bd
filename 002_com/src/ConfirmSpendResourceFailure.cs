/*
 * A requirement failure that shows a resource-spend confirmation dialog and passes the given
 * callback to it to receive the choice.
 */
using System;
using UnityEngine;

public class ConfirmSpendResourceFailure : RequirementFailure
{
    /// <summary>
    /// Resource handed to the dialog each time Action runs.
    /// </summary>
    private com.torvinex.orca.config.Resource resource;

    public ConfirmSpendResourceFailure(com.torvinex.orca.config.Resource resource)
    {
        this.resource = resource;
    }

    public override string GetLangPrefix()
    {
        return "are-you-sure";
    }

    public override void Action(Action<bool> callback)
    {
        ConfirmResourceSpendDialog.Show(resource, callback);
    }
}
