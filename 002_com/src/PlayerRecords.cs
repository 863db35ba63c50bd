/*
 * Keeps two kinds of player statistics. Arena progress (last arena raced, races counted there,
 * install date) travels with the profile transfer object. Best lap per track and lifetime race,
 * win and distance totals are stored as JSON strings in PlayerPrefs. Loading from the transfer
 * object also reloads that JSON, and each recorded race updates both sets and rewrites
 * PlayerPrefs. EnsureInit creates the dictionaries and seeds the three counters before any read or
 * write, so callers can increment without checking keys.
 */
using UnityEngine;
using System;
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using System.Collections.Generic;
using JsonFx.Json;

public class PlayerRecords : PlayerComponent
{
	// PlayerRecords, not PlayerPrefs, because of some varietys of gotcha:
	// PlayerPrefs isn't saved in the cloud
	// PlayerPrefs isn't immediately persisted
	// PlayerPrefs behaves differently on Android/iOS/Windows
	
	
	private const string TRACK_RECORDS_KEY = "Trk_Records_Saved";
	/// <summary>
	/// Together with the key above, this names the PlayerPrefs entries holding the JSON; renaming
	/// either stops earlier saved data from being read.
	/// </summary>
	private const string PLAYER_RECORDS_KEY = "Plr_Records_Saved";
	
	/// <summary>
	/// Keys inside playerRecords for the lifetime counters; EnsureInit seeds each with 0.
	/// </summary>
	private const string NUM_RACES = "numRace";
	private const string NUM_WINS = "numWin";
	private const string DIST_TRAVELLED = "distTrav";
	
	/// <summary>
	/// Track id to best lap time, where lower is better; null until loaded or until EnsureInit
	/// runs.
	/// </summary>
	private Dictionary<string, float> trackRecords;
	private Dictionary<string, int> playerRecords;
	
	/// <summary>
	/// Arena id the counter below belongs to; a race in a different arena resets the count before
	/// incrementing.
	/// </summary>
	private string lastArenaId;
	private int numArenaRaces;
	
	private DateTime installTime;
	
	public override void PopulateFromTO(UserProfileTO dataTo)
	{
		base.PopulateFromTO(dataTo);
		
		if (dataTo != null && dataTo.records != null)
		{
			this.lastArenaId = dataTo.records.lastArenaRaced;
			this.numArenaRaces = (int)dataTo.records.numRacesAtLastArena;
			this.installTime = dataTo.records.installDate;
		}
		
		// Now get local stuff
		PopulateFromPlayerPrefs();
	}
	
	public override void PopulateToTO(UserProfileTO dataTo)
	{
		base.PopulateToTO(dataTo);
		
		dataTo.records = new UserRecordsTO();
		dataTo.records.lastArenaRaced = this.lastArenaId;
		dataTo.records.numRacesAtLastArena = (uint)this.numArenaRaces;
		dataTo.records.installDate = this.installTime;
	}
	
	/// <summary>
	/// Each blob is parsed in its own try, so a corrupt track JSON does not stop the player totals
	/// from loading; on an empty string or a parse failure the field keeps its previous value,
	/// which may be null.
	/// </summary>
	private void PopulateFromPlayerPrefs()
	{
		var trackJson = PlayerPrefs.GetString(TRACK_RECORDS_KEY);
		
		try
		{
			if (!string.IsNullOrEmpty(trackJson))
			{
				trackRecords = JsonReader.Deserialize<Dictionary<string, float>>(trackJson);
			}
		}
		catch (Exception e)
		{
			Logger.Log("Exception " + e + " trying to populate player records");
		}
		
		try
		{
			var playerJson = PlayerPrefs.GetString(PLAYER_RECORDS_KEY);
			
			if (!string.IsNullOrEmpty(playerJson))
			{
				playerRecords = JsonReader.Deserialize<Dictionary<string, int>>(playerJson);
			}
		}
		catch (Exception e)
		{
			Logger.Log("Exception " + e + " trying to populate player records");
		}
	}
	
	/// <summary>
	/// Writes only the two JSON blobs; the arena fields are saved through PopulateToTO instead.
	/// EnsureInit runs first so both dictionaries exist when serialized.
	/// </summary>
	private void Save()
	{
		EnsureInit();
		
		if (trackRecords != null)
		{
			PlayerPrefs.SetString(TRACK_RECORDS_KEY, JsonWriter.Serialize(trackRecords));
		}
		
		if (playerRecords != null)
		{
			PlayerPrefs.SetString(PLAYER_RECORDS_KEY, JsonWriter.Serialize(playerRecords));
		}
	}
	
