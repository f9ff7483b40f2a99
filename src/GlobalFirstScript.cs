using UnityEngine;

/// <summary>
/// Startup step that carries 5.02 and 5.03 player statistics over into player prefs.
/// </summary>
public class GlobalFirstScript : MonoBehaviour
{
    // Make a copy of the stats file into a registry entry under the `playerID`
    private void MakeStatsCopyIntoRegistry(string p_persistentDataPath, string p_playerID)
    {

        // Each player's stats live in "<path>/<playerID>.statistics". A file that is missing or
        // empty is skipped.
        string statsFileName = p_persistentDataPath + "/" + p_playerID + ".statistics";
        string[] statsFile = FilesUtils.ReadFileAsStringArray(statsFileName);
        if (statsFile != null && statsFile.Length > 0)
        {
            string registryEntry = GlobalUtils.GetPlayerStatisticsRegistryEntry(p_playerID);
            // Lines are joined back with "\n" into a single string value.
            PlayerPrefs.SetString(registryEntry, string.Join("\n", statsFile));
            PlayerPrefs.Save();
        }
    }

    // Awake is called when the script instance is being loaded.
    // Awake is used to initialize any variables or game state before the game starts
    // Awake is always called before any Start functions.
    // There is no guarantee that all objects are initialized when Awake is called.
    // Use Awake to set up references between scripts, and use Start to pass any information back and forth.
    //
    private void Awake()
    {
        // 5.02 : statistics are player prefs registry entries
        // 5.03 : there are statistics file under Caches/<bundle identifier>
        // Because of this, the player statistics files of these versions are copied into a registry entry.
        //
        if (UserPreferences.GetVersion() == "5.02" || UserPreferences.GetVersion() == "5.03")   // copy stats from old system to new
        {
            string persistentDataPath = GlobalUtils.APPLICATION_PERSISTENT_DATA_PATH;
            if (UserPreferences.GetVersion() == "5.02")
            {
                int folderIndex = persistentDataPath.IndexOf("/Caches/");
                // Tested with > 0, not >= 0. If the marker is absent or at index 0, the path is
                // kept as it is.
                if (folderIndex > 0)
                {
                    persistentDataPath = persistentDataPath.Substring(0, folderIndex) + "/Caches/unity.In Dalvarix.Mahjong In Dalvarix";
                }
            }
            else if (UserPreferences.GetVersion() == "5.03")
            {
                int folderIndex = persistentDataPath.IndexOf("/Library/");
                if (folderIndex > 0)
                {
                    persistentDataPath = persistentDataPath.Substring(0, folderIndex) + "/Library/Application Support/Mahjong In Dalvarix";
                }
            }
            // All four player slots are migrated. Slots without a stats file are left untouched.
            MakeStatsCopyIntoRegistry(persistentDataPath, UserPreferences.IDENTIFIER_PLAYER_0);
            MakeStatsCopyIntoRegistry(persistentDataPath, UserPreferences.IDENTIFIER_PLAYER_1);
            MakeStatsCopyIntoRegistry(persistentDataPath, UserPreferences.IDENTIFIER_PLAYER_2);
            MakeStatsCopyIntoRegistry(persistentDataPath, UserPreferences.IDENTIFIER_PLAYER_3);
        }
    }
}
