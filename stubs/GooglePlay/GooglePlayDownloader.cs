// Stand-in for GooglePlayDownloader (Google Play OBB downloader plug-in): expansion files are looked for under persistentDataPath/obb; no store to fetch from.
using System.IO;
using UnityEngine;

/// <summary>Finds the Android expansion (OBB) file.</summary>
public static class GooglePlayDownloader
{
    public static bool RunningOnAndroid() => Application.platform == RuntimePlatform.Android;

    /// <summary>Folder of the expansion files; null when not on Android.</summary>
    public static string GetExpansionFilePath() => RunningOnAndroid() ? Path.Combine(Application.persistentDataPath, "obb") : null;

    /// <summary>Where the main expansion file belongs in that folder.</summary>
    public static string GetRealMainOBBPath(string expansionFilePath) => Path.Combine(expansionFilePath, "main.obb");

    /// <summary>The main expansion file if it is there, else null.</summary>
    public static string GetMainOBBPath(string expansionFilePath)
    {
        if (expansionFilePath == null)
        {
            return null;
        }
        string path = GetRealMainOBBPath(expansionFilePath);
        return File.Exists(path) ? path : null;
    }

    /// <summary>Would open the store's download screen; there is no store, so it only logs.</summary>
    public static void FetchOBB()
    {
        Debug.Log("GooglePlayDownloader: no store to fetch the expansion file from.");
    }
}
