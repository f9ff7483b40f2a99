using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Constants and small helpers shared by the scripts: paths, formatting, random values and
/// platform tests.
/// </summary>
public static class GlobalUtils
{
    /// <summary>
    /// Root address of the statistics web server, from the setting MAHJONG_STATS_URL.
    /// </summary>
    public static readonly string WEB_SERVER_STATS_URL = Environment.GetEnvironmentVariable("MAHJONG_STATS_URL") ?? "http://localhost:8642/";

    public static readonly string GOOGLE_PLAY_URL = "https://play.google.com/store/apps";
    public static readonly string MAC_APP_STORE_URL = "https://apps.apple.com/";
    public static readonly string WINDOWS_STORE_URL = "https://apps.microsoft.com/";
    public static readonly string WEBSITE_ADDRESS_FOR_INFORMATIONS = "https://www.example.com/";

    public static readonly string STRING_WAITING_FOR_DATA_AVAILABLE = "...";
    public static readonly string STRING_NO_DATA_AVAILABLE = "-";

    /// <summary>
    /// Separates the fields of a stored line (player definitions, statistic entries, statistics
    /// waiting to be sent).
    /// </summary>
    public const string INNER_STRING_SEPARATOR = "|";

    public const int LAYOUT_COUNT_PER_THEME = 3;

    /// <summary>
    /// The themes in the order ThemeManager.loadAvailableThemes lists them.
    /// </summary>
    private static readonly string[] THEMES = { "asian", "halloween", "easter", "future", "wonderland", "christmas" };

    private static readonly System.Random _random = new System.Random();

    public static string APPLICATION_PERSISTENT_DATA_PATH
    {
        get { return Application.persistentDataPath; }
    }

    /// <summary>
    /// Name of the player prefs entry holding the statistics of a player.
    /// </summary>
    public static string GetPlayerStatisticsRegistryEntry(string p_playerID)
    {
        return "statistics_" + p_playerID;
    }

    public static string GetPlayerPhotoPath(string p_playerID)
    {
        return APPLICATION_PERSISTENT_DATA_PATH + "/" + p_playerID + ".png";
    }

    /// <summary>
    /// File where the statistics the server did not receive wait, one "playerID|entry" line each.
    /// </summary>
    public static string GetStatisticsToSendLatterOnPath()
    {
        return APPLICATION_PERSISTENT_DATA_PATH + "/statistics_to_send.txt";
    }

    /// <summary>
    /// Score with thousands grouped, e.g. 12345 gives "12,345".
    /// </summary>
    public static string ConvertScore(int p_score)
    {
        return p_score.ToString("#,0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Whole minutes and the seconds left of a time in seconds (fractions dropped).
    /// </summary>
    public static void ConvertToMinutesSeconds(float p_timeInSeconds, out int p_minutes, out int p_seconds)
    {
        int totalSeconds = (int)p_timeInSeconds;
        p_minutes = totalSeconds / 60;
        p_seconds = totalSeconds % 60;
    }

    /// <summary>
    /// Time as minutes and seconds, two digits each, e.g. 125 gives "02:05". A null separator
    /// means ":".
    /// </summary>
    public static string ConvertToMinutesSeconds(float p_timeInSeconds, string p_separator = null)
    {
        int minutes, seconds;
        ConvertToMinutesSeconds(p_timeInSeconds, out minutes, out seconds);
        return minutes.ToString("00") + (p_separator ?? ":") + seconds.ToString("00");
    }

    public static string GetTodayAsYYYYMMDD()
    {
        return DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Random integer from p_min included to p_max excluded.
    /// </summary>
    public static int GetRandom(int p_min, int p_max)
    {
        return _random.Next(p_min, p_max);
    }

    /// <summary>
    /// One of the theme's numbered objects, p_prefix + 1 to count, where the count is the theme's
    /// int value p_countIdentifier; null when the theme has no such count.
    /// </summary>
    public static string GetRandomThemeObjectIdentifier(string p_prefix, string p_countIdentifier)
    {
        int count;
        if (ThemeManager.Instance.GetIntValue(p_countIdentifier, out count) && count > 0)
        {
            return p_prefix + (GetRandom(0, count) + 1);
        }
        return null;
    }

    /// <summary>
    /// Index of the theme in ThemeManager's list, -1 when not listed.
    /// </summary>
    public static int GetIndexOfTheme(string p_themeName)
    {
        return Array.IndexOf(THEMES, p_themeName);
    }

    /// <summary>
    /// Sprite name of a layout's picture in the UI atlas, from its 0-based index.
    /// </summary>
    public static string GetLayoutAtlasIdentifier(int p_layoutIndex)
    {
        return "layout_" + (p_layoutIndex + 1);
    }

    public static bool isAudioFile(string p_path)
    {
        string extension = System.IO.Path.GetExtension(p_path).ToLowerInvariant();
        return extension == ".wav" || extension == ".ogg" || extension == ".mp3";
    }

    /// <summary>
    /// WAV plays everywhere, MP3 only on mobile players, Ogg everywhere but iOS.
    /// </summary>
    public static bool isAudioFileCompatibleWithPlateform(string p_path)
    {
        string extension = System.IO.Path.GetExtension(p_path).ToLowerInvariant();
        bool isMobile = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
        if (extension == ".mp3")
            return isMobile;
        if (extension == ".ogg")
            return Application.platform != RuntimePlatform.IPhonePlayer;
        return extension == ".wav";
    }

    public static int floatToRawIntBits(float p_value)
    {
        return BitConverter.SingleToInt32Bits(p_value);
    }
}
