/*
 * A ScriptableObject asset that holds race simulation settings: lists of content and skill values,
 * run and lap counts, a level range, and switches for weapons, boosts and surfaces.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceSimulatorConfig : ScriptableObject
{
	public List<string> tracks, karts, characters;

	public List<int> levels;
	public List<float> skills;

	public bool IndividualMode;
	public int NumRuns;
	public int NumLaps;
	public int MinLevel, MaxLevel;

	public bool DisableWeapons, DisableSpeedBoosts, DisableSurfaces;

	public List<string> AiAbility;
}
