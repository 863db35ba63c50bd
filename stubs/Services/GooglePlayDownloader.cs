// Stand-in for the Google Play OBB downloader plugin. This install carries all its content, as if
// the store had delivered the main expansion file with the app, so that file is always found and
// nothing is downloaded. The expansion folder is "obb" under Application.persistentDataPath.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
    private static string MainObb { get { return "main.1." + Application.identifier + ".obb"; } }

    public static string GetExpansionFilePath() { return Path.Combine(Application.persistentDataPath, "obb"); }

    public static string GetMainOBBPath(string expansionFilePath) { return expansionFilePath == null ? null : Path.Combine(expansionFilePath, MainObb); }

    public static string GetPathForSavingOBB() { return Path.Combine(GetExpansionFilePath(), MainObb); }
}
