/*
 * Sound categories that a button press can play, starting with NA.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using com.torvinex.unityui;

public enum OrcaButtonSoundType
{
    NA,
    Confirm,
    Cancel,
    Minor,
    Race
}
