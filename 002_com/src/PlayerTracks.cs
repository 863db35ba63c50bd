using System;
using com.torvinex.orca.model;
using com.torvinex.orca.config;
using UnityEngine;

/**
 * This class contains only meta data, not runtime data.
 * You should not need to use it during a race.
 */
public class PlayerTracks : PlayerComponent
{
	private string selectedTrackId;

	/// <summary>
	/// Falls back to the first track in the database when the stored id matches nothing, and stores
	/// that id so later reads agree.
	/// </summary>
	public TrackTemplate GetSelectedTrack()
	{
		TrackTemplate t = Config.Shared.GetTrackDatabaseById (selectedTrackId);
		if (t == null) {
			t = Config.Shared.TrackDatabase [0];
			selectedTrackId = t.id;
		}
		return t;
	}

	public TrackTemplate SelectTrack(TrackTemplate track)
	{
		if (track != null) {
			selectedTrackId = track.id;
		}
		IsDirty = true;
		return Config.Shared.GetTrackDatabaseById (selectedTrackId);
	}

	public override void PopulateToTO (UserProfileTO dataTo)
	{
		dataTo.selectedTrackID = selectedTrackId;
	}

	public override void PopulateFromTO (UserProfileTO dataTo)
	{
		selectedTrackId = dataTo.selectedTrackID;
	}

	/// <summary>
	/// The selected track may not be in the arena list; index 0 is used then.
	/// </summary>
	private int GetSelectedTrackIndex ()
	{
		int id = Array.IndexOf (Tracks, GetSelectedTrack ());
		if (id == -1) {
			id = 0;
		}
		return id;
	}

	public TrackTemplate SelectNext(bool proMode = false)
	{
		return SelectDir (1, proMode);
	}

	public TrackTemplate SelectPrevious(bool proMode = false)
	{
		return SelectDir (-1, proMode);
	}

	/// <summary>
	/// Walks from the current index in steps of one, wrapping at both ends, until it finds a track
	/// that is visible (or hidden content is shown) and whose pro flag equals proMode. If a full
	/// lap finds none, it lands back on the starting track.
	/// </summary>
	private TrackTemplate SelectDir(int increment, bool proMode)
	{
		int id = GetSelectedTrackIndex ();
		bool showHidden = DeviceSettings.ShowHiddenContent;
		int origId = id;
		do {
			id += increment;
			if (id < 0) {
				id = Tracks.Length - 1;
			}
			if (id >= Tracks.Length) {
				id = 0;
			}
			if ((showHidden || Tracks [id].visible)
			&& proMode == Tracks [id].proTrack
			) { 
				break;
			}
		} while(id != origId);
			
		return SelectTrack (Tracks [id]);
	}

	/// <summary>
	/// Outside hidden-content mode the list is limited to the current arena's tracks, so an index
	/// from here can differ from one into the full database.
	/// </summary>
	public TrackTemplate[] Tracks {
		get{
			if (!DeviceSettings.ShowHiddenContent) {
				ArenaTemplate arenaTemplate = Profile.Arena.GetCurrentArena ();
				if (arenaTemplate != null) {
					return arenaTemplate.tracks;
				}
			}
			return Config.Shared.TrackDatabase;
		}
	}
}
