using System;
using com.torvinex.orca.config;
using UnityEngine;
using Random = UnityEngine.Random;


/// <summary>
/// A handling that uses the pro handling template when it is available,
/// falling back to the kart's own handling otherwise.
/// </summary>
public class ProKartHandling : KartHandling
{
    private const string PRO_TEMPLATE = "pro-handling";

    public ProKartHandling() {}

    protected override void SetHandlingTemplate(KartTemplate kartTemplate)
    {
        // The pro template is looked up by fixed id; when the config has no entry under it, the
        // kart template's own handling is used instead.
        this.template = Config.Shared.GetHandlingDatabaseById(PRO_TEMPLATE);
        if (this.template == null)
        {
            this.template = kartTemplate.handling;
        }
    }
}
