/*
 * Holds inspector-set parameters for batch race simulation runs: iteration counts, tracks, karts,
 * characters, level range, AI skills and abilities, and switches for weapons, boosts and surfaces.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using com.torvinex.orca.config;

public class RaceSimRunner : MonoBehaviour
{
	/// <summary>
	/// Static, so the flag is shared by every instance and readable without a reference.
	/// </summary>
	public static bool IsSimulating = false;

	public int CurrentIterations = 0;
	public int NumIterations;
	public List<string> TrackIds;
	public List<string> KartIdLabels;
	public List<string> CharacterIds;
	public int RunsPerTrack;
	public int LapsPerRun;
	IEnumerator runner;
	public int MinLevel, MaxLevel;
	public bool IndividualMode;
	public List<int> Levels;
	public List<float> AiSkills;
	public List<AiAbilityTemplate> AiAbilities;
	public bool DisableWeapons;
	public bool DisableBoosts;
	public bool DisableSurfaces;

	public void RunSim(bool foreground)
	{
	}

	public void Update()
	{
	}
}
