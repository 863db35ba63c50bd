/*
 * Drives the main menu from end to end. Each test starts from a new temporary save folder, logs in
 * with a mocked session, sets 500 coins and 20 gems, and runs frames until the scene travel ends.
 * Buttons are pressed through Click, which sends a pointer click to a child found by path and then
 * runs five frames; Top reads the dialog on top of the stack. Global switches a test changes, such
 * as input keys, forced feature flags and advertisement readiness, are put back in finally blocks
 * so that later tests start alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.orca;
using com.torvinex.orca.config;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The main menu and its jobs, on a mocked session's new player (the starter kart at level 1,
/// given the initial setup's 500 coins and 20 gems), through the views that the game loads.
/// </summary>
public class MenuTests : IDisposable
{
    /// <summary>
    /// The session logged in by the constructor, read by every step of one test.
    /// </summary>
    private readonly Session session;

    public MenuTests()
    {
        Engine.Reset();
        // A fresh install: the once-only tutorial flags start unset.
        Application.persistentDataPath = System.IO.Directory.CreateTempSubdirectory().FullName;
        // Cleaning after persistentDataPath points at a new folder means the profile is created
        // anew rather than loaded from an earlier run.
        UserProfile.Clean();
        session = Session.Instance;
        // Mock mode lasts only for this login. The finally block puts Online back even if the
        // login throws, so tests that log in online are unaffected.
        AppConfig.EnvLogins.StartMode = LoginStartMode.Mock;
        try
        {
            session.StartLoginFlow();
        }
        finally
        {
            AppConfig.EnvLogins.StartMode = LoginStartMode.Online;
        }
        // Fails at once if the mocked login left no profile, since every test reads
        // session.Profile.
        Assert.True(Session.HasProfile);
        // These balances are the base of every worked amount below; for example, a 200-coin
        // upgrade leaves 300.
        session.Profile.Resources.SetSoft(500);
        session.Profile.Resources.SetPremium(20);
        // The travel to the main menu finishes first, as it would before any click.
        for (int i = 0; i < 100 && session.Scenes.Travelling; i++)
        {
            Engine.RunFrame();
        }
    }

    /// <summary>
    /// Destroys the session only if one still exists, then cleans the profile so the next test's
    /// constructor finds no saved data.
    /// </summary>
    public void Dispose()
    {
        if (Session.Exists)
        {
            Session.Instance.Destroy();
        }
        UserProfile.Clean();
    }

    /// <summary>
    /// The path is relative to root. A wrong path makes Find return null, and the test then fails
    /// on a null reference instead of silently clicking nothing.
    /// </summary>
    private static void Click(Component root, string path)
    {
        // ExecuteHierarchy hands the click to the nearest object up the parent chain that handles
        // it, so a path may name a part inside a button.
        ExecuteEvents.ExecuteHierarchy(root.transform.Find(path).gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        // Five frames let the click's effects, such as dialogs opening or commands finishing,
        // happen before the test asserts.
        for (int i = 0; i < 5; i++)
        {
            Engine.RunFrame();
        }
    }

    /// <summary>
    /// Uses as, so a dialog of another type gives null instead of throwing; tests then assert
    /// NotNull or fail on the member they read.
    /// </summary>
    private static T Top<T>() where T : Component
    {
        return RootUI.Instance.Dialogs.Top as T;
    }

    [Fact]
    public void MainMenuShowsItsTabsAndTheirEntries()
    {
        var menu = MainMenu.Instance;
        // One frame lets the menu fill its tabs and lists before they are counted.
        Engine.RunFrame();

        // The assertion checks the order of the tabs as well as their types.
        Assert.Equal(new[] { typeof(RaceTab), typeof(KartsTab), typeof(DriversTab), typeof(MultiplayerTab), typeof(ShopTab) }, menu.TabScroller.Tabs.Select(t => t.GetType()));
        Assert.Equal(3, menu.GetComponentsInChildren<KartUpgradeEntry>().Length);
        Assert.Equal(2, menu.GetComponentsInChildren<CharacterEntry>().Length);
        Assert.Equal(3, menu.GetComponentsInChildren<ShopItemSymbol>().Length);
        // The top bar shows the 500 coins the constructor set.
        Assert.Equal("500", menu.transform.Find("TopBar/Soft/Amount").GetComponent<UnityEngine.UI.Text>().text);

        Click(menu, "TabMenu/NavBar/ShopTab");
        Assert.IsType<ShopTab>(menu.TabScroller.selectedTab);
    }

    [Fact]
    public void NewPlayersFirstMenuTeachesTheSessionGoalsOnce()
    {
        // A new profile's main menu already has the session-goal tryptic on top, without any
        // click.
        var tryptic = Top<TutorialTrypticDialog>();
        Assert.Equal(new[] { "Tryptic session goal 1", "Tryptic session goal 2", "Tryptic session goal 3" }, tryptic.Items.Select(i => i.Title.text));
        Click(tryptic, "Continue");
        Assert.False(RootUI.Instance.Dialogs.HasDialog);
        // Once it has been shown, asking again for the same arena returns null.
        Assert.Null(MainMenuTryptics.ShowSessionGoalsIfAppropriate("arena_1"));
    }

    [Fact]
    public void BackButtonOffersTheQuitDialogOnlyWithNoOtherDialogOpen()
    {
        try
        {
            // With the tryptic open, Escape leaves it on top; the quit dialog is never stacked
            // over another dialog.
            Input.KeyReleased = KeyCode.Escape;
            Engine.RunFrame();
            Assert.IsType<TutorialTrypticDialog>(RootUI.Instance.Dialogs.Top);

            // Cleared before clicking, so the frames run inside Click do not handle Escape a
            // second time.
            Input.KeyReleased = null;
            Click(Top<TutorialTrypticDialog>(), "Continue");
            Input.KeyReleased = KeyCode.Escape;
            Engine.RunFrame();
            // The message is compared with the translation of the configured quit dialog's text
            // rather than with a literal.
            Assert.Equal(Lang.Tran(Config.Shared.Settings.UI.appQuitDialog.message.id), Top<GenericCharacterDialog>().Message.text);
        }
        finally
        {
            // Input.KeyReleased is static; resetting it here keeps Escape from leaking into later
            // tests when an assert fails.
            Input.KeyReleased = null;
        }
    }

    [Fact]
    public void KartUpgradeMenuStartsAnUpgradeThatGemsFinish()
    {
        var menu = MainMenu.Instance;
        var kartLevels = session.Profile.KartLevels;
        // Opens kart 1's upgrade menu directly, without going through the karts tab.
        menu.ShowKartUpgradeMenu(Config.Shared.GetKartDatabaseById(1), false);
        Engine.RunFrame();

        // Top<Component> takes whatever dialog is on top, since only its Upgrade button is needed.
        Click(Top<Component>(), "Upgrade");
        Assert.True(kartLevels.IsUpgradingKart());
        // 500 - 200 = 300, because kart 1's upgrade costs 200 coins, as the cost test also shows.
        Assert.Equal(300, session.Profile.Resources.GetSoft());
        var started = Top<KartUpgradeStarted>();
        Assert.NotNull(started);

        Click(started, "Progress/Skip");
        var confirm = Top<ConfirmResourceSpendDialog>();
        // The time left is priced at 6 gems; spending them leaves 20 - 6 = 14.
        Assert.Equal("6", confirm.transform.Find("Amount").GetComponent<UnityEngine.UI.Text>().text);
        Click(confirm, "Spend");
        // An extra frame after the spend lets the upgrade finish before its level is read.
        Engine.RunFrame();

        Assert.False(kartLevels.IsUpgradingKart());
        Assert.Equal(2, kartLevels.GetLevel(1));
        Assert.Equal(14, session.Profile.Resources.GetPremium());
    }

    /// <summary>
    /// Race first offers the selected kart's affordable upgrade; upgrading skips the race.
    /// </summary>
    [Fact]
    public void RaceOffersTheKartsUpgradeAndUpgradingSkipsTheRace()
    {
        Click(MainMenu.Instance.GetComponentInChildren<RaceTab>(), "Race");
        var offer = Top<KartUpgradePreRace>();
        // The race button first offers the selected starter kart's upgrade to level 2.
        Assert.Equal("Upgrade Starter to level 2?", offer.Message.text);

        Click(offer, "Upgrade");
        Assert.True(session.Profile.KartLevels.IsUpgradingKart());
        // Choosing the upgrade instead of the race means the loadout menu never opens.
        Assert.False(RootUI.Instance.Dialogs.Top is LoadOutMenu);
    }

    [Fact]
    public void ArenaInfoListsTheArenasHighestFirst()
    {
        Click(MainMenu.Instance, "TabMenu/Tabs/Content/Race/ArenaInfo");
        var items = Top<AllArenasInformationDialog>().GetComponentsInChildren<ArenaProgressItem>();
        // The highest arena comes first; arena 2 is locked and its level text reads 0/2.
        Assert.Equal(new[] { "Arena 2", "Arena 1" }, items.Select(i => i.transform.Find("Name").GetComponent<UnityEngine.UI.Text>().text));
        Assert.True(items[0].Lock.activeSelf);
        Assert.Equal("0/2", items[0].LevelText.text);
    }

    [Fact]
    public void FinishedUpgradeShowsTheGarageLevelThenItsRewards()
    {
        var profile = session.Profile;
        // The tryptic is closed first, so the dialogs that follow end up on top.
        Click(Top<TutorialTrypticDialog>(), "Continue");
        // The racer won on the map takes the garage to level 1; the starter's upgrade to 2, where arena 2 opens.
        profile.AddReward(Config.Shared.GetMapNodeById(2).bonusReward);
        profile.KartLevels.UpgradeKart(1);
        // The skip command is queued on the game service directly, not through the skip button, so
        // no gem dialog appears. Ten frames let it run and the upgraded dialog open.
        session.Comms.GameService.Queue(new PayToSkipKartCommand(profile));
        for (int i = 0; i < 10; i++)
        {
            Engine.RunFrame();
        }
        Click(Top<KartUpgradedDialog>(), "Close");

        var progress = Top<GarageLevelProgressDialog>();
        // The level counts up from the one before after half a second.
        Assert.Equal("1/2", progress.GetComponentsInChildren<ArenaProgressItem>()[0].LevelText.text);
        // Forty frames are enough for the level count to reach 2/2.
        for (int i = 0; i < 40; i++)
        {
            Engine.RunFrame();
        }
        Assert.Equal("2/2", progress.GetComponentsInChildren<ArenaProgressItem>()[0].LevelText.text);
        Click(progress, "Close");

        var rewards = Top<GarageLevelRewardDialog>();
        // Reaching garage level 2 opens arena 2, so the reward dialog's title announces a new
        // arena.
        Assert.Equal("CONTAINS A NEW ARENA", rewards.TitleText.text);
        Assert.Equal(new[] { "Arena 2", "Racer", "Basic Crate" }, rewards.GetComponentsInChildren<RewardTabItem>().Select(r => r.RewardName.text));
        Click(rewards, "Close");
        // Closing the rewards leaves the dialog stack empty.
        Assert.False(RootUI.Instance.Dialogs.HasDialog);
    }

    [Fact]
    public void PlayerWithTheXpLevelsUpWithItsReward()
    {
        var profile = session.Profile;
        // With no XP gained, nothing is shown and null comes back.
        Assert.Null(PlayerLevelUpDialog.ShowIfReadyToLevelUp());
        // 100 XP is enough for level 2, whose reward is 50 coins.
        profile.Resources.AddXp(100);

        var dialog = PlayerLevelUpDialog.ShowIfReadyToLevelUp();
        Assert.Equal("2", dialog.LevelText.text);
        Assert.Equal("50", dialog.SoftReward.transform.Find("Amount").GetComponent<UnityEngine.UI.Text>().text);
        Click(dialog, "Close");
        Assert.Equal(2, profile.XpLevel.GetLevel());
        // The reward is paid on close: 500 + 50 = 550.
        Assert.Equal(550, profile.Resources.GetSoft());
    }

    [Fact]
    public void HonorPastAnArenaPromotesAndClaimsItsRewardsOnClose()
    {
        var profile = session.Profile;
        // Forces honor-based progression on for this test; the finally block clears the forced set
        // again.
        FeatureFlags.DebugForceFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression, true);
        try
        {
            // A change from 0 to 1 honor queues nothing; with 60 honor held, a change from 0 to 60
            // queues the promotion.
            Assert.False(HonorRewardDialog.ConsiderQueuing(0, 1));
            profile.Resources.SetHonor(60);
            Assert.True(HonorRewardDialog.ConsiderQueuing(0, 60));

            var dialog = HonorRewardDialog.ShowIfQueued();
            // Showing the dialog takes it off the queue, so a second call returns null.
            Assert.Null(HonorRewardDialog.ShowIfQueued());
            Assert.Equal("Promoted to new Arena!", dialog.TitleText.text);
            Assert.Equal(new[] { "Arena 2", "Racer", "100 Coins", "5 Gems", "Basic Crate" }, dialog.GetComponentsInChildren<RewardTabItem>().Select(r => r.RewardName.text));
            // Seventy frames let the honor amount count up to 60.
            for (int i = 0; i < 70; i++)
            {
                Engine.RunFrame();
            }
            Assert.Equal("60", dialog.HonorAmount.text);

            Click(dialog, "Close");
            // The rewards are claimed on close: 500 + 100 = 600 coins and 20 + 5 = 25 gems, and
            // the honor reward is marked claimed.
            Assert.Equal(600, profile.Resources.GetSoft());
            Assert.Equal(25, profile.Resources.GetPremium());
            Assert.True(profile.Inventory.HasClaimedHonorReward(Config.Shared.HonorReward[1]));
        }
        finally
        {
            // Sets the private static debugForcedFeatures field to null by reflection, removing
            // the forced flag so that later tests see only the configured features.
            typeof(FeatureFlags).GetField("debugForcedFeatures", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }
    }

    [Fact]
    public void DriverEntryOpensTheDriversInfo()
    {
        var menu = MainMenu.Instance;
        // The last character entry is the driver not yet owned, and its NotOwned part opens the
        // info dialog.
        var bo = menu.GetComponentsInChildren<CharacterEntry>().Last();
        Click(bo, "NotOwned");

        var info = Top<CharacterInfoDialog>();
        Assert.Equal("Bo", info.CharacterName[0].text);
    }

    [Fact]
    public void ShopItemIsBoughtOnceThenWaitsForItsCooldown()
    {
        var item = Config.Shared.GetShopItemById(1);
        var tracker = session.Profile.ShopItemTracker;
        // The empty path clicks the first shop symbol itself, which opens its item dialog.
        Click(MainMenu.Instance.GetComponentsInChildren<ShopItemSymbol>()[0], "");
        var dialog = Top<ShopItemDialog>();

        Click(dialog, "Buy");
        // The purchase costs 5 gems: 20 - 5 = 15.
        Click(Top<ConfirmResourceSpendDialog>(), "Spend");

        Assert.Equal(15, session.Profile.Resources.GetPremium());
        long now = ServerTime.NowMs;
        // Right after the buy, the item is unavailable; once its cooldown plus one second has
        // passed, it is available again.
        Assert.False(tracker.IsItemAvailable(item.id, now));
        Assert.True(tracker.IsItemAvailable(item.id, now + item.availableAgainAfterMsecs + 1000));

        // Recording a claim on the tracker charges nothing, so gems stay at 15.
        tracker.ItemClaimed(item.id, now, false);
        Assert.Equal(15, session.Profile.Resources.GetPremium());

        // During the cooldown a watched video claims the item once more (at its price), but only
        // when an ad is ready: the ad stand-in has none unless a test says so.
        Click(MainMenu.Instance.GetComponentsInChildren<ShopItemSymbol>()[0], "");
        dialog = Top<ShopItemDialog>();
        // One frame lets the dialog refresh; with no ad ready, the video button stays hidden.
        Engine.RunFrame();
        Assert.False(dialog.VideoButton.activeSelf);
        try
        {
            // Ready and Result are static; setting them makes the dialog offer the video and
            // counts the ad as watched.
            UnityEngine.Advertisements.Advertisement.Ready = true;
            UnityEngine.Advertisements.Advertisement.Result = UnityEngine.Advertisements.ShowResult.Finished;
            // This frame shows the video button before it is clicked.
            Engine.RunFrame();
            Click(dialog, "Video");
            Click(Top<ConfirmResourceSpendDialog>(), "Spend");
            // The extra claim costs the price again, 15 - 5 = 10, and no further video extra is
            // left in this cooldown.
            Assert.Equal(10, session.Profile.Resources.GetPremium());
            Assert.False(tracker.IsVideoExtraAvailable(item.id, ServerTime.NowMs));
        }
        finally
        {
            // Reset to not ready and skipped, so no other test sees an ad.
            UnityEngine.Advertisements.Advertisement.Ready = false;
            UnityEngine.Advertisements.Advertisement.Result = UnityEngine.Advertisements.ShowResult.Skipped;
        }
    }

    [Fact]
    public void SettingsOpenFromTheTopBarAndSwitchMusic()
    {
        var menu = MainMenu.Instance;
        // Remembers the current setting so the test can put it back.
        bool music = Sound.MusicEnabled;
        Click(menu, "TopBar/Settings");

        var settings = Top<SettingsDialog>();
        settings.MusicToggle.isOn = !music;
        // The toggle writes Sound.MusicEnabled at once, with no frame run.
        Assert.Equal(!music, Sound.MusicEnabled);
        // Puts the remembered value back.
        settings.MusicToggle.isOn = music;
    }

    [Fact]
    public void RequirementsPassWhenMetAndOfferConversionOrRefuseWhenNot()
    {
        var requirements = session.Requirements;
        // The 500 coins held cover exactly 500, so the check succeeds at once.
        Assert.True(requirements.GetRequirementsToSpend(ResourceUtils.Create("soft", 500), false).Success);

        bool? result = null;
        // 600 coins are 100 short, so the action opens a conversion dialog and reports through the
        // callback instead of succeeding.
        requirements.GetRequirementsToSpend(ResourceUtils.Create("soft", 600), false).Action(ok => result = ok);
        var convert = Top<ConvertResourceDialog>();
        Assert.NotNull(convert);
        Click(convert, "Convert");
        // Converting reports true and takes 10 gems to cover the missing coins: 20 - 10 = 10.
        Assert.Equal(true, result);
        Assert.Equal(10, session.Profile.Resources.GetPremium());

        result = null;
        // 50 gems against the 10 left has no conversion, so a plain dialog opens and the callback
        // waits.
        requirements.GetRequirementsToSpend(ResourceUtils.Create("premium", 50), false).Action(ok => result = ok);
        var refused = Top<GenericDialog>();
        Assert.NotNull(refused);
        // The callback has not run while the dialog stays open.
        Assert.Null(result);
        refused.Close();
        // The frame after closing delivers false to the callback.
        Engine.RunFrame();
        Assert.Equal(false, result);
    }

    [Fact]
    public void KartCostsFollowTheUpgradePathAndSkipPricesTheTimeLeft()
    {
        var kartLevels = session.Profile.KartLevels;
        // The starter's upgrade costs 200 coins and kart 3's first buy costs 100, while kart 3
        // stays disabled at this level.
        Assert.Equal(200, kartLevels.GetSoftCurrencyCost(1));
        Assert.Equal(100, kartLevels.GetSoftCurrencyCost(3));
        Assert.Equal(PlayerKartLevels.State.BoughtCanUpgrade, kartLevels.GetState(1));
        Assert.Equal(PlayerKartLevels.State.DisabledNotAtLevel, kartLevels.GetState(3));

        var prices = Config.Shared.GetEconomyConfig().payToSkipPremiumPrices;
        // Sample skip prices: 59001 ms costs 6 gems, 600000 ms costs 30, and no time left costs
        // nothing.
        Assert.Equal(6, ResourceConversions.ConvertFromMilliseconds(prices, 59001));
        Assert.Equal(30, ResourceConversions.ConvertFromMilliseconds(prices, 600000));
        Assert.Equal(0, ResourceConversions.ConvertFromMilliseconds(prices, 0));
    }

    [Fact]
    public void GachaRollsFollowTheWeightsAndRepeatWithASeed()
    {
        // Only prizes of the basic set take part.
        var prizes = Config.Shared.GachaPrize.Where(p => p.gachaSetId == "basic").ToList();
        // 400 picks give a count stable enough to check the weighting.
        Func<List<string>> roll = () => Enumerable.Range(0, 400).Select(i => OpenGachaCommand.PickPrize(prizes).id).ToList();

        // Seeding Unity's random with the same value twice must give the same 400 picks.
        UnityEngine.Random.InitState(7);
        var first = roll();
        UnityEngine.Random.InitState(7);
        Assert.Equal(first, roll());
        int coins = first.Count(id => id == "prize_coins");
        // The coin prize must come up between 250 and 350 times out of 400.
        Assert.InRange(coins, 250, 350);
    }

    [Fact]
    public void KartsAreWonOnTheMapThenBoughtOnceTheMapIsDone()
    {
        var profile = session.Profile;
        var kartLevels = profile.KartLevels;
        // On the map, karts come as a node's bonus reward, never through a buy.
        Assert.Equal(PlayerKartLevels.State.DisabledNotAtLevel, kartLevels.GetState(3));
        // Node 2's bonus reward grants kart 2 without any purchase.
        profile.AddReward(Config.Shared.GetMapNodeById(2).bonusReward);
        Assert.True(kartLevels.HasKart(2));

        // With nodes 1 and 2 completed and the map feature off, kart 3 becomes buyable for the
        // first time.
        profile.MapProgress.CompletedNode(Config.Shared.GetMapNodeById(1));
        profile.MapProgress.CompletedNode(Config.Shared.GetMapNodeById(2));
        Assert.False(FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.MapMeta));
        Assert.Equal(PlayerKartLevels.State.CanBuyForFirstTime, kartLevels.GetState(3));

        // 50 coins are short of the 100 price, so Buy opens the conversion dialog, and closing it
        // buys nothing.
        profile.Resources.SetSoft(50);
        // The third entry belongs to kart 3.
        Click(MainMenu.Instance.GetComponentsInChildren<KartUpgradeEntry>()[2], "");
        var menu = Top<Component>();
        Click(menu, "Buy");
        var convert = Top<ConvertResourceDialog>();
        Assert.NotNull(convert);
        Click(convert, "Close");
        Assert.False(kartLevels.HasKart(3));

        profile.Resources.SetSoft(500);
        // The same menu is still open; the buy leaves 500 - 100 = 400 coins and kart 3 at level 1.
        Click(menu, "Buy");
        Assert.Equal(1, kartLevels.GetLevel(3));
        Assert.Equal(400, profile.Resources.GetSoft());
    }

    [Fact]
    public void SelectedKartIsStillSelectedWhenTheProfileIsLoadedAgain()
    {
        var profile = session.Profile;
        // Kart 2 has to be owned before it can be selected.
        profile.AddReward(Config.Shared.GetMapNodeById(2).bonusReward);
        profile.KartLevels.SetSelectedKart(2);
        // Save and then Load on the same profile: the selected id must survive the round trip.
        profile.Save();

        profile.Load();

        // The kart id is unsigned, hence 2u.
        Assert.Equal(2u, profile.KartLevels.GetSelectedKartId());
    }

    [Fact]
    public void SessionGoalStartsIsClaimedAfterItsWinsAndItsCooldownIsSkipped()
    {
        var goals = session.Profile.SessionGoals;
        // A new profile's current goal is win3.
        Assert.Equal("win3", goals.GetCurrentSessionGoal().id);
        var symbol = MainMenu.Instance.GetComponentInChildren<SessionGoalSymbol>();

        Click(MainMenu.Instance, "TabMenu/Tabs/Content/Race/SessionGoal");
        // Claiming here starts the goal and pays nothing, so coins stay at 500.
        Click(Top<PlayerSessionGoalClaimDialog>(), "Claim");
        Assert.True(goals.IsSessionGoalActive());
        Assert.Equal(500, session.Profile.Resources.GetSoft());

        for (int i = 0; i < 3; i++)
        {
            goals.UpdateSessionGoalFromRaceResult(1);
        }
        // A second place is reported as well; progress still reads 3.
        goals.UpdateSessionGoalFromRaceResult(2);
        Assert.Equal(3, goals.GetSessionGoalProgress());
        Click(symbol, "Claim");
        // No ad is ready, so the claim dialog hides its video option.
        Assert.False(Top<PlayerSessionGoalClaimDialog>().transform.Find("Video").gameObject.activeSelf);
        Click(Top<PlayerSessionGoalClaimDialog>(), "Claim");
        // The finished goal pays 100 coins, 500 + 100 = 600, and then goes on cooldown.
        Assert.Equal(600, session.Profile.Resources.GetSoft());
        Assert.True(goals.IsSessionGoalOnCooldown());

        // Four minutes left cost 24 gems, more than the 20 held: the skip is refused.
        symbol.SkipClicked();
        // Closing the refusal and running a frame leaves the cooldown in place.
        Top<GenericDialog>().Close();
        Engine.RunFrame();
        Assert.True(goals.IsSessionGoalOnCooldown());

        session.Profile.Resources.SetPremium(30);
        // With 30 gems the skip goes through, 30 - 24 = 6, and win3 is the current goal again.
        symbol.SkipClicked();
        Engine.RunFrame();
        Assert.Equal(6, session.Profile.Resources.GetPremium());
        Assert.Equal("win3", goals.GetCurrentSessionGoal().id);
    }

    [Fact]
    public void GachaBoxFromTheShopOpensToItsPrizes()
    {
        var inventory = session.Profile.Inventory;
        // With no boxes held, no dialog is shown.
        Assert.Null(OpenGachaDialog.ShowIfHasAnyBoxes());
        // The dialog offers the box added first, so the big crate comes before the basic one.
        inventory.AddNewGachaBoxes(new[] { Config.Shared.GetGachaBoxById(2), Config.Shared.GetGachaBoxById(1) });

        var open = OpenGachaDialog.ShowIfHasAnyBoxes();
        Assert.Equal("BIG CRATE", open.Title.text);
        // Seeding fixes which prizes come out, so the reward count is stable.
        UnityEngine.Random.InitState(3);
        Click(open, "Open");
        var rewards = Top<GachaRewardDialog>();
        Assert.Equal(2, rewards.GetComponentsInChildren<RewardTabItem>().Length);
        Click(rewards, "Close");
        // After one box is opened, the other is still offered.
        Assert.Equal("BASIC CRATE", OpenGachaDialog.ShowIfHasAnyBoxes().Title.text);
    }

    [Fact]
    public void PaintCrateGivesAKartSkinAndAPaintThatTheKartMarksNew()
    {
        var starter = MainMenu.Instance.GetComponentsInChildren<KartUpgradeEntry>().First();
        // Before the crate, the starter entry's new-item marker is hidden.
        Assert.False(starter.TintOrSkinRooster.gameObject.activeSelf);
        session.Profile.Inventory.AddNewGachaBoxes(new[] { Config.Shared.GetGachaBoxById(3) });

        Click(OpenGachaDialog.ShowIfHasAnyBoxes(), "Open");
        Assert.Equal(new[] { "Flames", "Red Paint" }, Top<GachaRewardDialog>().GetComponentsInChildren<RewardTabItem>().Select(r => r.RewardName.text));
        Assert.True(session.Profile.KartLevels.OwnsKartSkin(Config.Shared.GetKartSkinById(1)));
        Assert.True(session.Profile.KartLevels.OwnsKartTint(Config.Shared.GetKartTintById(1)));
        // The skin and the paint fit the starter, so its entry now shows the marker.
        Assert.True(starter.TintOrSkinRooster.gameObject.activeSelf);
    }

    /// <summary>
    /// A loadout's kart preview holds the selected kart in its selected skin's view, with the
    /// selected driver in the kart's seat.
    /// </summary>
    [Fact]
    public void LoadoutPreviewHoldsTheKartInItsSkinWithItsDriver()
    {
        // The skin is unlocked first so that selecting it is possible.
        session.Profile.KartLevels.UnlockSkin(1);
        session.Profile.KartLevels.SetSelectedSkinIfPossible(Config.Shared.GetKartDatabaseById(1), Config.Shared.GetKartSkinById(1));
        // The easy daily challenge button opens a loadout menu with its own kart preview.
        Click(MainMenu.Instance, "TabMenu/Tabs/Content/Race/DailyEasy");

        // The preview is found by a name built from the loadout menu's name; Single fails if none
        // or more than one matches.
        var preview = UnityEngine.Object.FindObjectsOfType<KartPreviewScene>().Single(p => p.name == "KartCharacterUIRenderer - " + Top<LoadOutMenu>().name);
        var kart = preview.KartHolder.GetComponentInChildren<KartView>();
        // The kart view's name starts with the kart and skin, and the driver's with the selected
        // driver.
        Assert.StartsWith("StarterFlames", kart.name);
        Assert.StartsWith("Ann", kart.DriverParent.GetComponentInChildren<DriverView>().name);
    }

    /// <summary>
    /// The race tab opens the running challenge's loadout at the difficulty pressed; Ready audits
    /// the start, which is free the first time and counts it, so the next retry costs gems.
    /// </summary>
    [Fact]
    public void DailyChallengeOpensFromTheRaceTabAndCountsItsRetries()
    {
        var challenges = Config.Shared.DailyChallenges;
        // At the current server time the first challenge is today's; at the second challenge's
        // start time, none is returned.
        Assert.Same(challenges[0], DailyChallenge.GetTodaysChallenge(challenges, ServerTime.Now));
        Assert.Null(DailyChallenge.GetTodaysChallenge(challenges, challenges[1].startTime));
        // Counts left from an earlier challenge do not make the first go of this one a retry.
        session.Profile.DailyChallengeState.EventId = "dc_0";
        // A medium count of 3 kept under the earlier event id.
        session.Profile.DailyChallengeState.MediumCount = 3;
        Click(MainMenu.Instance, "TabMenu/Tabs/Content/Race/DailyMedium");

        var loadout = Top<LoadOutMenuDailyChallenge>();
        Assert.Equal(com.torvinex.orca.model.DailyChallengeDifficulty.Medium, loadout.Difficulty);
        Assert.Equal("Harbour", loadout.transform.Find("TrackName").GetComponent<UnityEngine.UI.Text>().text);
        // This loadout hides the NextKart part.
        Assert.False(loadout.transform.Find("NextKart").gameObject.activeSelf);
        Click(loadout, "Ready");

        // The stale count is replaced: the first go counts as 1, and the gems stay at 20, so the
        // start was free.
        Assert.Equal(1, session.Profile.DailyChallengeState.MediumCount);
        Assert.Equal(20, session.Profile.Resources.GetPremium());
        // With one go counted, a medium retry costs 10 gems and a hard retry 5.
        Assert.Equal(10, DailyChallenge.GetRetryCost(session.Profile, challenges[0], challenges[0].medium));
        Assert.Equal(5, DailyChallenge.GetRetryCost(session.Profile, challenges[0], challenges[0].hard));
    }

    /// <summary>
    /// A won map node's bonus reward, queued by the race result, shows on the next main menu; the
    /// queue empties and closing the dialog goes on to the map.
    /// </summary>
    [Fact]
    public void QueuedMapNodeRewardShowsOnTheMainMenuThenTheMap()
    {
        // Queues node 1's bonus reward the way a race result would.
        GenericRewardDialog.QueueForMapNodeComplete(Config.Shared.GetMapNodeById(1));
        session.Scenes.GoToMainMenu();
        // Runs frames until the travel ends and a dialog is open, or for at most 100 frames.
        for (int i = 0; i < 100 && (session.Scenes.Travelling || !RootUI.Instance.Dialogs.HasDialog); i++)
        {
            Engine.RunFrame();
        }

        var dialog = Top<GenericRewardDialog>();
        // Node 1's bonus reward is 50 coins.
        Assert.Equal(new[] { "50 Coins" }, dialog.GetComponentsInChildren<RewardTabItem>().Select(r => r.RewardName.text));
        // Showing the dialog took the reward off the queue.
        Assert.Null(GenericRewardDialog.ShowIFQueued());
        Click(dialog, "Close");
        // Closing the reward leads on to the map dialog.
        Assert.NotNull(Top<MapMetaDialog>());
    }

    [Fact]
    public void PlayerIsNamedByTheGeneratorAndRenamedAfterTheTutorialRace()
    {
        // The name generator joins a prefix and a suffix of the translations, with a number if asked.
        Assert.Matches("^(Turbo|Rapid)(Fox|Otter)$", NameGen.MakeName());
        // The number is added with two digits: 7 gives "07".
        Assert.Matches("^(Turbo|Rapid)(Fox|Otter)07$", NameGen.MakeName(7));

        session.Profile.MapProgress.CompletedNode(Config.Shared.GetMapNodeById(1));
        // Once tutorial node 1 is complete, the rename dialog is offered.
        var rename = PostTutorialDialog.ShowIfAppropriate();
        rename.NameInput.text = "";
        Click(rename, "Ok");
        // An empty name is refused; the dialog stays open and shows its invalid-name mark.
        Assert.True(rename.InvalidName.activeSelf);
        rename.NameInput.text = "Speedy";
        Click(rename, "Ok");
        Assert.Equal("Speedy", session.Profile.Name);
        // After a rename, the dialog is not offered again.
        Assert.Null(PostTutorialDialog.ShowIfAppropriate());
    }
}
