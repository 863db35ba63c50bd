/*
 * Handles the multiplayer side of a player profile. It publishes the profile and the player state
 * to the protocol under short keys, and reads other players' data back. GetData packs the profile
 * into an 11-element array and SetData unpacks the same layout; MultiplayerRoom.GetAiPlayers also
 * uses SetData for AI entries. WriteLoadout applies a chosen loadout to the profile and then
 * publishes the packed array. Every protocol access is skipped when Protocol is null.
 */
using System;
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using UnityEngine;

public class PlayerMultiplayer : PlayerComponent, IKartSyncable
{
	public PlayerStats statistics { get; private set; }

	public override void SetParent(PlayerProfile profile)
	{
		base.SetParent(profile);
		// Each call to SetParent replaces the statistics with a new PlayerStats for the given
		// profile.
		this.statistics = new PlayerStats(profile);
	}

	public PlayerMultiplayer.PlayerState State
	{
		get
		{
			// Reads as Unknown when no protocol is attached.
			return (this.Protocol == null) ? PlayerMultiplayer.PlayerState.Unknown : ((PlayerMultiplayer.PlayerState)((int)this.Protocol.GetProperty(this, "S", PlayerMultiplayer.PlayerState.Unknown)));
		}
		set
		{
			if (this.Protocol != null)
			{
				this.Protocol.SetProperty(this, "S", value);
			}
		}
	}

	public KartLoadoutData GetLoadoutData(RaceType type)
	{
		return base.Profile.KartLevels.GetAvailableKarts();
	}

	public void WriteLoadout(KartLoadoutData loadout)
	{
		KartTemplate selectedKart = loadout.GetSelectedKart();
		int selectedKartLevel = loadout.GetSelectedKartLevel();
		KartSkinTemplate selectedKartSkin = loadout.GetSelectedKartSkin();
		KartTintTemplate selectedKartTint = loadout.GetSelectedKartTint();
		uint id = loadout.GetSelectedKart().id;
		base.Profile.KartLevels.SetSelectedKart(id);
		base.Profile.KartLevels.SetSelectedSkinIfPossible(selectedKart, selectedKartSkin);
		base.Profile.KartLevels.SetSelectedTintIfPossible(selectedKart, selectedKartTint);
		base.Profile.KartLevels.SetSelectedKart(id);
		base.Profile.KartLevels.MultiplayerSetKartLevel(id, selectedKartLevel);
		// Publishes the updated profile so that other clients can read the new loadout.
		this.WriteToProtocol();
	}

	private void WriteToProtocol()
	{
		if (this.Protocol != null)
		{
			this.Protocol.SetProperty(this, "B", this.GetData());
		}
	}

	public void ReadFromProtocol()
	{
		// The local player is skipped, so its own profile is never overwritten from the protocol.
		if (this.Protocol != null && this.CompetitorType != CompetitorType.localPlayer)
		{
			object[] data = (object[])this.Protocol.GetProperty(this, "B", null);
			if (data != null)
			{
				this.SetData(data);
			}
		}
	}

	public object[] GetData()
	{
		uint selectedKartId = base.Profile.KartLevels.GetSelectedKartId();
		int? level = base.Profile.KartLevels.GetLevel(selectedKartId);
		// The layout is: 0 name, 1 Clide, 2 RemoteAI, 3 kart id (uint), 4 kart level (1 when
		// none), 5 character id, 6 tint id, 7 skin id, 8 AiSpeed, 9 Power, 10 AiAbility. SetData
		// reads the same indices, so both must change together.
		object[] result = new object[]
		{
			base.Profile.Name,
			base.Profile.Clide,
			base.Profile.RemoteAI,
			selectedKartId,
			(level == null) ? 1 : level.Value,
			base.Profile.Characters.GetSelectedCharacter().id,
			base.Profile.KartLevels.GetCurrentTintId(),
			base.Profile.KartLevels.GetCurrentSkinId(),
			base.Profile.AiSpeed,
			base.Profile.Power,
			base.Profile.AiAbility
		};
		return result;
	}

	/// <summary>
	/// Each cast is an exact unboxing, so element types must match GetData. For example, the kart
	/// id must arrive as a boxed uint, which CustomSerializers registers for Photon. A mismatched
	/// type throws InvalidCastException, and an array shorter than 11 elements throws
	/// IndexOutOfRangeException.
	/// </summary>
	public void SetData(object[] data)
	{
		base.Profile.Name = (string)data[0];
		base.Profile.Clide = (string)data[1];
		base.Profile.RemoteAI = (bool)data[2];
		uint id = (uint)data[3];
		base.Profile.KartLevels.SetSelectedKart(id);
		base.Profile.KartLevels.ForceSetKartLevelForAi(id, (int)data[4]);
		base.Profile.Characters.SelectCharacter((string)data[5]);
		base.Profile.KartLevels.ForceSetKartTintForAi(id, Config.Shared.GetKartTintById((uint)data[6]));
		base.Profile.KartLevels.ForceSetKartSkinForAi(id, Config.Shared.GetKartSkinById((uint)data[7]));
		base.Profile.AiSpeed = (float)data[8];
		base.Profile.Power = (int)data[9];
		base.Profile.AiAbility = (string)data[10];
	}

	public Action<KartSync> KartSyncReceived { get; set; }

	public Func<KartSync> KartSyncRequested { get; set; }

	public IMultiplayerProtocol Protocol;

	/// <summary>
	/// AI players built by MultiplayerRoom.GetAiPlayers get negative ids.
	/// </summary>
	public int Id;

	public CompetitorType CompetitorType;

	public const string KEY_STATE = "S";

	public const string KEY_BLOB = "B";

	private KartLoadoutData partyLoadout;

	/// <summary>
	/// These numbers are stored under the "S" key; the values 1 and 8 are unassigned.
	/// </summary>
	public enum PlayerState
	{
		Unknown,
		InRoom = 2,
		InRoomReady,
		InLoadOut,
		LoadOutReady,
		LoadingRace,
		PreRace,
		Racing = 9,
		Spectating
	}
}
