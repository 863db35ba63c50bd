using UnityEngine;

namespace com.torvinex.metahost
{
	/// <summary>
	/// Crash breadcrumbs: the screen the app goes to is saved at once in PlayerPrefs, so the last
	/// one is still there after a crash.
	/// </summary>
	public static class AppCrashDetection
	{
		private const string ScreenKey = "AppCrashDetection.Screen";

		public static void MarkAppScreen(string screen)
		{
			PlayerPrefs.SetString(ScreenKey, screen);
			PlayerPrefs.Save();
		}
	}
}
