/*
 * Reports how a login start ended, as a code plus the clide and cinta for Online or the version
 * info for ForceUpgrade.
 */
using com.torvinex.network;
using com.torvinex.network.proto;

public class LoginResult
{
	public enum Code
	{
		Unknown,
		Online,
		ShowDevLogin,
		NoConnection,
		OfflineMode,
		Mock,
		InMaintenenace,
		ForceUpgrade
	}

	public LoginResult.Code code;
	public string clide;
	public string cinta;
	public VersionInfoTO versionInfo;

	/// <summary>
	/// Takes clide before cinta, the reverse of the AuthResult constructor's order.
	/// </summary>
	public LoginResult(LoginResult.Code code, string clide = null, string cinta = null)
	{
		this.code = code;
		this.clide = clide;
		this.cinta = cinta;
	}

	/// <summary>
	/// utilized for showing maintenance user after they log in via quick login button.
	/// </summary>
	public static LoginResult InMaintenance = new LoginResult(Code.InMaintenenace);
	/// <summary>
	/// Each static field is one shared instance, so every caller gets the same object, and a change
	/// to its public fields is seen by all of them.
	/// </summary>
	public static LoginResult NoConnection = new LoginResult(Code.NoConnection);
	public static LoginResult Mock = new LoginResult(Code.Mock);
	public static LoginResult OfflineMode = new LoginResult(Code.OfflineMode);
	public static LoginResult ShowDevLogin = new LoginResult(Code.ShowDevLogin);

	public static LoginResult ForceUpgrade(VersionInfoTO versionInfo)
	{
		return new LoginResult(Code.ForceUpgrade) {versionInfo = versionInfo};
	}

	public static LoginResult Online(string clide, string cinta)
	{
		return new LoginResult(Code.Online, clide, cinta);
	}
}
