/*
 * Keeps a list of saved quick logins in a JSON file under the persistent data path, sorted
 * newest-used first and capped at 100, and starts logins in one of several modes. Environment
 * settings and the start mode come from the IEnvLogins delegate, and connecting goes through
 * IConnectionProvider. Token-based authentication is handed to an Authenticator whose cinta
 * provider is on and whose username provider is off by default.
 */
using System;
using System.Collections;
using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.rpc.userservice;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Relies on Quicklogin to authenticate against the users server.
/// </summary>
public class LoginManager : IEnvLogins
{
	public QuickLogin[] QuickLogins = new QuickLogin[0];

	private const int MAX_LOGINS = 100;
	private string QuickLoginInfos = Application.persistentDataPath + "/l.info";

	private IConnectionProvider ConnectionProvider;
	private IEnvLogins EnvLoginDelegate;
	private Authenticator _authenticator;

	public LoginManager(IConnectionProvider connectionProvider, IEnvLogins envLogins, UserService userService)
	{
		ConnectionProvider = connectionProvider;
		EnvLoginDelegate = envLogins;
		_authenticator = new Authenticator(userService);
		_authenticator.CintaProvider.Enabled = true;
		_authenticator.UsernameProvider.Enabled = false;

		// Without the file, QuickLogins stays the empty array from its initializer.
		if (System.IO.File.Exists(QuickLoginInfos))
		{
			QuickLogins = JsonReader.Deserialize<QuickLogin[]>(System.IO.File.ReadAllText(QuickLoginInfos));
			SortByLastUsed();
		}
	}

	public void Save()
	{
		// Drops trailing entries until at most MAX_LOGINS remain; for example, 103 entries lose
		// indices 102, 101 and 100. After SortByLastUsed, these are the least recently used
		// logins.
		for (int i = QuickLogins.Length-1; i >= MAX_LOGINS; i--)
		{
			if (QuickLogins.Length > MAX_LOGINS)
			{
				ArrayUtils.RemoveIndexFromArray(ref QuickLogins, i);
			}
		}

		System.IO.File.WriteAllText(QuickLoginInfos, JsonWriter.Serialize(QuickLogins));
	}

	private void SortByLastUsed()
	{
		Array.Sort(QuickLogins, delegate(QuickLogin login1, QuickLogin login2)
		{
			// The arguments are reversed to sort in descending order, newest lastUsed first.
			return login2.lastUsed.CompareTo(login1.lastUsed);
		});
	}

	public void AddLogin(QuickLogin login)
	{
		QuickLogin found = ArrayUtils.Find(QuickLogins, delegate(QuickLogin quickLogin)
		{
			return quickLogin.Equals(login);
		});

		// An equal login already in the list keeps its own instance; only its timestamp is
		// refreshed, and the passed object is not added.
		if (found == null)
		{
			found = login;
			ArrayUtils.AddToArray(ref QuickLogins, found);
		}

		found.lastUsed = DateTime.Now;
		SortByLastUsed();
		Save();
	}

	public void DeleteLogin(QuickLogin login)
	{
		ArrayUtils.RemoveFromArray(ref QuickLogins, login);
		Save();
	}

	public void DeleteAllLogins()
	{
		QuickLogins = new QuickLogin[0];
		Save();
	}

	public void Login(Action<LoginResult> loginCallBack)
	{
		// Online and any other mode not listed fall through to AutoLogin.
		switch (StartMode)
		{
			case LoginStartMode.DevLogin:
				loginCallBack(LoginResult.ShowDevLogin);
				break;
			case LoginStartMode.Offline:
				OfflineMode(loginCallBack);
				break;
			case LoginStartMode.Mock:
				loginCallBack(LoginResult.Mock);
				break;
			default:
				AutoLogin(loginCallBack);
				break;
		}
	}

	public void OfflineMode(Action<LoginResult> loginCallBack)
	{
		loginCallBack(LoginResult.OfflineMode);
	}

	public void Mock(Action<LoginResult> loginCallBack)
	{
		loginCallBack(LoginResult.Mock);
	}

	/// <summary>
	/// Attempts to connect to the default login for this env.
	/// </summary>
	public void AutoLogin(Action<LoginResult> loginCallBack)
	{
		// Disabling the username provider keeps a username left over from UsernameLogin out of
		// later login commands.
		StartMode = LoginStartMode.Online;
		_authenticator.UsernameProvider.Enabled = false;
		ConnectionProvider.Connect(EnvLoginDelegate.DefaultLogin, loginCallBack);
	}

	/// <summary>
	/// Attempts to connect to default login for this env. Will not automatically login this user
	/// since the stored cinta and username will be cleared.
	/// </summary>
	public void NewInstall(Action<LoginResult> loginCallBack)
	{
		_authenticator.CintaProvider.Cinta = null;
		_authenticator.UsernameProvider.Username = null;
		AutoLogin(loginCallBack);
	}

	public void UsernameLogin(QuickLogin login, Action<LoginResult> loginCallBack)
	{
		// Sets the environment before writing the cinta and username, since both go through
		// EnvironmentPrefs.
		EnvironmentPrefs.environment = login.environment;
		_authenticator.CintaProvider.Cinta = login.cinta;
		_authenticator.UsernameProvider.Enabled = true;
		_authenticator.UsernameProvider.Username = login.username;
		login.lastUsed = DateTime.Now;
		Save();

		LoginConfig newConfig = new LoginConfig();
		newConfig.environment = login.environment;
		newConfig.loginBy = LoginBy.UNKNOWN;
		// The dictionary indexer throws if the login's environment has no entry; a custom login
		// then overrides host, port and SSL but keeps the environment.
		LoginConfig lc = EnvironmentLogins[login.environment];
		newConfig.host = lc.host;
		newConfig.port = lc.port;
		newConfig.useSsl = lc.useSsl;

		if (login.isCustom)
		{
			newConfig.host = login.customLogin.host;
			newConfig.port = login.customLogin.port;
			newConfig.useSsl = login.customLogin.useSsl;
		}

		ConnectionProvider.Connect(newConfig, (result) =>
		{
			// If the server returned a different cinta, the quick login is updated and saved
			// before the caller's callback runs.
			if (login.cinta != result.cinta)
			{
				login.cinta = result.cinta;
				Save();
			}

			loginCallBack(result);
		});
	}

	public IEnumerator Authenticate(LoginBy loginBy, Action<AuthResult> authResult)
	{
		return _authenticator.Login(loginBy, authResult);
	}
	
	public LoginStartMode StartMode
	{
		get { return EnvLoginDelegate.StartMode; }
		set { EnvLoginDelegate.StartMode = value; }
	}

	public LoginConfig DefaultLogin
	{
		get { return EnvLoginDelegate.DefaultLogin; }
	}

	public System.Collections.Generic.Dictionary<string, LoginConfig> EnvironmentLogins
	{
		get { return EnvLoginDelegate.EnvironmentLogins; }
	}

	public void ResetQuickLoginCintas()
	{
		foreach (var quickLogin in QuickLogins)
		{
			// Clears the cinta of every saved login and persists the change; a later UsernameLogin
			// then writes null to the cinta provider.
			quickLogin.cinta = null;
		}

		Save();
	}
}
