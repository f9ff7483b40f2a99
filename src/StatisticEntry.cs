using UnityEngine;
using System;

/// <summary>
/// One finished game of a player. Its text form is one line, the fields separated by
/// GlobalUtils.INNER_STRING_SEPARATOR:
/// mode|difficulty|theme|layout|layout CRC|date|state|time|score|random.
/// </summary>
public class StatisticEntry
{
    public enum Difficulty
    {
        DIFFICULTY_NOVICE,
        DIFFICULTY_NORMAL,
        DIFFICULTY_EXPERT
    }

    public enum Mode
    {
        MODE_SINGLE_PLAYER
    }

    public enum State
    {
        STATE_WON
    }

    private const int FIELD_COUNT = 10;

    private Mode _mode = Mode.MODE_SINGLE_PLAYER;
    private Difficulty _difficulty = Difficulty.DIFFICULTY_NORMAL;
    private string _themeName = string.Empty;
    private string _layoutName = string.Empty;
    private long _layoutDescriptionCRC = 0;
    private string _date = string.Empty;
    private State _state = State.STATE_WON;
    private int _time = 0;
    private int _score = 0;
    private int _random = 0;

    public Mode GetMode() { return _mode; }
    public void SetMode(Mode p_mode) { _mode = p_mode; }

    public Difficulty GetDifficulty() { return _difficulty; }
    public void SetDifficulty(Difficulty p_difficulty) { _difficulty = p_difficulty; }

    public string GetThemeName() { return _themeName; }
    public void SetThemeName(string p_themeName) { _themeName = p_themeName; }

    public string GetLayoutName() { return _layoutName; }
    public void SetLayoutName(string p_layoutName) { _layoutName = p_layoutName; }

    public long GetLayoutDescriptionCRC() { return _layoutDescriptionCRC; }
    public void SetLayoutDescriptionCRC(long p_crc) { _layoutDescriptionCRC = p_crc; }

    /// <summary>
    /// Day of the game as YYYYMMDD.
    /// </summary>
    public string GetDate() { return _date; }
    public void SetDate(string p_date) { _date = p_date; }

    public State GetState() { return _state; }
    public void SetState(State p_state) { _state = p_state; }

    /// <summary>
    /// Duration of the game in seconds.
    /// </summary>
    public int GetTime() { return _time; }
    public void SetTime(int p_time) { _time = p_time; }

    public int GetScore() { return _score; }
    public void SetScore(int p_score) { _score = p_score; }

    /// <summary>
    /// Seed of the deal.
    /// </summary>
    public int GetRandom() { return _random; }
    public void SetRandom(int p_random) { _random = p_random; }

    /// <summary>
    /// The one-line text form.
    /// </summary>
    public override string ToString()
    {
        return string.Join(GlobalUtils.INNER_STRING_SEPARATOR,
                           _mode.ToString(), _difficulty.ToString(), _themeName, _layoutName,
                           _layoutDescriptionCRC.ToString(), _date, _state.ToString(),
                           _time.ToString(), _score.ToString(), _random.ToString());
    }

    /// <summary>
    /// Reads back the text form; null when the line does not hold the ten fields or one of them
    /// does not read.
    /// </summary>
    public static StatisticEntry FromString(string p_line)
    {
        string[] fields = p_line.Trim().Split(GlobalUtils.INNER_STRING_SEPARATOR[0]);
        if (fields.Length != FIELD_COUNT)
            return null;

        StatisticEntry entry = new StatisticEntry();
        if (!Enum.TryParse(fields[0], out entry._mode)
            || !Enum.TryParse(fields[1], out entry._difficulty)
            || !long.TryParse(fields[4], out entry._layoutDescriptionCRC)
            || !Enum.TryParse(fields[6], out entry._state)
            || !int.TryParse(fields[7], out entry._time)
            || !int.TryParse(fields[8], out entry._score)
            || !int.TryParse(fields[9], out entry._random))
        {
            return null;
        }
        entry._themeName = fields[2];
        entry._layoutName = fields[3];
        entry._date = fields[5];
        return entry;
    }
}
