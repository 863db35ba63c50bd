using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Times each scene transition and sends it, when completed, as a "performance" event with the
/// game's common parameters and the frame rate of the scene that was left.
/// </summary>
public abstract class PerformanceAnalytics
{
	private const string Transition = "attributes:scene_transition";
	private const string TransitionTime = "attributes:scene_transition_time";
	private const string AverageFps = "attributes:average_fps";

	/// <summary>
	/// The attribute keys of the "performance" event.
	/// </summary>
	public static readonly string[] Fields = new string[] { Transition, TransitionTime, AverageFps };

	private readonly Dictionary<string, float> transitionStarts = new Dictionary<string, float>();
	private int sceneStartFrame;
	private float sceneStartTime;

	public virtual void AddCommonParameters(Dictionary<string, object> parameters)
	{
	}

	/// <summary>
	/// Frames a second since the last completed transition, or since start-up.
	/// </summary>
	public float GetCurrentAvgFps()
	{
		float seconds = Time.realtimeSinceStartup - sceneStartTime;
		return seconds > 0f ? (Time.frameCount - sceneStartFrame) / seconds : 0f;
	}

	public void StartSceneTransition(string transition)
	{
		transitionStarts[transition] = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// A transition that was not started is ignored.
	/// </summary>
	public void CompleteSceneTransition(string transition)
	{
		float started;
		if (!transitionStarts.TryGetValue(transition, out started))
		{
			return;
		}
		transitionStarts.Remove(transition);

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		AddCommonParameters(parameters);
		parameters[Transition] = transition;
		parameters[TransitionTime] = Time.realtimeSinceStartup - started;
		parameters[AverageFps] = GetCurrentAvgFps();
		Analytics.TrackEvent("performance", parameters);

		sceneStartFrame = Time.frameCount;
		sceneStartTime = Time.realtimeSinceStartup;
	}
}
