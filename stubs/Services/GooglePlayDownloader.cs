// Stand-in for the Google Play OBB downloader plugin: the expansion folder is "obb" under
// Application.persistentDataPath, and the main expansion file is found there once it was saved.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
    public static string GetExpansionFilePath() { return Path.Combine(Application.persistentDataPath, "obb"); }

    /// <summary>The main expansion file in that folder, or null while there is none.</summary>
    public static string GetMainOBBPath(string expansionFilePath)
    {
        if (expansionFilePath == null) {
            return null;
        }
        var path = MainObb(expansionFilePath);
        return File.Exists(path) ? path : null;
    }

    public static string GetPathForSavingOBB() { return MainObb(GetExpansionFilePath()); }

    private static string MainObb(string folder) { return Path.Combine(folder, "main.1." + Application.identifier + ".obb"); }
}
