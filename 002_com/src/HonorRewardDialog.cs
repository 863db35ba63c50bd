/*
 * Shows arena promotion or relegation, newly reached karts and unclaimed honor rewards after an
 * honor change, with the honor number counting from the old value to the new one. ConsiderQueuing
 * stores both values in static fields. When honor based progression is enabled, it sets a static
 * flag if the arena changed, an unowned kart crossed its requirement, or an unclaimed honor reward
 * is within reach. ShowIfQueued consumes that flag, adds the dialog and runs Init, which turns the
 * same three checks into tabs. On close the dialog jumps to the new arena view, switches to the
 * race tab and queues claims for honor rewards still unclaimed.
 */
using UnityEngine;
using com.torvinex.orca.config;

public class HonorRewardDialog : OrcaDialog
{
    public RewardTabItem RewardPrefab;
    public RewardTabItem ArenaPrefab;
    public TabScroller Scroller;

    public OrcaTextSymbol TitleText;
    public OrcaTextSymbol HonorAmount;

    public GameObject Paginator;

    public float AutoScrollTime = 2.5f;

    /// <summary>
    /// Static so the values set by ConsiderQueuing survive until ShowIfQueued, then feed Init,
    /// Update and the close handlers.
    /// </summary>
    static bool isQueued = false;
    static int prevHonour = 0;
    static int newHonour = 0;

    /// <summary>
    /// Current value of the count animation, kept as a float so Lerp can move it smoothly before it
    /// is rounded for display.
    /// </summary>
    float honorDisplay = 0;
    float showTime;

    // Usage: HonorRewardDialog.ConsiderQueuing(hnr1, hnr2); Then: HonorRewardDialog.ShowIfQueued();

