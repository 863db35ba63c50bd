/// <summary>
/// How login begins: online, a developer login, offline or mocked.
/// </summary>
public enum LoginStartMode
{
    Online,
    DevLogin,
    Offline,
    Mock,
}
