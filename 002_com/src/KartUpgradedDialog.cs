/*
 * Shows the result of a finished kart upgrade. Init looks up the upgrade path for the new level
 * and the power values for the new and previous levels. It also animates the player XP bar from
 * its previous to its current value. The HonorBasedProgression flag decides whether the spanner
 * area is shown and which outro plays. Update switches the power text from the old to the new
 * value after PowerFillTime. When the dialog is destroyed, it chains the follow-up dialogs: garage
 * progress, then the spanner tryptic when the flag is off, or the honor tryptic when it is on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.torvinex.orca.config;
using com.torvinex.unityui;

public class KartUpgradedDialog : OrcaDialog
{
    /// <summary>
    /// Delay in seconds passed to the XP bar's animated SetValue.
    /// </summary>
    public float PlayerXpDelayTime = 1.0f;
    /// <summary>
    /// Seconds after which Update swaps the displayed power from the previous to the new value.
    /// </summary>
    public float PowerFillTime = 2.0f;
    public UIAnimSequence AlternateOutro; // Outro which plays after closing and completing

    public GameObject SpannerArea;
    public KartCharacterUIRenderer KartPreview;
    public OrcaTextSymbol UpgradeText;
    public OrcaTextSymbol PowerNow;
    public OrcaTextSymbol PowerDifference;
    public PlayerLevelSymbol LevelUpBar;

    private float oldPlayerLevel, oldPlayerXp;
    private int prevPowerLevel;
    private int newPowerLevel;
    /// <summary>
    /// Accumulated in Update and compared against PowerFillTime.
    /// </summary>
    private float timePassed;

    /// <summary>
    /// Kept from Init so OnDestroy can pick which tutorial tryptic to show.
    /// </summary>
    private KartUpgradePathTemplate upgradePath;

    public static bool ShowIfReadyToUpgrade()
    {
        // Both checks and the completion use ServerTime.NowMs. This method completes the upgrade
        // through the profile and reports it; it does not call Show itself.
        if (Session.Instance.Profile.KartLevels.IsUpgradingKart()
            && Session.Instance.Profile.KartLevels.CanCompleteUpgrade(ServerTime.NowMs))
        {
            Session.Instance.Profile.KartLevels.CompleteBuyOrLevelUpKart(ServerTime.NowMs);
            return true;
        }
        return false;
    }

    public static KartUpgradedDialog Show(KartTemplate kart, int newLevel, int prevPlayerLevel, float prevPlayerXp)
    {
        KartUpgradedDialog dialog = RootUI.Instance.AddDialogAsset<KartUpgradedDialog>(Config.Shared.Settings.UI.kartUpgradedDialog);
        if (dialog != null)
            dialog.Init(kart, newLevel, prevPlayerLevel, prevPlayerXp);
        return null;
    }

    private void Init(KartTemplate kart, int newLevel, int prevPlayerLevel, float prevPlayerXp)
    {
        if (kart == null)
            return;

        upgradePath = OrcaConfigUtils.GetUpgradePathForLevel(kart, newLevel);

        if (KartPreview != null)
        {
            var skin = Session.Instance.Profile.KartLevels.GetSelectedSkin(kart);
            var tint = Session.Instance.Profile.KartLevels.GetSelectedTint(kart);
            KartPreview.SetKart(kart, null, skin, tint, null, 0.0f, 0.0f, 1.0f);
            KartPreview.gameObject.SetActive(true);
        }

        if (UpgradeText != null)
            UpgradeText.text = Lang.Tran("kart_upgraded", new Dictionary<string, string>
            {
                { "name", Lang.Tran(kart.name) },
                { "lvl", String.Empty + newLevel }
            }, "[name] now level [lvl]");

        int prevPowerOfKart = 0;
        int powerOfKart = 0;
        if (kart.upgradePath != null)
        {
            // Scans every upgrade entry, so if two entries share a level the later one wins. A
            // level with no entry leaves its power at 0. Example: newLevel 3 with level 2 uiSpeed
            // 120 and level 3 uiSpeed 150 gives prev 120, new 150, and the text "+30".
            foreach (KartUpgradePathTemplate upath in kart.upgradePath.upgrades)
            {
                if (upath.level == newLevel)
                    powerOfKart = upath.uiSpeed;
                if (upath.level == (newLevel - 1))
                    prevPowerOfKart = upath.uiSpeed;
            }
        }
        prevPowerLevel = prevPowerOfKart;
        newPowerLevel = powerOfKart;

        if (PowerNow != null)
            PowerNow.text = StringUtils.AddCommasToInt(prevPowerOfKart);
        if (PowerDifference != null)
            PowerDifference.text = Lang.Tran("plus_amount", new Dictionary<string, string>
            {
                { "amount", StringUtils.AddCommasToInt(powerOfKart - prevPowerOfKart) },
            }, "+[amount]");

        if (LevelUpBar != null)
        {
            LevelUpBar.DisablePlayer();
            // The first call, with false, snaps the bar to the old level and XP. The second
            // animates it to the current profile values after PlayerXpDelayTime.
            LevelUpBar.SetValue(prevPlayerLevel, prevPlayerXp, false, 0.0f);
            LevelUpBar.SetValue(Session.Instance.Profile.XpLevel.GetLevel(), Session.Instance.Profile.XpLevel.GetXpAsProportionOfNextLevel(), true, PlayerXpDelayTime);
        }

        if (SpannerArea != null)
            SpannerArea.SetActive(!FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression));

        if (AlternateOutro != null && FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression))
            Outro = AlternateOutro;
    }

    protected override void Update()
    {
        base.Update();

        if (PowerNow != null)
        {
            // The timer only advances while PowerNow is assigned.
            timePassed += Time.deltaTime;
            if (timePassed >= PowerFillTime)
                PowerNow.text = StringUtils.AddCommasToInt(newPowerLevel);
            else
                PowerNow.text = StringUtils.AddCommasToInt(prevPowerLevel);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The flag is read at destroy time, not at Init.
        if (!FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression))
        {
            GarageLevelProgressDialog dlg = GarageLevelProgressDialog.Show(Session.Instance.Profile);
            if (dlg != null)
                dlg.Closed += ShowTrypticSpanner;
            else
                ShowTrypticSpanner(null);
        }
        else if (upgradePath != null && upgradePath.trypticHonor != null)
        { 
            TutorialTrypticDialog.Show(upgradePath.trypticHonor);
        }
    }

    private void ShowTrypticSpanner(SABaseDialog dlg)
    {
        // Nothing is shown when there is no upgrade path for the level or it has no spanner
        // tryptic.
        if (upgradePath != null && upgradePath.trypticSpanner != null)
            TutorialTrypticDialog.Show(upgradePath.trypticSpanner);
    }
}
