/*
 * Runs the loadout dialog for a map node. Show creates the dialog and stores the node. The
 * populate methods then fill the dialog, preferring the configured tutorial race track at the
 * index equal to node.id and falling back to the node's own track. The kart data is built once and
 * cached in loadoutData, which the populate methods, NextKart, PrevKart and ReadyClick all share.
 * ReadyClick writes the chosen kart, skin, tint and level back to the profile and starts the node
 * race, and Close reopens the map dialog unless ready was clicked.
 */
using UnityEngine;
using com.torvinex.orca.config;

public class LoadOutMenuMapNode : LoadOutMenu
{
	private MapNodeTemplate node;
	private KartLoadoutData loadoutData;
	private bool readyClicked;

	public override void PopulateKartAndCharacter()
	{
		// The kart list is fetched and matched to the track only on the first call, so later calls
		// keep the player's current selection.
		if (loadoutData == null)
		{
			loadoutData = profile.KartLevels.GetAvailableKarts();

			TrackTemplate track = null;
			if (null != node)
			{
				var tutorialRaces = Config.Shared.Settings.Tutorial.tutorialRaces;
				if (null != tutorialRaces)
				{
					// node.id is used directly as an index into the tutorial races. A negative or
					// too-large id, for example 5 with only 3 tutorial races, skips the lookup and
					// falls through to node.track.
					if (node.id < tutorialRaces.Length && node.id >= 0)
					{
						var tutorialRace = tutorialRaces[node.id];
						if (null != tutorialRace)
						{
							if (null != tutorialRace.track)
							{
								track = tutorialRace.track;
							}
						}
					}
				}
				if (null == track)
				{
					track = node.track;
				}
			}

			if (null != track)
			{
				// Preselects a kart suited to the track before the menu first shows it.
				loadoutData.SelectMatchingKart(track);
			}

			// With zero or one kart there is nothing to cycle through, so the kart switch buttons
			// are hidden.
			if (loadoutData.GetNumAvailableKarts() <= 1)
			{
				if (null != KartSelectButtons)
				{
					foreach (var kartSelectButton in KartSelectButtons)
					{
						if (null != kartSelectButton)
						{
							kartSelectButton.gameObject.SetActive(false);
						}
					}
				}
			}
		}
		PopulateKartAndCharacter(loadoutData);

		if (null != PassiveSymbols)
		{
			foreach (var p in PassiveSymbols)
			{
				if (null != p)
				{
					p.Populate(loadoutData, null);
				}
			}
		}

		if (null != PowerLevel)
		{
			PowerLevel.Populate(profile, loadoutData.GetSelectedKart().id);
		}
	}

	public override void PopulateTrack()
	{
		// With no node set, no track is shown at all.
		if (null != node)
		{
			var tutorialRaces = Config.Shared.Settings.Tutorial.tutorialRaces;
			if (null != tutorialRaces)
			{
				if (node.id < tutorialRaces.Length && node.id >= 0)
				{
					var tutorialRace = tutorialRaces[node.id];
					if (null != tutorialRace)
					{
						if (null != tutorialRace.track)
						{
							PopulateTrack(tutorialRace.track);
							return;
						}
					}
				}
			}
			PopulateTrack(node.track);
		}
	}

	public override void ReadyClick()
	{
		// Does nothing until loadoutData has been built by a populate or kart-switch call.
		if (profile != null && loadoutData != null)
		{
			var selectedKart = loadoutData.GetSelectedKart();
			var selectedKartLevel = loadoutData.GetSelectedKartLevel();
			var selectedKartSkin = loadoutData.GetSelectedKartSkin();
			var selectedKartTint = loadoutData.GetSelectedKartTint();

			var kartId = loadoutData.GetSelectedKart().id;
			profile.KartLevels.SetSelectedKart(kartId);
			profile.KartLevels.SetSelectedSkinIfPossible(selectedKart, selectedKartSkin);
			profile.KartLevels.SetSelectedTintIfPossible(selectedKart, selectedKartTint);
			// set selected again to ensure it dosent get changed by skin/tint
			profile.KartLevels.SetSelectedKart(kartId); 
			profile.KartLevels.MultiplayerSetKartLevel(kartId, selectedKartLevel);
			// Marks the menu as confirmed so Close does not reopen the map dialog.
			readyClicked = true;
			Session.Instance.Scenes.GoToNodeRace(this.profile, this.node);
		}
	}

	public static void Show(MapNodeTemplate node)
	{
		LoadOutMenuMapNode menu = RootUI.Instance.AddDialogAsset<LoadOutMenuMapNode>(Config.Shared.Settings.UI.mapNodeLoadoutMenu);
		if (null != menu)
		{
			// The node is assigned after the dialog is added; the populate methods treat a null
			// node as having no track.
			menu.node = node;
		}
	}

	public void NextKart()
	{
		// Builds the kart data lazily in case a switch happens before PopulateKartAndCharacter has
		// run.
		if (null == this.loadoutData)
		{
			this.loadoutData = profile.KartLevels.GetAvailableKarts();
		}
		this.NextKart(this.loadoutData);
	}

	public void PrevKart()
	{
		if (null == this.loadoutData)
		{
			this.loadoutData = profile.KartLevels.GetAvailableKarts();
		}
		this.PrevKart(this.loadoutData);
	}

	public override void Close()
	{
		base.Close();

		// Closing without confirming returns the player to the map dialog.
		if (!this.readyClicked)
		{
			MapMetaDialog.ShowInstant();
		}
	}
}
