/*
 * Loadout dialog for offline races. The kart data is built on first use and cached for the
 * populate and kart-switch methods. The track shown comes from the profile's next-track selection
 * with pro mode off. ReadyClick starts an offline race on the track currently shown.
 */
using UnityEngine;
using com.torvinex.orca.config;

public class LoadOutMenuOffline : LoadOutMenu
{
	private KartLoadoutData loadoutData;

	public override void PopulateKartAndCharacter()
	{
		if (loadoutData == null)
		{
			loadoutData = profile.KartLevels.GetAvailableKarts();
		}
		// Only the kart data is cached; the widgets are refilled from it on every call.
		PopulateKartAndCharacter(loadoutData);

		if (null != PassiveSymbols)
		{
			foreach (var p in PassiveSymbols)
			{
				if(null != p){ p.Populate(loadoutData, null); }
			}
		}

		if (null != PowerLevel)
		{
			PowerLevel.Populate(profile, loadoutData.GetSelectedKart().id);
		}
	}

	public override void PopulateTrack()
	{
		var nextTrack = profile.Tracks.SelectNext(false);
		PopulateTrack(nextTrack);
	}

	public override void ReadyClick()
	{
		// Uses selectedTrack, the value last set through PopulateTrack.
		Session.Instance.Scenes.GoToOfflineRace(Session.Instance.Profile, selectedTrack);
	}

	public static void Show()
	{
		RootUI.Instance.AddDialogAsset<LoadOutMenuOffline>(Config.Shared.Settings.UI.offlineLoadoutMenu);
	}

	public void NextKart()
	{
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
}
