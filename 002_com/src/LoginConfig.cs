/*
 * Describes where and how to log in: login method, environment, host, port and SSL flag, with
 * defaults of port 443 and SSL on.
 */
using System;
using com.torvinex.rpc.userservice;
using JsonFx.Json;

public class LoginConfig
{
	public LoginBy loginBy = LoginBy.UNKNOWN;

	public string environment;

	public string host;

	public int port = 443;

	public bool useSsl = true;

	public LoginConfig Copy()
	{
		return (LoginConfig) MemberwiseClone();
	}

	protected bool Equals(LoginConfig other)
	{
		// Environment is left out of equality, so two configs that differ only in environment
		// compare equal.
		return loginBy == other.loginBy && string.Equals(host, other.host) && port == other.port && useSsl == other.useSsl;
	}

	public override bool Equals(object obj)
	{
		if (ReferenceEquals(null, obj)) return false;
		if (ReferenceEquals(this, obj)) return true;
		if (obj.GetType() != GetType()) return false;
		return Equals((LoginConfig) obj);
	}

	public override int GetHashCode()
	{
		// Hashes the same four fields that Equals compares, so equal configs always get equal
		// hashes.
		var hashCode = (int) loginBy;
		hashCode = (hashCode * 397) ^ (host != null ? host.GetHashCode() : 0);
		hashCode = (hashCode * 397) ^ port;
		hashCode = (hashCode * 397) ^ useSsl.GetHashCode();
		return hashCode;
	}
}
