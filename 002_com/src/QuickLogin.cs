/*
 * Holds one saved quick login. Two logins count as equal when username and environment match and
 * both are non-custom or have equal custom configs. lastUsed and cinta are ignored. The hash mixes
 * the same three fields with the multiplier 397 inside unchecked, so overflow wraps.
 */
using System;

public class QuickLogin
{
    public string username;
    public DateTime lastUsed;
    public string environment;
    public string cinta;
    public LoginConfig customLogin;

    public bool isCustom
    {
        get { return customLogin != null; }
    }

    public string GetDescription()
    {
        return string.Format("{0} on {1}", username, environment);
    }

    public string GetSubDescription()
    {
        // Example: host h, port 443 and SSL give "h:443 SSL". A non-custom login gives an empty
        // string.
        if (customLogin != null)
        {
            return string.Format("{0}:{1} {2}", customLogin.host, customLogin.port,
                customLogin.useSsl ? "SSL" : "No SSL");
        }
        return string.Empty;
    }

    protected bool Equals(QuickLogin other)
    {
        return string.Equals(username, other.username) && string.Equals(environment, other.environment) &&
               (isCustom == other.isCustom && (!isCustom || customLogin.Equals(other.customLogin)));
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != GetType()) return false;
        return Equals((QuickLogin) obj);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            int hashCode = (username != null ? username.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (environment != null ? environment.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (customLogin != null ? customLogin.GetHashCode() : 0);
            return hashCode;
        }
    }
}
