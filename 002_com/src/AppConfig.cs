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

	private class EnvironmentSettings : IEnvLogins
	{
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
