/*
 * Draws a debug IMGUI panel that drives ScreenRecording. It checks availability, toggles
 * recording, offers stop-and-preview, and shows preview and discard buttons once a recording
 * exists.
 */
using System;
using SolraRo;
using UnityEngine;

public class RecordingExample_GUI : MonoBehaviour
{
	private string lastMessage = string.Empty;

	private void OnGUI()
	{
		// This is read once per OnGUI pass into a local. The toggle below flips the local, so the
		// Stop And Preview button appears in the same pass.
		bool isRecording = ScreenRecording.IsRecording;
		string recordButtonText = !isRecording ? "Start Recording" : "Stop Recording";

		if (GUI.Button(new Rect(10f, 10f, 500f, 80f), "Is Enabled"))
		{
			lastMessage = "Can Record: " + ScreenRecording.CanRecordScreen.ToString();
		}

		if (GUI.Button(new Rect(10f, 100f, 250f, 100f), recordButtonText))
		{
			// Only start and stop are wrapped. An exception is shown through lastMessage in the
			// label below, and the bool returned by StartScreenRecording is ignored.
			try
			{
				isRecording = !isRecording;
				if (isRecording)
				{
					ScreenRecording.StartScreenRecording(true);
				}
				else
				{
					ScreenRecording.StopScreenRecording();
				}
			}
			catch (Exception ex)
			{
				lastMessage = "Exception: " + ex.ToString();
			}
		}

		if (isRecording && GUI.Button(new Rect(260f, 100f, 250f, 100f), "Stop And Preview"))
		{
			ScreenRecording.StopScreenRecordingAndPreview();
		}

		if (!string.IsNullOrEmpty(lastMessage))
		{
			GUI.Label(new Rect(10f, 280f, 500f, 50f), lastMessage);
		}

		if (ScreenRecording.HasScreenRecordingToShow)
		{
			if (GUI.Button(new Rect(10f, 350f, 500f, 200f), "Preview"))
			{
				ScreenRecording.ShowScreenRecordingPreview();
			}
			if (GUI.Button(new Rect(10f, 560f, 500f, 200f), "Discard"))
			{
				ScreenRecording.DiscardScreenRecording();
			}
		}
	}
}
