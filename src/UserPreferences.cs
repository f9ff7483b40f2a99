/*
 * Reads and writes the game's settings and players in Unity's PlayerPrefs, each under a fixed key,
 * returning a default whenever the key is absent. Player definitions sit under a prefix joined
 * with the player identifier, and lighting under a prefix joined with the theme name. The setters
 * for the version, the identifier, player definitions and registration call PlayerPrefs.Save at
 * once; the other setters leave the change to reach disk with the next Save. The first-launch flag
 * is the one setting kept only in a static field, so it lasts just for the running process.
 */
using UnityEngine;
using System;

/// <summary>
/// The user's settings and the players, kept in player prefs.
/// </summary>
public static class UserPreferences
{
    /// <summary>
    /// SetVersionIntoRegistry writes this value, so comparing it with GetVersion shows whether the
    /// stored version differs from the running one.
    /// </summary>
    public static readonly string VERSION = "5.04";

    /// <summary>
    /// These are the four players CreateAllPlayers makes definitions for; the first is also the
    /// current player when none is stored.
    /// </summary>
    public static readonly string IDENTIFIER_PLAYER_0 = "Player_1";
    public static readonly string IDENTIFIER_PLAYER_1 = "Player_2";
    public static readonly string IDENTIFIER_PLAYER_2 = "Player_3";
    public static readonly string IDENTIFIER_PLAYER_3 = "Player_4";

    /// <summary>
    /// The first theme ThemeManager lists.
    /// </summary>
    public static readonly string THEME_DEFAULT = "asian";

    /// <summary>
    /// These are the PlayerPrefs key names; renaming one leaves any value stored under the old name
    /// unread, and the getter then returns its default.
    /// </summary>
    private static readonly string KEY_VERSION = "version";
    private static readonly string KEY_UNITY_VERSION = "unityVersion";
    private static readonly string KEY_UNIQUE_IDENTIFIER = "uniqueIdentifier";
    private static readonly string KEY_CURRENT_PLAYER = "currentPlayer";
    /// <summary>
    /// This prefix is joined with a player identifier, e.g. "player_" + "Player_1" gives the key
    /// "player_Player_1".
    /// </summary>
    private static readonly string KEY_PLAYER_DEFINITION_PREFIX = "player_";
    private static readonly string KEY_CURRENT_THEME = "currentTheme";
    private static readonly string KEY_CURRENT_LANGUAGE = "currentLanguage";
    private static readonly string KEY_CURRENT_DIFFICULTY = "currentDifficulty";
    private static readonly string KEY_LAST_LAYOUT_INDEX = "lastLayoutPlayedIndex";
    private static readonly string KEY_LAST_LAYOUT_NAME = "lastLayoutPlayedName";
    private static readonly string KEY_LAST_LAYOUT_CRC = "lastLayoutPlayedCRC";
    private static readonly string KEY_FX_VOLUME = "fxVolume";
    private static readonly string KEY_MUSIC_VOLUME = "musicVolume";
    /// <summary>
    /// This prefix is joined with the theme name, e.g. "lighting_" + "asian", so each theme keeps
    /// its own lighting.
    /// </summary>
    private static readonly string KEY_LIGHTING_PREFIX = "lighting_";
    private static readonly string KEY_HACK_MODE = "hackMode";
    private static readonly string KEY_HAS_RATE_GAME = "hasRateGame";
    private static readonly string KEY_REGISTERED = "registered";
    private static readonly string KEY_NEED_TO_SEND_REGISTRATION = "needToSendRegistration";

    /// <summary>
    /// Set at each start; not stored.
    /// </summary>
    private static bool _isFirstTimeGameLaunched = false;

    #region VERSION

    /// <summary>
    /// The version stored by the last start that ran another version, empty before any.
    /// </summary>
    public static string GetVersion()
    {
        return PlayerPrefs.GetString(KEY_VERSION, string.Empty);
    }

    public static void SetVersionIntoRegistry()
    {
        // The version is saved at once rather than with a later Save.
        PlayerPrefs.SetString(KEY_VERSION, VERSION);
        PlayerPrefs.Save();
    }

    public static void SetUnityVersionIntoRegistry()
    {
        PlayerPrefs.SetString(KEY_UNITY_VERSION, Application.unityVersion);
        PlayerPrefs.Save();
    }

    #endregion

    #region LAUNCH AND IDENTIFIER

