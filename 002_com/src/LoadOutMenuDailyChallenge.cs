/*
 * Loadout screen for a daily challenge race. Show creates the dialog and sets Challenge and
 * Difficulty. OnStart, run from the base Start, then builds the loadout data from them for the
 * populate calls. ReadyClick writes the chosen kart, skin, tint and level to the profile and asks
 * the scene manager to start the race. It shows an error dialog when no coroutine comes back.
 */
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.orca.config;
using com.torvinex.orca.model;

public class LoadOutMenuDailyChallenge : LoadOutMenu
{
    /// <summary>
    /// Null until OnStart runs; the kart navigation and ReadyClick use it without a null check.
    /// </summary>
    private KartLoadoutData LoadoutData;

    public DailyChallengeTemplate Challenge { get; private set; }
    public DailyChallengeDifficulty Difficulty { get; private set; }

    protected override void OnStart()
    {
        LoadoutData = DailyChallenge.GetLoadoutData(Challenge, Difficulty);

        // Hide the karts selection if there is only one available
        if (LoadoutData.GetNumAvailableKarts() < 2 && KartSelectButtons != null)
        {
            foreach (var button in KartSelectButtons)
            {
                GameObjectUtils.SetActiveIfExists(button, false);
            }
        }
    }

    public override void PopulateKartAndCharacter()
    {
        // Nothing is drawn until Show has assigned a challenge.
        if (Challenge == null)
            return;

        if (LoadoutData != null)
        {
            PopulateKartAndCharacter(LoadoutData);

            KartTemplate kart = LoadoutData.GetSelectedKart();
            if (PowerLevel != null && kart != null)
                PowerLevel.Populate(profile, kart.id);
        }
    }

    public override void PopulateTrack()
    {
        if (Challenge != null)
            PopulateTrack(Challenge.track);
    }

    public static void Show(DailyChallengeTemplate challenge, com.torvinex.orca.model.DailyChallengeDifficulty difficulty)
    {
        LoadOutMenuDailyChallenge dialog = RootUI.Instance.AddDialogAsset<LoadOutMenuDailyChallenge>(Config.Shared.Settings.UI.dailyChallengeLoadoutMenu);
        if (dialog != null)
        {
            // These are assigned after the dialog is created. This relies on Unity running Start,
            // and so OnStart, later than this assignment.
            dialog.Challenge = challenge;
            dialog.Difficulty = difficulty;
        }
    }

    public void NextKart()
    {
        NextKart(LoadoutData);
    }

    public void PrevKart()
    {
        PrevKart(LoadoutData);
    }

    public override void ReadyClick()
    {
        if (Session.Exists && Session.HasProfile)
        {
            UserProfile profile = Session.Instance.Profile;
            KartTemplate kart = LoadoutData.GetSelectedKart();
            int kartLvl = LoadoutData.GetSelectedKartLevel();
            var kartSkin = LoadoutData.GetSelectedKartSkin();
            var kartTint = LoadoutData.GetSelectedKartTint();
            uint selectedKartId = LoadoutData.GetSelectedKart().id;

            // The kart is selected by id before its skin and tint are applied; each is set only if
            // possible for that kart.
            profile.KartLevels.SetSelectedKart(selectedKartId);

            profile.KartLevels.SetSelectedSkinIfPossible(kart, kartSkin);
            profile.KartLevels.SetSelectedTintIfPossible(kart, kartTint);

            profile.KartLevels.SetSelectedKart(selectedKartId);
            // Records the kart level chosen in the loadout against the selected kart.
            profile.KartLevels.MultiplayerSetKartLevel(selectedKartId, kartLvl);

            var coroutine = Session.Instance.Scenes.GoToDailyChallengeRace(
                Session.Instance.Profile,
                Challenge,
                Difficulty);

            // A null coroutine means the race could not be started, so a translated error dialog
            // is shown instead.
            if (coroutine == null)
            {
                GenericDialog.Show(
                    Lang.Tran("no-start-challenge", "Could not start the race"),
                    Lang.Tran("no-start-challenge-description", "It is not possible to start the daily challenge race right now"));
            }
        }
    }
}
