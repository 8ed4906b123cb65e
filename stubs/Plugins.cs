// Stand-ins for the native plug-ins: the expansion-file downloader, the low-latency sound player
// and the share sheet.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>Expansion files are kept in Application.persistentDataPath; the main one is "main.obb".</summary>
public static class GooglePlayDownloader
{
    public static bool RunningOnAndroid() { return Application.platform == RuntimePlatform.Android; }

    public static void FetchOBB() { Debug.Log("expansion file requested"); }

    public static string GetExpansionFilePath() { return Application.persistentDataPath; }

    public static string GetMainOBBPath(string expansionFilePath)
    {
        if (expansionFilePath == null)
            return null;
        string path = Path.Combine(expansionFilePath, "main.obb");
        return File.Exists(path) ? path : null;
    }
}

/// <summary>Gives each sound name an id and records each play.</summary>
public static class AudioCenter
{
    static readonly List<string> names = new List<string>();
    public static readonly List<string> played = new List<string>();

    public static int loadSound(string name)
    {
        if (!names.Contains(name))
            names.Add(name);
        return names.IndexOf(name);
    }

    public static void playSound(int soundId, float volume) { played.Add(names[soundId]); }
}

namespace SWorker
{
    /// <summary>Prints what would be shared.</summary>
    public static class SocialWorker
    {
        public static void CreateChooser(string message, string imagePath, System.Action<string> onResult)
        {
            Debug.Log("share: " + message + " [" + imagePath + "]");
        }
    }
}