    public static bool IsFirstTimeGameLaunched()
    {
        return _isFirstTimeGameLaunched;
    }

    public static void SetIsFirstTimeGameLaunched(bool p_isFirstTime)
    {
        _isFirstTimeGameLaunched = p_isFirstTime;
    }

    public static bool IsUniqueIdentifierSet()
    {
        return PlayerPrefs.HasKey(KEY_UNIQUE_IDENTIFIER);
    }

    /// <summary>
    /// This installation's identifier, made and stored the first time it is read.
    /// </summary>
    public static string GetUniqueIdentifier()
    {
        // HasKey, not the stored value, decides, so once an identifier is stored it is returned
        // unchanged on every later read.
        if (!IsUniqueIdentifierSet())
        {
            // The "N" format gives the GUID as 32 hex digits with no hyphens; saving at once keeps
            // the same identifier on the next start.
            PlayerPrefs.SetString(KEY_UNIQUE_IDENTIFIER, Guid.NewGuid().ToString("N"));
            PlayerPrefs.Save();
        }
        return PlayerPrefs.GetString(KEY_UNIQUE_IDENTIFIER);
    }

    #endregion

    #region PLAYERS

    public static string GetCurrentPlayerID()
    {
        // A fresh install reads the first player here.
        return PlayerPrefs.GetString(KEY_CURRENT_PLAYER, IDENTIFIER_PLAYER_0);
    }

    public static void SetCurrentPlayerID(string p_playerID)
    {
        // There is no Save here; the choice reaches disk with the next PlayerPrefs.Save.
        PlayerPrefs.SetString(KEY_CURRENT_PLAYER, p_playerID);
    }

