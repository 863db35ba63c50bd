/*
 * Lists every arena, highest first, as progress items for a given garage level, then scrolls to
 * the next or fully unlocked arena. Init stores the level and that arena in fields so the close
 * handlers can use them later. On closing, the dialog sends the main menu to the race tab. It then
 * opens the level reward dialog when this level meets the next arena's requirement or has a
 * configured reward.
 */
using UnityEngine;
using com.torvinex.orca.config;

public class GarageLevelProgressDialog : OrcaDialog
{
    public ArenaProgressItem ArenaPrefab;
    public TabScroller Scroller;

    private ArenaTemplate nextArena;

    private int thisLevel;

    /// <summary>
    /// Returns null and shows nothing when profile is null.
    /// </summary>
    public static GarageLevelProgressDialog Show(UserProfile profile)
    {
        if (profile != null)
        {
            return Show(profile.GarageLevel.GetGarageLevel());
        }

        return null;
    }

    public static GarageLevelProgressDialog Show(int garageLevel)
    {
        GarageLevelProgressDialog dialog = RootUI.Instance.AddDialogAsset<GarageLevelProgressDialog>(Config.Shared.Settings.UI.garageLevelDialog);

        if (dialog != null)
        {
            dialog.Init(garageLevel);
        }

        return dialog;
    }

    void Init(int lvl)
    {
        thisLevel = lvl;
        nextArena = ProgressionUtils.GetFullyUnlockedOrNextArenaFromCurrentArenaLevel(lvl);
        ArenaTemplate currentAreana = ProgressionUtils.GetCurentArenaFromArenaLevel(lvl);

        ArenaProgressItem itemToShow = null;

        foreach (ArenaTemplate arena in ProgressionUtils.GetSortedArenasHighestFirst())
        {
            GameObject tabObj = Scroller.AddTab(ArenaPrefab);

            if (tabObj != null)
            {
                ArenaProgressItem tabItem = tabObj.GetComponent<ArenaProgressItem>();

                // The fifth argument is false only for the arena that matches the current arena
                // for lvl.
                tabItem.Init(arena, lvl, true, true, (arena != currentAreana), lvl - 1, 0);

                if (arena == nextArena)
                {
                    itemToShow = tabItem;
                }
            }
        }

        if (itemToShow != null)
        {
            Scroller.Show(itemToShow, false);
        }
    }

    public override void OnCloseStart()
    {
        base.OnCloseStart();

        if (MainMenu.Instance != null)
        {
            MainMenu.Instance.GoToRaceTab();
        }
    }

    public override void OnCloseComplete()
    {
        base.OnCloseComplete();

        // Either condition is enough. At level 5, for example, the reward dialog opens if the next
        // arena's requirement value is 5 or if a garage level reward with id 5 exists.
        if ((nextArena != null && ProgressionUtils.GetRequirementValue(nextArena) == thisLevel) ||
            (Config.Shared.GetGarageLevelRewardById((uint)thisLevel) != null))
        {
            GarageLevelRewardDialog.Show(thisLevel);
        }
    }
}
