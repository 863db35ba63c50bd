using UnityEngine;
using System.Collections;

public class UserProfileAutoSave : MonoBehaviour
{
	public const float SECONDS_BEFORE_SAVE = 2.0f;

    private UserProfile Profile;

	private OrcaComms comms;

	private float saveCountDown = 0;

	// Common practice is to pause the autosave when a dialog awaiting a user's response is pending.
	public static bool AutosavePaused = false;

    public void Setup(UserProfile profile, OrcaComms comms = null)
    {
        this.Profile = profile;

		this.comms = comms;
    }

    void OnApplicationPause(bool paused)
    {
        if(paused)
        {
            SaveIfRequired();

			// Pausing flushes queued commands so a save made just now leaves before the app is
			// suspended.
			if (comms != null && comms.GameService != null)
			{
				comms.GameService.Flush();
			}
        }
    }

    void OnDestroy()
    {
        SaveIfRequired();

		if (comms != null && comms.Services)
		{
			comms.GameService.Flush();
		}
    }
	
	// Update is called once per frame
	private void Update () 
	{
		if (Profile != null && Profile.IsDirty)
		{
			// The countdown is armed only on the first dirty frame, so repeated changes within the
			// window do not push the save further back.
			if (saveCountDown <= 0)
				saveCountDown = SECONDS_BEFORE_SAVE;

			saveCountDown -= Time.deltaTime;

			if (saveCountDown <= 0)
				SaveIfRequired ();
		}
    }
	
	private void SaveIfRequired()
	{
		saveCountDown = 0;

		// Saving is skipped while a send is in flight or autosave is paused, and retried after
		// another full delay.
		if (Profile.IsDirty)
		{
			if ((comms == null || !comms.GameService.Parent.Sending) && !AutosavePaused)
			{
				Profile.Save();
			
				// The local save runs first, then the same profile is queued for the server.
				if (comms != null)
					comms.GameService.Queue(new SaveSettingsCommand(Profile));
			}
			else
			{
				// try again in a couple of seconds
				saveCountDown = SECONDS_BEFORE_SAVE;
			}
		}
	}
}
