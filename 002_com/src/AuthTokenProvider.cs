/*
 * Base for sources that add stored credentials to a login command; LoadingCredentials is true only
 * while DoLoadCredentials runs, and Authenticator waits for it to clear.
 */
using System.Collections;
using com.torvinex.network.proto;
using com.torvinex.network;
public abstract class AuthTokenProvider
{
	public bool LoadingCredentials;

	public bool Enabled { get; set; }

	public abstract void Populate(AllInOneLoginCommand command);

	protected virtual void DoLoadCredentials()
	{
		
	}

	public IEnumerator LoadCredentials()
	{
		LoadingCredentials = true;
		DoLoadCredentials();
		LoadingCredentials = false;
		yield return null;
	}
}
