/*
 * Photo-finish HUD panel adding nothing to the RaceHudBase behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649 // assigned by a serializer

public class RaceHudPhotoFinish : RaceHudBase
{
}
