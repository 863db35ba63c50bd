/*
 * Shows the multiplayer lobby room: the room name, one list item per player and a ready button.
 * Awake, and then Update about once a second, rebuild the whole list from the multiplayer players
 * and recompute the button. The button is enabled when the local player is in the room and at
 * least two players are present (one in the editor). Pressing it in the lobby room state marks the
 * user ready and disables the button.
 */
using UnityEngine;

public class RoomMenu : MonoBehaviour
{
	[SerializeField]
	private GameObject PlayerList;

	[SerializeField]
	private GameObject RoomHeader;

	[SerializeField]
	OrcaButton ReadyButton;

	[SerializeField]
	OrcaTextSymbol roomName;

	private Multiplayer multiplayer;
	private MultiplayerLobbyRoomState state;

	/// <summary>
	/// Time of the last rebuild, set at the end of RefreshRoomPlayers; Update rebuilds once
	/// Time.time is more than one second past it.
	/// </summary>
	private float LastRefresh;

	private PlayerRoomItem PlayerRoomItemPrefab;

	public void Awake()
	{
		// Prefab loaded once from Resources and cloned for each player on every rebuild.
		PlayerRoomItemPrefab = AssetLoader.LoadResource<PlayerRoomItem>("ui/lobby/PlayerRoomItem");

		this.multiplayer = Session.Instance.Multiplayer;
		this.state = this.multiplayer.State as MultiplayerLobbyRoomState;

		UpdateRoom();
	}

	private void Update()
	{
		if( Time.time > LastRefresh + 1.0f )
		{
			UpdateRoom();
		}
	}

	public void DoLeaveRoom()
	{
		multiplayer.ExitRoom();
	}

    private void RefreshRoomPlayers()
    {
		if(PlayerList!=null)
		{
    		PlayerRoomItem[] items = PlayerList.GetComponentsInChildren<PlayerRoomItem>();
    		foreach (PlayerRoomItem item in items)
    		{
				// Destroy takes effect later in the frame, so the item is detached first to drop
				// it from the list's children at once.
				item.transform.SetParent(null);
    			Destroy(item.gameObject);
    		}
		}

		if( multiplayer!=null )
		{
    		foreach( PlayerMultiplayer player in multiplayer.Players )
    		{
    			AddPlayer( player.Profile );
    		}
		}

		LastRefresh = Time.time;
    }

	private void AddPlayer(PlayerProfile player)
	{
		// Instantiate the Gameobject using the Prefab
		if (PlayerList != null && PlayerList.transform != null)
		{
			PlayerRoomItem spawned = Instantiate<PlayerRoomItem>(PlayerRoomItemPrefab);

			// Populate the items data
			spawned.Populate(player);
			// Passing false keeps the item's local layout values instead of preserving its world
			// position.
			spawned.transform.SetParent(PlayerList.transform, false);
		}
	}

	public void PlayerReady()
	{
		var profile = Session.Instance.Profile;
		var mState = Session.Instance.Multiplayer.State;
		// Acts only in the lobby room state; in any other state the press does nothing.
		if (mState is MultiplayerLobbyRoomState)
		{
			((MultiplayerLobbyRoomState)mState).SetUserReady();
			if (ReadyButton.interactable)
			{
				ReadyButton.interactable = false;
			}
		}
	}

	/// <summary>
	/// The text changes only when the interactable flag flips, so the label is not rewritten on
	/// every refresh.
	/// </summary>
	private void RefreshButton()
	{
		if( Session.Instance.Profile.Multiplayer.State == PlayerMultiplayer.PlayerState.InRoom )
		{
			int playersRequired = 2;
			if (Application.isEditor)
			{
				playersRequired = 1;// Let people ready & start if there's only one player
			}

			if (multiplayer.Players.Length >= playersRequired)
			{
				if (!ReadyButton.interactable)
				{
					ReadyButton.interactable = true;
					ReadyButton.text = Lang.Tran("ready", "READY!");
				}
				return;
			}

		}

		if (ReadyButton.interactable)
		{
			ReadyButton.interactable = false;
			ReadyButton.text = Lang.Tran("party.room.empty.button", "WAITING FOR FRIENDS");
		}
	}

	public void UpdateRoom()
	{
		if (multiplayer.Room != null && roomName != null)
		{
			roomName.text = multiplayer.Room.Name;
		}
		RefreshRoomPlayers();
		RefreshButton();
	}

}
