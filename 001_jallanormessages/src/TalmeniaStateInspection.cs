/*
 * Plain data snapshot of multiplayer state. It holds a component state, connection and lobby or
 * room flags, the current room's details and a world state, mostly as strings. Nothing here fills
 * in or checks the values.
 */
namespace jallanor.messages {
    public class TalmeniaStateInspection {
        public TalmeniaMultiplayerComponent multiplayerComponent;
        public TalmeniaMultiplayer multiplayer;
        public TalmeniaRoom room;
        public TalmeniaWorldState world;
    }

    public class TalmeniaWorldState {
        public string state;
    }
    
    public class TalmeniaMultiplayerComponent {
        public string state;
    }

    public class TalmeniaMultiplayer {
        public string state;
        public bool inRoom;
        public bool inLobby;
        public bool connected;
    }

    public class TalmeniaRoom {
        public string[] playersInRoom;
        public string state;
        public string roomName;
        public string roomType;
        public string arenaId;
        public int timeUntilRace;
        public int timeUntilLoadout;
        public string track;
    }
}
