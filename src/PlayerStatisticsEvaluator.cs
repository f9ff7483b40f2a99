using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reads the current player's statistic entries once a frame has passed and answers best score
/// and best time questions from them. ClearCaches makes it read them again.
/// </summary>
public class PlayerStatisticsEvaluator : MonoBehaviour
{
    private string _playerID = null;
    private List<StatisticEntry> _entries = null;

    public bool IsReady()
    {
        return _entries != null;
    }

    /// <summary>
    /// Forgets the entries read; they are read again on the next frame.
    /// </summary>
    public void ClearCaches()
    {
        _entries = null;
    }

    void Update()
    {
        string currentPlayerID = UserPreferences.GetCurrentPlayerID();
        if (_entries == null || _playerID != currentPlayerID)
        {
            _playerID = currentPlayerID;
            _entries = new List<StatisticEntry>(StatisticsManager.Instance.GetPlayerStatisticEntries(currentPlayerID));
        }
    }

    /// <summary>
    /// Highest score among the games of that theme, layout, mode, state and difficulty; -1 when
    /// there is none (or the entries are not read yet).
    /// </summary>
    public int GetLayoutBestScore(string p_theme, string p_layout, StatisticEntry.Mode p_mode,
                                  StatisticEntry.State p_state, StatisticEntry.Difficulty p_difficulty)
    {
        int best = -1;
        foreach (StatisticEntry entry in GetMatchingEntries(p_theme, p_layout, p_mode, p_state, p_difficulty))
        {
            if (entry.GetScore() > best)
                best = entry.GetScore();
        }
        return best;
    }

    /// <summary>
    /// Shortest time among the games of that theme, layout, mode, state and difficulty; -1 when
    /// there is none (or the entries are not read yet).
    /// </summary>
    public int GetLayoutBestTime(string p_theme, string p_layout, StatisticEntry.Mode p_mode,
                                 StatisticEntry.State p_state, StatisticEntry.Difficulty p_difficulty)
    {
        int best = -1;
        foreach (StatisticEntry entry in GetMatchingEntries(p_theme, p_layout, p_mode, p_state, p_difficulty))
        {
            if (best < 0 || entry.GetTime() < best)
                best = entry.GetTime();
        }
        return best;
    }

    private IEnumerable<StatisticEntry> GetMatchingEntries(string p_theme, string p_layout, StatisticEntry.Mode p_mode,
                                                           StatisticEntry.State p_state, StatisticEntry.Difficulty p_difficulty)
    {
        if (_entries == null)
            yield break;
        foreach (StatisticEntry entry in _entries)
        {
            if (entry.GetThemeName() == p_theme && entry.GetLayoutName() == p_layout && entry.GetMode() == p_mode
                && entry.GetState() == p_state && entry.GetDifficulty() == p_difficulty)
            {
                yield return entry;
            }
        }
    }
}
