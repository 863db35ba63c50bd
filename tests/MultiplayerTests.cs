using System.Collections.Generic;
using System.Text.RegularExpressions;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

public class MultiplayerTests
{
    public MultiplayerTests()
    {
        Engine.Reset();
    }

    private static void RunFramesUntil(System.Func<bool> done)
    {
        for (int i = 0; i < 30 && !done(); i++) {
            Engine.RunFrame();
        }
        Assert.True(done());
    }

    [Fact]
    public void RoomPropertiesReadBackUnderTheirKeys()
    {
        // Set as the Photon protocol sets them when it creates a room.
        var roomProperties = new Hashtable();
        roomProperties[PhotonHashPropertyStrings.ArenaKey] = "arena1";
        roomProperties[PhotonHashPropertyStrings.PowerKey] = 120;
        roomProperties[PhotonHashPropertyStrings.TrackKey] = "track1";
        roomProperties[PhotonHashPropertyStrings.AiCountKey] = 2;
        for (int i = 0; i < 2; i++) {
            roomProperties[PhotonHashPropertyStrings.AiValueKey + i] = new object[] { "ai" + i };
        }
        roomProperties[PhotonHashPropertyStrings.RoomIDKey] = "room-id";
        var options = new RoomOptions { maxPlayers = 4, customRoomProperties = roomProperties };
        options.customRoomPropertiesForLobby = new string[] {
            PhotonHashPropertyStrings.RaceTypeKey, PhotonHashPropertyStrings.ArenaKey, PhotonHashPropertyStrings.PowerKey, PhotonHashPropertyStrings.TrackKey
        };

        PhotonNetwork.ConnectUsingSettings("test");
        RunFramesUntil(() => PhotonNetwork.connectedAndReady);
        Assert.True(PhotonNetwork.CreateRoom("room1", options, new TypedLobby("Arena", LobbyType.SqlLobby)));
        RunFramesUntil(() => PhotonNetwork.inRoom);
        PhotonNetwork.room.SetCustomProperties(new Hashtable { { PhotonHashPropertyStrings.ServerStateKey, 2 } });

        // The SQL lobby filters only on the keys C0 to C9.
        foreach (var key in options.customRoomPropertiesForLobby) {
            Assert.Matches(new Regex("^C[0-9]$"), key);
        }
        var read = PhotonNetwork.room.customProperties;
        Assert.Equal("arena1", read[PhotonHashPropertyStrings.ArenaKey]);
        Assert.Equal(120, read[PhotonHashPropertyStrings.PowerKey]);
        Assert.Equal("track1", read[PhotonHashPropertyStrings.TrackKey]);
        Assert.Equal(2, read[PhotonHashPropertyStrings.ServerStateKey]);
        Assert.Equal("room-id", read[PhotonHashPropertyStrings.RoomIDKey]);
        // The AI count and the numbered AI entries share a prefix but not a key.
        Assert.Equal(2, read[PhotonHashPropertyStrings.AiCountKey]);
        Assert.Equal(new object[] { "ai1" }, read[PhotonHashPropertyStrings.AiValueKey + 1]);
        // The keys that MultiplayerRoom reads (KEY_TYPE, KEY_ARENA_ID, KEY_TRACK_ID, ...).
        Assert.Equal(new HashSet<object> { "C0", "C1", "C2", "C3", "S", "ai", "ID" }, new HashSet<object> {
            PhotonHashPropertyStrings.RaceTypeKey, PhotonHashPropertyStrings.ArenaKey, PhotonHashPropertyStrings.TrackKey, PhotonHashPropertyStrings.PowerKey,
            PhotonHashPropertyStrings.ServerStateKey, PhotonHashPropertyStrings.AiCountKey, PhotonHashPropertyStrings.RoomIDKey
        });
    }

    [Fact]
    public void SARandomRepeatsItsPicksForTheSameSeed()
    {
        var tracks = new List<string> { "a", "b", "c", "d", "e" };
        var first = new SARandom(new int[] { 42 });
        var second = new SARandom(new int[] { 42 });

        for (int i = 0; i < 20; i++) {
            var pick = first.PickOne(tracks);
            Assert.Contains(pick, tracks);
            Assert.Equal(pick, second.PickOne(tracks));
        }
        Assert.Null(first.PickOne(new string[0]));
    }
}
