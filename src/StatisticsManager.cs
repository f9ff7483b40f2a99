using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps each player's statistic entries. A player's entries live in the player prefs entry
/// GlobalUtils.GetPlayerStatisticsRegistryEntry(playerID), one entry a line; they are read once
/// and then kept in memory.
/// </summary>
public class StatisticsManager
{
    private static StatisticsManager _instance;

    private Dictionary<string, List<StatisticEntry>> _entriesByPlayer = new Dictionary<string, List<StatisticEntry>>();

    private StatisticsManager()
    {
    }

    public static StatisticsManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new StatisticsManager();
            return _instance;
        }
    }

    /// <summary>
    /// The player's entries, read from player prefs the first time (lines that don't read are
    /// skipped).
    /// </summary>
    public List<StatisticEntry> GetPlayerStatisticEntries(string p_playerID)
    {
        List<StatisticEntry> entries;
        if (!_entriesByPlayer.TryGetValue(p_playerID, out entries))
        {
            entries = new List<StatisticEntry>();
            string stored = PlayerPrefs.GetString(GlobalUtils.GetPlayerStatisticsRegistryEntry(p_playerID), string.Empty);
            foreach (string line in stored.Split('\n'))
            {
                if (line.Trim().Length == 0)
                    continue;
                StatisticEntry entry = StatisticEntry.FromString(line);
                if (entry != null)
                    entries.Add(entry);
                else
                    Debug.LogWarning("Unreadable statistic entry of " + p_playerID + ": " + line);
            }
            _entriesByPlayer[p_playerID] = entries;
        }
        return entries;
    }

    public void AddPlayerStatisticEntry(string p_playerID, StatisticEntry p_entry)
    {
        GetPlayerStatisticEntries(p_playerID).Add(p_entry);
    }

    /// <summary>
    /// Stores the player's entries into its player prefs entry, saves the player prefs and calls
    /// p_onDone with the outcome.
    /// </summary>
    public void WritePlayerStatistics(string p_playerID, Action<bool> p_onDone)
    {
        List<StatisticEntry> entries = GetPlayerStatisticEntries(p_playerID);
        string[] lines = new string[entries.Count];
        for (int i = 0; i < entries.Count; i++)
            lines[i] = entries[i].ToString();

        bool isOk = true;
        try
        {
            PlayerPrefs.SetString(GlobalUtils.GetPlayerStatisticsRegistryEntry(p_playerID), string.Join("\n", lines));
            PlayerPrefs.Save();
        }
        catch (Exception e)
        {
            Debug.LogError("Failed to save statistics of " + p_playerID + ": " + e.Message);
            isOk = false;
        }

        if (p_onDone != null)
            p_onDone(isOk);
    }
}
