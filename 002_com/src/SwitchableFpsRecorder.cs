using System;

/// <summary>
/// An FpsRecorder whose readings can be listened to: each reading goes to OnFpsUpdated.
/// </summary>
public class SwitchableFpsRecorder : FpsRecorder
{
	public event Action<float> OnFpsUpdated;

	public float Fps
	{
		get { return fps; }
	}

	protected override void ReportFps()
	{
		if (OnFpsUpdated != null)
		{
			OnFpsUpdated(fps);
		}
	}
}