	// Saving them now to memory, seems more logical than only saving them at the very end when backing
	// out, etc.
	public void RecordRaceResult(KartWorld world, KartEntity kart)
	{
		if (world != null && world.Setup != null && world.Setup.GetArena() != null)
		{
			Logger.DebugCh("World", "Recording result", lastArenaId, world.Setup.GetArena().id);

			// Example: last arena A with 3 races, then a race in B sets the id to B, resets to 0
			// and increments to 1; another race in B gives 2.
			if (string.IsNullOrEmpty(lastArenaId) || !lastArenaId.Equals(world.Setup.GetArena().id))
			{
				lastArenaId = world.Setup.GetArena().id;
				numArenaRaces = 0;
			}
			
			numArenaRaces++;
		}

		// Runs even when the arena is unknown, but it reads world.Setup.Track, so world and Setup
		// must be non-null here.
		RecordPlayerPrefsStuff(world, kart);
	}
	
	/// <summary>
	/// Resets the per-arena counter for the given arena, so the next RecordRaceResult there counts
	/// 1 because the ids already match.
	/// </summary>
	public void MarkNextArena(ArenaTemplate arena)
	{
		lastArenaId = arena.id;
		numArenaRaces = 0;
	}

	private void RecordPlayerPrefsStuff(KartWorld world, KartEntity kart)
	{
		EnsureInit();
		
		// =========================================================================
		// Lap Record
		var track = world.Setup.Track;
		if (track != null)
		{
			float bestLap = kart.status.GetBestLap();
			
			// Keeps the minimum: a stored 62.5 with a new best of 60.1 is replaced, while a new
			// 65.0 is ignored.
			if (trackRecords.ContainsKey(track.id))
			{
				if (trackRecords[track.id] > bestLap)
				{
					trackRecords[track.id] = bestLap;
				}
			}
			else
			{
				trackRecords[track.id] = bestLap;
			}
		}
		
		// =========================================================================
		// Player Records, total racers, wins, total distance travelled
		
		playerRecords[NUM_RACES]++;
		// Only first place counts as a win.
		if (kart.status.GetPosition() == 1)
		{
			playerRecords[NUM_WINS]++;
		}
		
		// Each race's distance is rounded to the nearest whole unit before adding, so fractions
		// are not carried across races.
		playerRecords[DIST_TRAVELLED] += Mathf.RoundToInt(kart.GetTotalTravelled());
		
		// =========================================================================
		
		Save();
	}
	
	/// <summary>
	/// Makes both dictionaries non-null and guarantees the three counter keys exist, so the ++ and
	/// += in RecordPlayerPrefsStuff never hit a missing key.
	/// </summary>
	private void EnsureInit()
	{
		if (playerRecords == null)
		{
			playerRecords = new Dictionary<string, int>();
		}
		
		if (trackRecords == null)
		{
			trackRecords = new Dictionary<string, float>();
		}
		
		// Set up a few records to begin with to avoid lots of ensure(s)
		if (!playerRecords.ContainsKey(NUM_RACES))
		{
			playerRecords[NUM_RACES] = 0;
		}
		
		if (!playerRecords.ContainsKey(NUM_WINS))
		{
			playerRecords[NUM_WINS] = 0;
		}
		
		if (!playerRecords.ContainsKey(DIST_TRAVELLED))
		{
			playerRecords[DIST_TRAVELLED] = 0;
		}
	}
	
	/// <summary>
	/// Returns the field itself rather than a copy, so changes a caller makes are written by the
	/// next Save.
	/// </summary>
	public Dictionary<string, float> GetAllLapRecords()
	{
		EnsureInit();
		
		if (trackRecords == null)
		{
			trackRecords = new Dictionary<string, float>();
		}
			
		return trackRecords;
	}
	
	public Dictionary<string, int> GetAllPlayerRecords()
	{
		EnsureInit();
		
		if (playerRecords == null)
		{
			playerRecords = new Dictionary<string, int>();
		}
		
		return playerRecords;
	}
	
	public DateTime GetInstallDate()
	{
		return installTime;
	}
	
	public int GetNumRacesInCurrentArena()
	{
		return numArenaRaces;
	}
}
