// Stand-in for the AppsFlyer attribution SDK: it is set up with no developer key, so the install
// has no AppsFlyer id.
public static class AppsFlyer
{
    public static string getAppsFlyerId() { return string.Empty; }
}