    /// <summary>
    /// Stores a definition, named after its identifier, for each of the four players that has none.
    /// </summary>
    public static void CreateAllPlayers()
    {
        foreach (string playerID in new string[] { IDENTIFIER_PLAYER_0, IDENTIFIER_PLAYER_1, IDENTIFIER_PLAYER_2, IDENTIFIER_PLAYER_3 })
        {
            // Stored definitions are left as they are, so calling this again does not reset a
            // player that already has one.
            if (!PlayerPrefs.HasKey(KEY_PLAYER_DEFINITION_PREFIX + playerID))
                PlayerPrefs.SetString(KEY_PLAYER_DEFINITION_PREFIX + playerID, new PlayerDefinition(playerID).ToString());
        }
        // One Save after the loop writes all new definitions together.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The stored definition of the player, null when none is stored.
    /// </summary>
    public static PlayerDefinition GetPlayerDefinition(string p_playerID)
    {
        // A missing key returns null without calling PlayerDefinition.FromString.
        if (!PlayerPrefs.HasKey(KEY_PLAYER_DEFINITION_PREFIX + p_playerID))
            return null;
        return PlayerDefinition.FromString(PlayerPrefs.GetString(KEY_PLAYER_DEFINITION_PREFIX + p_playerID));
    }

    public static void UpdatePlayerDefinition(string p_playerID, PlayerDefinition p_playerDefinition)
    {
        // The whole definition text is overwritten and saved at once.
        PlayerPrefs.SetString(KEY_PLAYER_DEFINITION_PREFIX + p_playerID, p_playerDefinition.ToString());
        PlayerPrefs.Save();
    }

    #endregion

    #region THEME, LANGUAGE, LAYOUT, DIFFICULTY

    public static string GetCurrentTheme()
    {
        // THEME_DEFAULT is returned until a theme has been set.
        return PlayerPrefs.GetString(KEY_CURRENT_THEME, THEME_DEFAULT);
    }

    public static void SetCurrentTheme(string p_theme)
    {
        PlayerPrefs.SetString(KEY_CURRENT_THEME, p_theme);
    }

    public static void SetCurrentLanguage(string p_language)
    {
        PlayerPrefs.SetString(KEY_CURRENT_LANGUAGE, p_language);
    }

    public static int GetLastLayoutPlayedIndex()
    {
        return PlayerPrefs.GetInt(KEY_LAST_LAYOUT_INDEX, 0);
    }

    public static void SetLastLayoutPlayedIndex(int p_index)
    {
        PlayerPrefs.SetInt(KEY_LAST_LAYOUT_INDEX, p_index);
    }

    public static string GetLastLayoutPlayedName()
    {
        return PlayerPrefs.GetString(KEY_LAST_LAYOUT_NAME, string.Empty);
    }

    public static void SetLastLayoutPlayedName(string p_name)
    {
        PlayerPrefs.SetString(KEY_LAST_LAYOUT_NAME, p_name);
    }

    /// <summary>
    /// CRC of the last layout's description (kept as text: player prefs have no long).
    /// </summary>
    public static long GetLastLayoutPlayedCRC()
    {
        long crc;
        // long.TryParse sets crc to 0 when the stored text does not parse, so a bad value reads
        // the same as no value.
        long.TryParse(PlayerPrefs.GetString(KEY_LAST_LAYOUT_CRC, "0"), out crc);
        return crc;
    }

    public static void SetLastLayoutPlayedCRC(long p_crc)
    {
        // The CRC is stored as decimal text, which GetLastLayoutPlayedCRC reads back with
        // long.TryParse.
        PlayerPrefs.SetString(KEY_LAST_LAYOUT_CRC, p_crc.ToString());
    }

    /// <summary>
    /// Normal unless a difficulty is stored.
    /// </summary>
    public static StatisticEntry.Difficulty GetCurrentDifficulty()
    {
        // The difficulty is stored as its enum int (Novice 0, Normal 1, Expert 2), so reordering
        // the enum would make stored choices read back as another difficulty.
        return (StatisticEntry.Difficulty)PlayerPrefs.GetInt(KEY_CURRENT_DIFFICULTY, (int)StatisticEntry.Difficulty.DIFFICULTY_NORMAL);
    }

    #endregion

    #region SOUND AND VIEW

    /// <summary>
    /// Fx volume in percent, 100 by default.
    /// </summary>
    public static int GetLastFxVolume()
    {
        return PlayerPrefs.GetInt(KEY_FX_VOLUME, 100);
    }

    public static void SetLastFxVolume(int p_percent)
    {
        PlayerPrefs.SetInt(KEY_FX_VOLUME, p_percent);
    }

    /// <summary>
    /// Music volume in percent, 100 by default.
    /// </summary>
    public static int GetLastMusicVolume()
    {
        return PlayerPrefs.GetInt(KEY_MUSIC_VOLUME, 100);
    }

    public static void SetLastMusicVolume(int p_percent)
    {
        PlayerPrefs.SetInt(KEY_MUSIC_VOLUME, p_percent);
    }

    /// <summary>
    /// Lighting offset of the theme, -0.5 to 0.5, 0 by default.
    /// </summary>
    public static float GetLightingForTheme(string p_theme)
    {
        return PlayerPrefs.GetFloat(KEY_LIGHTING_PREFIX + p_theme, 0.0f);
    }

    public static void SetLightingForTheme(float p_lighting, string p_theme)
    {
        // The argument order is lighting first, then theme, the reverse of how the key is built
        // from them.
        PlayerPrefs.SetFloat(KEY_LIGHTING_PREFIX + p_theme, p_lighting);
    }

    #endregion

    #region FLAGS

    public static bool IsHackMode()
    {
        // Flags are stored as ints 1 or 0; only exactly 1 reads as true, and any other stored int
        // reads as false.
        return PlayerPrefs.GetInt(KEY_HACK_MODE, 0) == 1;
    }

    public static void SetHackMode(bool p_isHackMode)
    {
        PlayerPrefs.SetInt(KEY_HACK_MODE, p_isHackMode ? 1 : 0);
    }

    public static void SetHasRateGame(bool p_hasRateGame)
    {
        PlayerPrefs.SetInt(KEY_HAS_RATE_GAME, p_hasRateGame ? 1 : 0);
    }

    public static bool IsRegistered()
    {
        // This uses the same 1 or 0 encoding as the other flags, false while nothing is stored.
        return PlayerPrefs.GetInt(KEY_REGISTERED, 0) == 1;
    }

    /// <summary>
    /// Stores that the game is registered; only DialogInformations' code check calls it.
    /// </summary>
    public static void SetIsRegistered()
    {
        // Unlike the other flags, registration is saved at once rather than waiting for the next
        // Save.
        PlayerPrefs.SetInt(KEY_REGISTERED, 1);
        PlayerPrefs.Save();
    }

    public static void SetNeedToSendRegistration(bool p_isNeeded)
    {
        PlayerPrefs.SetInt(KEY_NEED_TO_SEND_REGISTRATION, p_isNeeded ? 1 : 0);
    }

    #endregion
}
