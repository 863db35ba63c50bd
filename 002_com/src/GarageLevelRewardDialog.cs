/*
 * Lists everything unlocked at one garage level. It shows arenas and karts whose requirement value
 * equals the level, then premium currency, soft currency and gacha boxes from that level's reward
 * config. Show adds the dialog asset and runs Init, which fills the scroller and starts auto
 * scrolling when AutoScrollTime is positive. Init records the level and the arena unlock in
 * fields. OnCloseStart uses them to jump to the arena view, mark the arena in the profile records
 * and start a session goal, then returns to the race tab.
 */
using UnityEngine;
using com.torvinex.orca.config;

public class GarageLevelRewardDialog : OrcaDialog
{
    public RewardTabItem RewardPrefab;
    public RewardTabItem ArenaPrefab;
    public TabScroller Scroller;

    public OrcaTextSymbol TitleText;

    /// <summary>
    /// Seconds passed to SetAutoScroll; zero or below turns auto scrolling off.
    /// </summary>
    public float AutoScrollTime = 2.5f;

    private int level;
    /// <summary>
    /// Set only when an arena tab carries an ArenaProgressItem; it drives the title change and the
    /// MarkNextArena call on close.
    /// </summary>
    private bool containsArenaUnlock;
    private ArenaTemplate unlockedArena;

    public static GarageLevelRewardDialog Show(int level)
    {
        GarageLevelRewardDialog dialog = RootUI.Instance.AddDialogAsset<GarageLevelRewardDialog>(Config.Shared.Settings.UI.garageRwdDlg);

        if (dialog != null)
        {
            dialog.Init(level);
        }

        return dialog;
    }

    void Init(int level)
    {
        this.level = level;
        // Reset before scanning so the flag reflects only this level.
        containsArenaUnlock = false;

        foreach (ArenaTemplate aTemplate in Config.Shared.ArenaDatabase)
        {
            if (ProgressionUtils.GetRequirementValue(aTemplate) == level)
            {
                // Arena tabs use ArenaPrefab and may carry a RewardTabItem, an ArenaProgressItem
                // or both; each component is set up only if present.
                GameObject tabObj = Scroller.AddTab(ArenaPrefab);
    
                if (tabObj != null)
                {
                    RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();

                    if (tabItem != null)
                    {
                        tabItem.SetArena(aTemplate);
                    }

                    ArenaProgressItem tabItem2 = tabObj.GetComponent<ArenaProgressItem>();

                    if (tabItem2 != null)
                    {
                        tabItem2.Init(aTemplate, -1, true, true, false);
                        containsArenaUnlock = true;
                        // If several arenas share this level, the last one in ArenaDatabase order
                        // is kept.
                        unlockedArena = aTemplate;
                    }
                }
            }
        }

        if (containsArenaUnlock && TitleText != null)
        {
            TitleText.text = Lang.Tran("reward-contains-new-arena").ToUpper();
        }

        foreach (KartTemplate kartTemplate in Config.Shared.KartDatabase)
        {
            if (ProgressionUtils.GetRequirementValue(kartTemplate) == level)
            {
                GameObject tabObj = Scroller.AddTab(RewardPrefab);

                if (tabObj != null)
                {
                    RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();
                    tabItem.SetKart(kartTemplate);
                }
            }
        }

        // The level is cast to uint and used as the reward id; with no entry, no currency or box
        // tabs are added.
        GarageLevelRewardTemplate garageReward = Config.Shared.GetGarageLevelRewardById((uint)level);

        if (garageReward != null)
        {
            if (garageReward.premiumReward > 0)
            {
                GameObject tabObj = Scroller.AddTab(RewardPrefab);

                if (tabObj != null)
                {
                    RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();

                    tabItem.SetCurrency(Config.Shared.Settings.Currencies.premium, garageReward.premiumReward);
                }
            }

            if (garageReward.softReward > 0)
            {
                GameObject tabObj = Scroller.AddTab(RewardPrefab);

                if (tabObj != null)
                {
                    RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();

                    tabItem.SetCurrency(Config.Shared.Settings.Currencies.soft, garageReward.softReward);
                }
            }

            if (garageReward.gachaBoxReward != null)
            {
                foreach (GachaBoxTemplate gachaBoxTemplate in garageReward.gachaBoxReward)
                {
                    GameObject tabObj = Scroller.AddTab(RewardPrefab);

                    if (tabObj != null)
                    {
                        RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();

                        tabItem.SetGachaBox(gachaBoxTemplate);
                    }
                }
            }
        }

        if (AutoScrollTime > 0)
        {
            Scroller.SetAutoScroll(AutoScrollTime);
        }
    }

    public override void OnCloseStart()
    {
        base.OnCloseStart();

        // Only the first matching arena in ArenaDatabase order is passed on, which can differ from
        // unlockedArena when several arenas match.
        foreach (ArenaTemplate aTemplate in Config.Shared.ArenaDatabase)
        {
            if (ProgressionUtils.GetRequirementValue(aTemplate) == level)
            {
                MainMenuTryptics.ShowArena2JumpIfAppropriate(aTemplate.id);
                break;
            }
        }

        // Profile work is skipped when no profile is loaded, but the race tab switch below still
        // runs.
        if (Session.HasProfile)
        {
            Session.Instance.Profile.SessionGoals.StartNewSessionGoalIfPossible();

            if (containsArenaUnlock)
            {
                Session.Instance.Profile.Records.MarkNextArena(unlockedArena);
            }
        }

        GotoRaceTab();
    }

    void GotoRaceTab()
    {
        if (MainMenu.Instance != null)
        {
            MainMenu.Instance.GoToRaceTab();
        }
    }
}
