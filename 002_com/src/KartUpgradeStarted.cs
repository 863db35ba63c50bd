/*
 * Shows a dialog while a kart upgrade is in progress, and closes it once the upgrade finishes.
 * Show builds the dialog from the configured asset. Init then fills the kart preview and upgrade
 * text and subscribes to the profile's upgrade-complete event. That event closes the dialog, and
 * OnDestroy removes the subscription.
 */
using UnityEngine;
using com.torvinex.orca.config;

public class KartUpgradeStarted : OrcaDialog
{
    public KartCharacterUIRenderer KartPreview;
    public OrcaTextSymbol UpgradeText;
    public OrcaTextSymbol UpgradingTimer;
    public KartUpgradeProgress UpgradeProgress;

    public static KartUpgradeStarted Show(KartTemplate kart)
    {
        KartUpgradeStarted dialog = RootUI.Instance.AddDialogAsset<KartUpgradeStarted>(Config.Shared.Settings.UI.kartUpgradeStartedDialog);
        if (dialog != null)
            dialog.Init(kart);
        return null;
    }

    void Init(KartTemplate kart)
    {
        // A null kart returns before the event subscription, so such a dialog will not close on
        // completion.
        if (kart == null)
            return;

        if (KartPreview != null)
        {
            KartPreview.SetKart(kart, null, null, null, null, 0.0f, 0.0f, 1.0f);
            KartPreview.gameObject.SetActive(true);
        }

        if (UpgradeText != null)
            UpgradeText.text = Session.Instance.Profile.KartLevels.GetWhichKartUpgradingText();

        Session.Instance.Profile.KartLevels.OnUpgradeComplete += OnUpgradeComplete;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribing keeps the long-lived profile event from calling back into a destroyed
        // dialog.
        Session.Instance.Profile.KartLevels.OnUpgradeComplete -= OnUpgradeComplete;
    }

    public void SkipClicked()
    {
        Close();
        if (UpgradeProgress != null)
            UpgradeProgress.Skip();
    }

    void OnUpgradeComplete(KartTemplate kart, int newKartLevel, int newXPLevel, float xpLevelProportional)
    {
        Close();
    }
}
