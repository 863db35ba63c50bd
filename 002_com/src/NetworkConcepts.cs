using UnityEngine;
using ExitGames.Client.Photon;

/// <summary>
/// Kind of loaded scene.
/// </summary>
public enum SceneType
{
    Unknown,
    Race,
    MainMenu
}

/// <summary>
/// Stored as a byte; the value 1 is not used.
/// </summary>
public enum LobbyType : byte
{
    Default = 0,

    SqlLobby = 2,

    AsyncRandomLobby = 3,
}
