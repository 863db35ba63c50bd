/*
 * Fills a tab scroller with one item per arena, highest first, each set up from the player's
 * profile, then scrolls to the current arena's item. Show returns null and builds nothing if the
 * dialog asset can't be added.
 */
using UnityEngine;

public class AllArenasInformationDialog : OrcaDialog
{
	public static AllArenasInformationDialog Show(UserProfile profile)
	{
		var dlg = RootUI.Instance.AddDialogAsset<AllArenasInformationDialog>(Config.Shared.Settings.UI.allArenasInformationDialog);
		if (dlg != null)
		{
			dlg.Init(profile);
		}
		return dlg;
	}

	/// "Arenas" are now known as "Seasons"
	public ArenaProgressItem ArenaPrefab;
	public TabScroller Scroller;

	private void Init(UserProfile profile)
	{
		var currentArena = ProgressionUtils.GetCurrentArena(profile);
		var nextArena = ProgressionUtils.GetNextArena(profile);
		ArenaProgressItem current = null;

		var arenas = ProgressionUtils.GetSortedArenasHighestFirst();
		foreach (var arena in arenas)
		{
			var go = Scroller.AddTab(ArenaPrefab);
			if (go != null)
			{
				var item = go.GetComponent<ArenaProgressItem>();
				item.Init(arena, profile, arena != currentArena, arena == nextArena);
				if (arena == currentArena)
				{
					current = item;
				}
			}
		}
		// Stays null if no arena equals the current one or its tab failed to add, and then no
		// scroll happens.
		if (current != null)
		{
			Scroller.Show(current, false);
		}
	}
}
