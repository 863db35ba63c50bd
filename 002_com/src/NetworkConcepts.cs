/*
 * Classifies the loaded scene as a race, the main menu or Unknown.
 */
using UnityEngine;
using ExitGames.Client.Photon;

public enum SceneType
{
    Unknown,
    Race,
    MainMenu
}
