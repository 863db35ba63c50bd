using UnityEngine.UI;

/// <summary>
/// The settings screen: music and sound effects on or off, kept on the device.
/// </summary>
public class SettingsDialog : OrcaDialog
{
	public Toggle MusicToggle;
	public Toggle SfxToggle;

	public static SettingsDialog Show()
	{
		SettingsDialog dialog = RootUI.Instance.AddDialogAsset<SettingsDialog>(Config.Shared.Settings.UI.settingsDialog);
		if (dialog != null)
		{
			dialog.Init();
		}
		return dialog;
	}

	private void Init()
	{
		// The toggles are set before they are listened to, so showing the dialog changes nothing.
		if (MusicToggle != null)
		{
			MusicToggle.isOn = Sound.MusicEnabled;
			MusicToggle.onValueChanged.AddListener(on => Sound.MusicEnabled = on);
		}
		if (SfxToggle != null)
		{
			SfxToggle.isOn = Sound.SfxEnabled;
			SfxToggle.onValueChanged.AddListener(on => Sound.SfxEnabled = on);
		}
	}
}
