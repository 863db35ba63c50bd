/*
 * Keeps the cinta in environment prefs and copies it into login commands; writes are ignored while
 * the provider is disabled, but reads are not.
 */
using com.torvinex.network.proto;
public class CintaProvider : AuthTokenProvider
{
	private const string CINTA_KEY = "CINTA";

	public string Cinta
	{
		get { return EnvironmentPrefs.GetString(CINTA_KEY, string.Empty); }
		set
		{
			if (Enabled)
			{
				EnvironmentPrefs.SetString(CINTA_KEY, value);
			}
		}
	}

	public override void Populate(AllInOneLoginCommand command)
	{
        command.Cinta = Cinta;
	}
}
