/*
 * Carries the outcome of one login attempt: a status code, plus the cinta and clide for Ok or the
 * version info for ForceUpgrade.
 */
using com.torvinex.network.proto;

public class AuthResult
{
	public enum Code
	{
		Ok,
		Failed,
		InMaintenance,
		ForceUpgrade
	}

	public AuthResult.Code code;
	public string cinta;
	public string clide;
	public VersionInfoTO versionInfo;

	public AuthResult(AuthResult.Code code, string cinta = null, string clide = null, VersionInfoTO versionInfo = null)
	{
		this.code = code;
		this.cinta = cinta;
		this.clide = clide;
		this.versionInfo = versionInfo;
	}
}
