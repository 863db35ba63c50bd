/*
 * Runs one login round trip. Each token provider loads its stored values and writes them into an
 * all-in-one login command, UserService executes that command, and the reply becomes an AuthResult
 * passed to the caller's callback. Along the way it may persist a new cinta, and it raises the
 * new-setup, authenticated or failure event. Login is a coroutine, so the caller must drive it.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.rpc.userservice;

public class Authenticator
{
	public delegate void OnNewDeviceHandler();

	public const string LOG_CH = "auth";

	private OnNewDeviceHandler onNewSetup;
	private Action<string> onAuthenticated;
	private Action onAuthFailure;

	public event OnNewDeviceHandler OnNewSetup
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			onNewSetup += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			onNewSetup -= value;
		}
	}

	public event Action<string> OnAuthenticated
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			onAuthenticated += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			onAuthenticated -= value;
		}
	}

	public event Action OnAuthFailure
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			onAuthFailure += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			onAuthFailure -= value;
		}
	}

	private UserService UserService;

	public CintaProvider CintaProvider;
	public UsernameProvider UsernameProvider;

	private readonly AuthTokenProvider[] providers;

	public Authenticator(UserService userService)
	{
		UserService = userService;
		CintaProvider = new CintaProvider();
		UsernameProvider = new UsernameProvider();
		// Array order fixes the order in which providers populate the command: cinta first, then
		// username.
		providers = new AuthTokenProvider[] {CintaProvider, UsernameProvider};
	}

	public IEnumerator Login(LoginBy loginBy, Action<AuthResult> authCallback)
	{
		AllInOneLoginCommand loginCommand = new AllInOneLoginCommand();
		loginCommand.LoginBy = loginBy;

		yield return PopulateProviderTokens(loginCommand);  // This looks up values in environment prefs

		// Attempt to login
		yield return UserService.ExecuteCoroutine(loginCommand);

		// Maintenance is checked before force upgrade, so a reply flagging both reports
		// InMaintenance; neither of these paths raises any event.
		if (loginCommand.InMaintenance)
		{
			authCallback(new AuthResult(AuthResult.Code.InMaintenance));
			yield break;
		}

		if (loginCommand.ForceUpgrade)
		{
			authCallback(new AuthResult(AuthResult.Code.ForceUpgrade, versionInfo: loginCommand.NewVersionInfo));
			yield break;
		}

		Logger.InfoCh(LOG_CH, "login complete");

		// A non-empty cinta that differs from the stored one is saved and treated as a new device
		// setup; the store write only happens while CintaProvider is enabled, but the event is
		// raised either way.
		if (loginCommand.AuthTicket != null && !String.IsNullOrEmpty(loginCommand.AuthTicket.Cinta) &&
			loginCommand.AuthTicket.Cinta != CintaProvider.Cinta)  // We need to save off the cinta!
		{
			Logger.InfoCh(LOG_CH, "new cinta", loginCommand.AuthTicket);
			CintaProvider.Cinta = loginCommand.AuthTicket.Cinta;

			// Are we a new device? If so, trigger device login signup event
			if (onNewSetup != null)
			{
				onNewSetup();
			}
		}

		// Success depends only on a non-empty clide; OnAuthenticated fires before the callback,
		// which gets both ticket values.
		if (loginCommand.AuthTicket != null && !String.IsNullOrEmpty(loginCommand.AuthTicket.Clide))
		{
			// Yay! Success
			
			if (onAuthenticated != null)
			{
				onAuthenticated(loginCommand.AuthTicket.Clide);
			}

			authCallback(new AuthResult(AuthResult.Code.Ok, loginCommand.AuthTicket.Cinta, loginCommand.AuthTicket.Clide));
		}
		else
		{
			if (onAuthFailure != null)
			{
				onAuthFailure();
			}
			authCallback(new AuthResult(AuthResult.Code.Failed));
		}
	}

	private IEnumerator PopulateProviderTokens(AllInOneLoginCommand loginCommand)
	{
		foreach (var provider in providers)
		{
            UserService.Parent.StartCoroutine(provider.LoadCredentials());
		}

		// Do we need to wait for a response? Let's find out
		bool tokensReady = false;

		while (tokensReady == false)
		{
			// Polled once per frame until no provider reports LoadingCredentials; Populate is held
			// back until then so every provider has finished loading.
			AuthTokenProvider[] loading = ArrayUtils.FindAll(providers, (provider) => { return provider.LoadingCredentials; });

			if (loading.Length == 0)
			{
				tokensReady = true;
			}
			else
			{
				yield return null;
			}
		}

		foreach (var provider in providers)
		{
			provider.Populate(loginCommand);
		}
	}
}
