/*
 * One row of the lobby list. Populate stores a room and fills in its name, state label and player
 * count. Join switches the multiplayer session to the join-party state aimed at that stored room.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyItem : MonoBehaviour
{
    [SerializeField]
    private Text Header;
    [SerializeField]
    private Text Owner;
    [SerializeField]
    private Text PlayerCount;
    [SerializeField]
    private OrcaButton joinButton;

    private MultiplayerRoom room;

    public void Populate(MultiplayerRoom room)
    {
        this.room = room;

        if (null != room)
        {
            Header.text = room.Name;
            Owner.text = GetStateName(room.State);
            PlayerCount.text = room.PlayerCount + " / " + room.MaxPlayers;

            // A full room, for example one showing 4 / 4, gets a disabled join button.
            if (room.PlayerCount >= room.MaxPlayers)
            {
                joinButton.interactable = false;
            }

            // The tag embeds the room name, giving each row's join button its own id.
            this.joinButton.TagId = string.Format("JoinPartyButton[{0}]", room.Name);
        }
    }

    private string GetStateName(MultiplayerRoom.RoomState state)
    {
        switch (state)
        {
            case MultiplayerRoom.RoomState.Room:
            case MultiplayerRoom.RoomState.LoadOut:
                return Lang.Tran("roomstate-lobby", "Lobby");
            case MultiplayerRoom.RoomState.Race:
                return Lang.Tran("roomstate-race", "Racing");
        };
        // States other than Room, LoadOut and Race get an empty label.
        return string.Empty;
    }

    public void Join()
    {
        Session.Instance.Multiplayer.SetState<MultiplayerJoinPartyState>(s =>
        {
            s.TargetRoom = this.room;
        });
    }
}
