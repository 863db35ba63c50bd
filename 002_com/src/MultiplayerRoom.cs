/*
 * Presents a multiplayer room as typed properties over keyed values held by an
 * IMultiplayerProtocol. Each getter reads one short key with a default, and each setter writes
 * through to the protocol. Only the player array is kept locally; assigning it updates PlayerCount
 * and raises PlayersChanged. The class also builds AI player profiles from the "ai" keys, caching
 * them on first use, and provides a static random pick of the next track.
 */
using System;
using System.Collections.Generic;
using com.torvinex.orca;
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using UnityEngine;

public class MultiplayerRoom
{
	/// <summary>
	/// The protocol is stored before the null check, and a null protocol throws GameException.
	/// </summary>
	public MultiplayerRoom(IMultiplayerProtocol p, string name, int maxPlayers)
	{
		this.protocol = p;
		if (p == null)
		{
			throw new GameException();
		}
		this.Name = name;
		this.MaxPlayers = maxPlayers;
	}

	public event Action PlayersChanged;

	public PlayerMultiplayer[] Players
	{
		get
		{
			return this._players;
		}
		set
		{
			// A null list is rejected, so after every assignment PlayerCount equals the array
			// length.
			if (value == null)
			{
				throw new Exception("null player list assign.");
			}
			this._players = value;
			if (value != null)
			{
				this.PlayerCount = value.Length;
			}
			if (this.PlayersChanged != null)
			{
				this.PlayersChanged();
			}
		}
	}

	public string RoomId
	{
		get
		{
			return (string)this.protocol.GetProperty(this, "ID", string.Empty);
		}
	}

	public string ArenaId
	{
		get
		{
			return (string)this.protocol.GetProperty(this, "C1", string.Empty);
		}
	}

	public int Power
	{
		get
		{
			return (int)this.protocol.GetProperty(this, "C3", 0);
		}
	}

	public MultiplayerRoom.RoomState State
	{
		get
		{
			// The int cast accepts either a boxed int or a boxed RoomState, because unboxing an
			// enum to its underlying type is allowed.
			return (MultiplayerRoom.RoomState)((int)this.protocol.GetProperty(this, "S", MultiplayerRoom.RoomState.Unknown));
		}
		set
		{
			this.protocol.SetProperty(this, "S", value);
		}
	}

	public TrackTemplate Track
	{
		get
		{
			// The as cast turns a missing or non-string value into a null id.
			string id = this.protocol.GetProperty(this, "C2", null) as string;
			return Config.Shared.GetTrackDatabaseById(id);
		}
		set
		{
			// A null track is stored as a null id.
			this.protocol.SetProperty(this, "C2", (value != null) ? value.id : null);
		}
	}

	public int PartyKartLevel
	{
		get
		{
			return (int)this.protocol.GetProperty(this, "lv", 1);
		}
		set
		{
			this.protocol.SetProperty(this, "lv", value);
		}
	}

	public bool ProModeEnabled
	{
		get
		{
			// The flag is stored as int 1 or 0. Any value other than 1 reads as false.
			return (int)this.protocol.GetProperty(this, "pm", 0) == 1;
		}
		set
		{
			if (value)
			{
				this.protocol.SetProperty(this, "pm", 1);
			}
			else
			{
				this.protocol.SetProperty(this, "pm", 0);
			}
		}
	}

	public long? LoadOutEndTime
	{
		get
		{
			object property = this.protocol.GetProperty(this, "LOet", null);
			long? result;
			// Only a boxed long is accepted; a missing value, or one of another numeric type such
			// as int, reads as null.
			if (property is long)
			{
				result = new long?((long)property);
			}
			else
			{
				result = null;
			}
			return result;
		}
		set
		{
			if (value != null)
			{
				this.protocol.SetProperty(this, "LOet", value.Value);
			}
			else
			{
				this.protocol.SetProperty(this, "LOet", null);
			}
		}
	}

	/// <summary>
	/// Returns the milliseconds left on the protocol's server clock, 0 when no end time is set, and
	/// a negative value once the end time has passed. For example, an end time of 10000 at server
	/// time 9400 gives 600.
	/// </summary>
	public long TimeRemainingLoadingOutMsecs()
	{
		if (this.LoadOutEndTime == null)
		{
			return 0L;
		}
		return this.LoadOutEndTime.Value - this.protocol.ServerTimeMs;
	}

	public long? RoomCloseTime
	{
		get
		{
			object property = this.protocol.GetProperty(this, "Rct", null);
			long? result;
			if (property is long)
			{
				result = new long?((long)property);
			}
			else
			{
				result = null;
			}
			return result;
		}
		set
		{
			if (value != null)
			{
				this.protocol.SetProperty(this, "Rct", value.Value);
			}
			else
			{
				this.protocol.SetProperty(this, "Rct", null);
			}
		}
	}

	/// <summary>
	/// Follows the same rule as TimeRemainingLoadingOutMsecs, using RoomCloseTime: 0 when unset and
	/// negative once passed.
	/// </summary>
	public long TimeRemainingToCloseRoom()
	{
		if (this.RoomCloseTime == null)
		{
			return 0L;
		}
		return this.RoomCloseTime.Value - this.protocol.ServerTimeMs;
	}