    public static bool ConsiderQueuing(int honourFrom, int honourTo)
    {
        // When the feature is off, isQueued is not touched and its current value is returned as
        // is.
        HonorRewardDialog.prevHonour = honourFrom;
        HonorRewardDialog.newHonour = honourTo;

        if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression))
        {
            ArenaTemplate arenaFrom = ProgressionUtils.GetCurentArenaFromArenaLevel(prevHonour);
            ArenaTemplate arenaTo = ProgressionUtils.GetCurentArenaFromArenaLevel(newHonour);

            // Arenas are compared by reference. For example, going from 90 to 110 honor where an
            // arena needs 100 gives two different templates and queues the dialog.
            isQueued = (arenaFrom != arenaTo);

            if (!isQueued)
            {
                // check for kart rewards:

                foreach (KartTemplate kart in Config.Shared.KartDatabase)
                {
                    // A kart counts as new when its requirement lies in (prevHonour, newHonour].
                    // From 90 to 110, a kart at 100 or 110 counts and one at 90 does not. Without
                    // a profile, the kart is treated as not owned.
                    if (ProgressionUtils.GetRequirementValue(kart) <= newHonour && ProgressionUtils.GetRequirementValue(kart) > prevHonour)
                    {
                        // is new kart unlock

                        if (!Session.HasProfile || !Session.Instance.Profile.KartLevels.HasKart(kart.id))
                        {
                            isQueued = true;
                        }
                    }
                }
            }

            if (!isQueued)
            {
                foreach (HonorRewardTemplate reward in Config.Shared.HonorReward)
                {
                    // Honor rewards count only with a loaded profile, since claim state is read
                    // from the inventory. The check ignores prevHonour, so an older unclaimed
                    // reward also queues the dialog.
                    if (reward.honorRequied <= newHonour && Session.HasProfile && !Session.Instance.Profile.Inventory.HasClaimedHonorReward(reward))
                    {
                        isQueued = true;
                    }
                }
            }
        }

        return isQueued;
    }

    public static HonorRewardDialog ShowIfQueued()
    {
        if (isQueued)
        {
            // Cleared first, so a second call shows nothing until ConsiderQueuing sets the flag
            // again.
            isQueued = false;

            HonorRewardDialog dialog = RootUI.Instance.AddDialogAsset<HonorRewardDialog>(Config.Shared.Settings.UI.honorRwdDlg);

            if (dialog != null)
            {
                dialog.Init();
            }

            return dialog;
        }

        return null;
    }

    void Init()
    {
        ArenaTemplate arenaFrom = ProgressionUtils.GetCurentArenaFromArenaLevel(prevHonour);
        ArenaTemplate arenaTo = ProgressionUtils.GetCurentArenaFromArenaLevel(newHonour);

        if (arenaTo != arenaFrom)
        {
            GameObject tabObj = Scroller.AddTab(ArenaPrefab);

            if (tabObj != null)
            {
                RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();

                if (tabItem != null)
                {
                    tabItem.SetArena(arenaTo);
                }

                ArenaProgressItem tabItem2 = tabObj.GetComponent<ArenaProgressItem>();

                if (tabItem2 != null)
                {
                    // A drop in honor shows the arena with false flags and the relegated title; a
                    // rise uses true flags and the promoted title.
                    if (prevHonour > newHonour)
                    {
                        tabItem2.Init(arenaTo, -1, false, false, false);

                        if (TitleText != null)
                        {
                            TitleText.text = Lang.Tran("reward-hnr-relegated", "Relegated!");
                        }
                    }
                    else
                    {
                        tabItem2.Init(arenaTo, -1, true, true, false);

                        if (TitleText != null)
                        {
                            TitleText.text = Lang.Tran("reward-hnr-promoted", "Promoted to new Arena!");
                        }
                    }
                }
            }

            // As elsewhere in Init, the profile is only touched when one is loaded.
            if (Session.HasProfile)
            {
                Session.Instance.Profile.Records.MarkNextArena(arenaTo);
            }
        }

        // Uses the same (prevHonour, newHonour] window and ownership test as ConsiderQueuing, so
        // the tabs match what queued the dialog.
        foreach (KartTemplate kartTemplate in Config.Shared.KartDatabase)
        {
            if (ProgressionUtils.GetRequirementValue(kartTemplate) <= newHonour && ProgressionUtils.GetRequirementValue(kartTemplate) > prevHonour)
            {
                // is new kart unlock

                if (!Session.HasProfile || !Session.Instance.Profile.KartLevels.HasKart(kartTemplate.id))
                {
                    GameObject tabObj = Scroller.AddTab(RewardPrefab);

                    if (tabObj != null)
                    {
                        RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();
                        tabItem.SetKart(kartTemplate);
                    }
                }
            }
        }

        foreach (HonorRewardTemplate hnrReward in Config.Shared.HonorReward)
        {
            if (hnrReward.honorRequied <= newHonour && Session.HasProfile && !Session.Instance.Profile.Inventory.HasClaimedHonorReward(hnrReward))
            {
                if (hnrReward.premiumReward > 0)
                {
                    GameObject tabObj = Scroller.AddTab(RewardPrefab);

                    if (tabObj != null)
                    {
                        RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();
                        tabItem.SetCurrency(Config.Shared.Settings.Currencies.premium, hnrReward.premiumReward);
                    }
                }

                if (hnrReward.gachaBoxReward != null)
                {
                    foreach (GachaBoxTemplate gachaBoxTemplate in hnrReward.gachaBoxReward)
                    {
                        GameObject tabObj = Scroller.AddTab(RewardPrefab);

                        if (tabObj != null)
                        {
                            RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();

                            tabItem.SetGachaBox(gachaBoxTemplate);
                        }
                    }
                }

                if (hnrReward.softReward > 0)
                {
                    GameObject tabObj = Scroller.AddTab(RewardPrefab);

                    if (tabObj != null)
                    {
                        RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();
                        tabItem.SetCurrency(Config.Shared.Settings.Currencies.soft, hnrReward.softReward);
                    }
                }
            }
        }

        if (AutoScrollTime > 0)
        {
            Scroller.SetAutoScroll(AutoScrollTime);
        }

        // Counting starts one second after Init. Lerp clamps its factor to 0..1, so the number
        // holds at prevHonour for that second and reaches newHonour one second later.
        showTime = Time.time + 1f;
        honorDisplay = prevHonour;

        if (HonorAmount != null)
        {
            HonorAmount.text = StringUtils.AddCommasToInt(Mathf.RoundToInt(honorDisplay));
        }

        if (Paginator != null)
        {
            // The paginator is shown only when honor went up.
            Paginator.SetActive(newHonour > prevHonour);
        }
    }

    protected override void Update()
    {
        base.Update();

        // For example, prevHonour 100, newHonour 300 and half a second past showTime gives 200.
        honorDisplay = Mathf.Lerp(prevHonour, newHonour, Time.time - showTime);

        if (HonorAmount != null)
        {
            HonorAmount.text = StringUtils.AddCommasToInt(Mathf.RoundToInt(honorDisplay));
        }
    }

    public override void OnCloseStart()
    {
        base.OnCloseStart();

        ArenaTemplate arenaTo = ProgressionUtils.GetCurentArenaFromArenaLevel(newHonour);
        MainMenuTryptics.ShowArena2JumpIfAppropriate(arenaTo.id);

        GoToRaceTab();

        DoHonorRewardIfNecessary();
    }

    void GoToRaceTab()
    {
        if (MainMenu.Instance != null)
        {
            MainMenu.Instance.GoToRaceTab();
        }
    }

    /// <summary>
    /// Queues one claim command for each reward within reach that the inventory still lists as
    /// unclaimed; nothing is queued without a profile.
    /// </summary>
    void DoHonorRewardIfNecessary()
    {
        // Could have missed this due to connection issue

        foreach (HonorRewardTemplate template in Config.Shared.HonorReward)
        {
            if (template.honorRequied <= newHonour && Session.HasProfile && !Session.Instance.Profile.Inventory.HasClaimedHonorReward(template))
            {
                Session.Instance.Comms.GameService.Queue(new ClaimHonorRewardCommand(Session.Instance.Profile, template));
            }
        }
    }
}
