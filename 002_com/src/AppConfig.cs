using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Build settings: the server environments the client can log in to, read from
/// Resources/config/Environments.json.
/// </summary>
public static class AppConfig
{
	private static EnvironmentSettings envLogins;

	public static IEnvLogins EnvLogins
	{
		get
		{
			if (envLogins == null)
			{
				var asset = (TextAsset)Resources.Load("config/Environments");
				envLogins = JsonReader.Deserialize<EnvironmentSettings>(asset.text);
				foreach (var login in envLogins.environments)
				{
					login.Value.environment = login.Key;
				}
			}
			return envLogins;
		}
	}

	/// <summary>
	/// The app settings of the environment this device logs in to.
	/// </summary>
	public static EnvConfig Selected()
	{
		var settings = (EnvironmentSettings)EnvLogins;
		EnvConfig config;
		return settings.apps.TryGetValue(EnvironmentPrefs.environment, out config) ? config : settings.apps[settings.defaultEnvironment];
	}

	/// <summary>
	/// Where the client sends its error log.
	/// </summary>
	public static LogstashConfig Logstash
	{
		get { return ((EnvironmentSettings)EnvLogins).logstash; }
	}

	private class EnvironmentSettings : IEnvLogins
	{
		public Dictionary<string, EnvConfig> apps = new Dictionary<string, EnvConfig>();
		public LogstashConfig logstash = new LogstashConfig();
		public LoginStartMode startMode;
		public string defaultEnvironment;
		public Dictionary<string, LoginConfig> environments = new Dictionary<string, LoginConfig>();

		public LoginStartMode StartMode
		{
			get { return startMode; }
			set { startMode = value; }
		}

		public LoginConfig DefaultLogin
		{
			get { return environments[defaultEnvironment]; }
		}

		public Dictionary<string, LoginConfig> EnvironmentLogins
		{
			get { return environments; }
		}
	}
}

/// <summary>
/// What an environment's build reports of itself.
/// </summary>
public class EnvConfig
{
	public string AppID;
}

/// <summary>
/// The host and port of the log server.
/// </summary>
public class LogstashConfig
{
	public string host;
	public int port;
}
