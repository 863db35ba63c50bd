/*
 * Exposes a static screen-recording API whose members do nothing. Each query returns false and
 * each action is empty, so callers compile but never record.
 */
namespace SolraRo
{
	public class ScreenRecording
	{
		public static bool CanRecordScreen
		{
			get
			{
				// The trailing && false makes this false whatever the flag returns, though the
				// flag is still queried first.
				return !FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.ReplayKit) && false;
			}
		}

		public static bool StartScreenRecording(bool enableMicrophone = false)
		{
			return false;
		}

		public static void StopScreenRecording()
		{
		}

		public static void StopScreenRecordingAndPreview()
		{
		}

		public static bool IsRecording
		{
			get
			{
				return false;
			}
		}

		public static bool HasScreenRecordingToShow
		{
			get
			{
				return false;
			}
		}

		public static void ShowScreenRecordingPreview()
		{
		}

		public static void DiscardScreenRecording()
		{
		}
	}
}
