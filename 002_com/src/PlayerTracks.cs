/*
 * Remembers the player's selected track by id, saves and loads it through the profile transfer
 * object, and lets the menu step through the tracks that apply. Those are the current arena's
 * tracks, unless hidden content is shown or there is no arena.
 */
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

	public TrackTemplate GetSelectedTrack()
	{
		TrackTemplate t = Config.Shared.GetTrackDatabaseById (selectedTrackId);
		// An unknown or missing id falls back to the first database track and stores that track's
		// id.
		if (t == null) {
			t = Config.Shared.TrackDatabase [0];
			selectedTrackId = t.id;
		}
		return t;
	}

	public TrackTemplate SelectTrack(TrackTemplate track)
	{
		// A null track keeps the previous id, but the component is still marked dirty and the
		// returned lookup may be null.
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

	private int GetSelectedTrackIndex ()
	{
		int index = Array.IndexOf (Tracks, GetSelectedTrack ());
		if (index == -1) {
			index = 0;
		}
		return index;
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
	/// Wraps the index at both ends and stops on the first track that is visible (or hidden content
	/// is shown) and whose pro flag equals proMode. If none qualifies, the loop returns to the
	/// start and reselects that track.
	/// </summary>
	private TrackTemplate SelectDir(int increment, bool proMode)
	{
		int index = GetSelectedTrackIndex ();
		bool showHidden = DeviceSettings.ShowHiddenContent;
		int startIndex = index;
		do {
			index += increment;
			if (index < 0) {
				index = Tracks.Length - 1;
			}
			if (index >= Tracks.Length) {
				index = 0;
			}
			if ((showHidden || Tracks [index].visible)
			&& proMode == Tracks [index].proTrack
			) { 
				break;
			}
		} while(index != startIndex);
			
		return SelectTrack (Tracks [index]);
	}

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
