// Stand-in for Photon's ExitGames.Client.Photon.MatchmakingMode, which PhotonNetwork.JoinRandomRoom
// takes (the enum came with the game's sources, in 002_com's PhotonEnums.cs).
namespace ExitGames.Client.Photon
{
    public enum MatchmakingMode : byte
    {
        FillRoom = 0,
        SerialMatching = 1,
        RandomMatching = 2,
    }
}
