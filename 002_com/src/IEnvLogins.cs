/*
 * Exposes the login start mode, a default login and named per-environment login configs.
 */
using System.Collections.Generic;

public interface IEnvLogins
{
    LoginStartMode StartMode{ get; set; }
    LoginConfig DefaultLogin { get; }
    Dictionary<string, LoginConfig> EnvironmentLogins { get; }
}