	public long? RaceEndTime
	{
		get
		{
			object property = this.protocol.GetProperty(this, "Ret", null);
			long? result;
			if (property is long)
			{
				result = new long?((long)property);
			}
			else
			{
				result = null;
			}
			return result;
		}
		set
		{
			if (value != null)
			{
				this.protocol.SetProperty(this, "Ret", value.Value);
			}
			else
			{
				this.protocol.SetProperty(this, "Ret", null);
			}
		}
	}

	public int[] PlayersIncludedInRace
	{
		get
		{
			return this.protocol.GetProperty(this, "pir", null) as int[];
		}
		set
		{
			this.protocol.SetProperty(this, "pir", value);
		}
	}

	/// <summary>
	/// Built once and cached, so later changes to the "ai" keys are not seen. "ai" holds the count,
	/// and the entries are "ai0", "ai1" and so on, read until the first missing entry. Each entry
	/// is unpacked with PlayerMultiplayer.SetData. Ids run -1, -2 and onward (i = 0 gives -1),
	/// keeping AI ids negative.
	/// </summary>
	public PlayerProfile[] GetAiPlayers()
	{
		if (this._aiPlayers == null)
		{
			int aiCount = (int)this.protocol.GetProperty(this, "ai", 0);
			List<PlayerProfile> aiPlayers = new List<PlayerProfile>();
			for (int i = 0; i < aiCount; i++)
			{
				object[] data = (object[])this.protocol.GetProperty(this, "ai" + i, null);
				if (data == null)
				{
					break;
				}
				PlayerProfile playerProfile = new PlayerProfile();
				playerProfile.Multiplayer.SetData(data);
				playerProfile.Multiplayer.Id = -i - 1;
				playerProfile.Multiplayer.CompetitorType = CompetitorType.ai;
				playerProfile.Multiplayer.Protocol = this.protocol;
				aiPlayers.Add(playerProfile);
			}
			this._aiPlayers = aiPlayers.ToArray();
		}
		return this._aiPlayers;
	}

	/// <summary>
	/// Candidates are the arena's tracks, or the whole track database when the arena is null.
	/// Hidden tracks are dropped unless ShowHiddenContent is set.
	/// </summary>
	public static TrackTemplate PickNextTrack(TrackTemplate lastTrack, ArenaTemplate arena)
	{
		List<TrackTemplate> list = new List<TrackTemplate>();
		if (arena == null)
		{
			list.AddRange(Config.Shared.TrackDatabase);
		}
		else
		{
			list.AddRange(arena.tracks);
		}
		if (!DeviceSettings.ShowHiddenContent)
		{
			list.RemoveAll((TrackTemplate t) => !t.visible);
		}
		// The last track is dropped only when another candidate remains. For example, with tracks
		// A and B and last track A, only B can be picked; with only A, A stays.
		if (lastTrack != null && list.Count > 1 && list.Contains(lastTrack))
		{
			list.Remove(lastTrack);
		}
		// The generator is static and seeded once from the current millisecond (0 to 999), then
		// shared by all later picks.
		if (MultiplayerRoom.trackRandom == null)
		{
			MultiplayerRoom.trackRandom = new SARandom(new int[]
			{
				DateTime.Now.Millisecond
			});
		}
		return MultiplayerRoom.trackRandom.PickOne<TrackTemplate>(list);
	}

	/// <summary>
	/// Writes a new random 32-character hex id under the "ID" key.
	/// </summary>
	public void SetRandomRoomId()
	{
		RoomID roomID = new RoomID();
		this.protocol.SetProperty(this, "ID", roomID.Id);
	}

	public readonly string Name;

	public readonly int MaxPlayers;

	public int PlayerCount;

	private readonly IMultiplayerProtocol protocol;

	private PlayerProfile[] _aiPlayers;

	private static SARandom trackRandom;

	private PlayerMultiplayer[] _players = new PlayerMultiplayer[0];

	public const string KEY_TYPE = "C0";

	public const string KEY_ARENA_ID = "C1";

	public const string KEY_TRACK_ID = "C2";

	public const string KEY_ROOM_POWER = "C3";

	public const string KEY_STATE = "S";

	public const string KEY_LOAD_OUT_END_TIME = "LOet";

	public const string KEY_RACE_END_TIME = "Ret";

	public const string KEY_PLAYERS_IN_RACE = "pir";

	public const string KEY_AI = "ai";

	public const string KEY_KART_LVL = "lv";

	public const string KEY_PRO_MODE = "pm";

	public const string KEY_ROOM_CLOSE_TIME = "Rct";

	public const string KEY_ROOM_ID = "ID";

	/// <summary>
	/// The numbers are stored as room properties, so they must stay stable. The value 3 is not
	/// assigned.
	/// </summary>
	public enum RoomState
	{
		Unknown,
		Room,
		LoadOut = 2,
		Race = 4,
		PostRace = 5
	}
}
