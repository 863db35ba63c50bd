/*
 * Keeps the username in environment prefs; unlike the cinta, writes always happen, but the value
 * only reaches login commands while the provider is enabled.
 */
using com.torvinex.network.proto;
public class UsernameProvider : AuthTokenProvider
{
	private const string USERNAME_KEY = "USERNAME";

	public string Username
	{
		get { return EnvironmentPrefs.GetString(USERNAME_KEY, string.Empty); }
		set { EnvironmentPrefs.SetString(USERNAME_KEY, value); }
	}

	public override void Populate(AllInOneLoginCommand command)
	{
		if (Enabled)
		{
			command.Username = Username;
		}
	}
}
