/*
 * Checks the statistics, player-validation and formatting rules by calling the classes directly,
 * without the host. The static constructor points MAHJONG_DATA at a temporary folder before
 * anything reads preferences. Won builds the entries that the statistics tests add for the current
 * player. The Engine collection keeps these tests from running in parallel with the other classes
 * that share the engine's frames and scene.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules of the local statistics and of the player and formatting helpers, by direct calls.
/// </summary>
[Collection("Engine")]
public class StatisticsTests
{
    /// <summary>
    /// A static constructor runs before the class's first test, so the variable is in place before
    /// any preferences file is opened. A value that is already set, whether from the environment or
    /// from another test class's constructor, is left unchanged.
    /// </summary>
    static StatisticsTests()
    {
        // Player prefs live in a file under persistentDataPath: keep them away from the user's.
        if (Environment.GetEnvironmentVariable("MAHJONG_DATA") == null)
        {
            // The GUID in the folder name keeps concurrent runs from sharing one folder.
            string folder = Path.Combine(Path.GetTempPath(), "mahjong-stats-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("MAHJONG_DATA", folder);
        }
    }

    /// <summary>
    /// Only the fields that best-result matching uses are set here. The date, random value and
    /// layout CRC keep the entry's defaults.
    /// </summary>
    private static StatisticEntry Won(string p_theme, string p_layout, StatisticEntry.Difficulty p_difficulty, int p_score, int p_time)
    {
        StatisticEntry entry = new StatisticEntry();
        entry.SetMode(StatisticEntry.Mode.MODE_SINGLE_PLAYER);
        entry.SetState(StatisticEntry.State.STATE_WON);
        entry.SetDifficulty(p_difficulty);
        entry.SetThemeName(p_theme);
        entry.SetLayoutName(p_layout);
        entry.SetScore(p_score);
        entry.SetTime(p_time);
        return entry;
    }

    [Fact]
    public void EntryTextFormIsOneLineThatReadsBackAndBrokenLinesAreRefused()
    {
        StatisticEntry entry = Won("easter", "pyramid", StatisticEntry.Difficulty.DIFFICULTY_EXPERT, 4200, 317);
        // 4,000,000,000 is above int.MaxValue (2,147,483,647), so the round trip shows the CRC is
        // stored as a long. The negative random value checks that the sign survives.
        entry.SetLayoutDescriptionCRC(4000000000L);
        entry.SetDate("20240131");
        entry.SetRandom(-12345);

        string line = entry.ToString();
        Assert.DoesNotContain("\n", line);

        // The trailing carriage return mimics a line read from a file with CRLF endings. It must
        // be ignored, and the entry must print back exactly as before.
        StatisticEntry back = StatisticEntry.FromString(line + "\r");
        Assert.NotNull(back);
        Assert.Equal(line, back.ToString());
        Assert.Equal(StatisticEntry.Difficulty.DIFFICULTY_EXPERT, back.GetDifficulty());
        Assert.Equal(4000000000L, back.GetLayoutDescriptionCRC());
        Assert.Equal(-12345, back.GetRandom());

        // A line with too few fields, a score that is not a number, or an unknown difficulty name
        // each give null rather than a partial entry.
        Assert.Null(StatisticEntry.FromString("MODE_SINGLE_PLAYER|DIFFICULTY_NORMAL|asian"));
        Assert.Null(StatisticEntry.FromString(line.Replace("4200", "many")));
        Assert.Null(StatisticEntry.FromString(line.Replace("DIFFICULTY_EXPERT", "DIFFICULTY_UNKNOWN")));
    }

    [Fact]
    public void BestScoreIsHighestAndBestTimeShortestOfMatchingGamesOnlyAndMinusOneWhenNone()
    {
        // A new theme name keeps this test's entries apart from others that the shared current
        // player may already have.
        string theme = "theme-" + Guid.NewGuid().ToString("N");
        string player = UserPreferences.GetCurrentPlayerID();
        StatisticsManager stats = StatisticsManager.Instance;
        StatisticEntry.Difficulty normal = StatisticEntry.Difficulty.DIFFICULTY_NORMAL;
        // Among the three matching games, the best score is 1500, the highest of 900, 1500 and
        // 700. The best time is 250, the lowest of 300, 420 and 250, even though 250 belongs to
        // the lowest score, so the two bests are chosen independently.
        stats.AddPlayerStatisticEntry(player, Won(theme, "turtle", normal, 900, 300));
        stats.AddPlayerStatisticEntry(player, Won(theme, "turtle", normal, 1500, 420));
        stats.AddPlayerStatisticEntry(player, Won(theme, "turtle", normal, 700, 250));
        // Other difficulty, layout or theme: not counted.
        stats.AddPlayerStatisticEntry(player, Won(theme, "turtle", StatisticEntry.Difficulty.DIFFICULTY_NOVICE, 9000, 10));
        stats.AddPlayerStatisticEntry(player, Won(theme, "bridge", normal, 8000, 20));
        stats.AddPlayerStatisticEntry(player, Won(theme + "x", "turtle", normal, 7000, 30));

        PlayerStatisticsEvaluator evaluator = new GameObject("evaluator").AddComponent<PlayerStatisticsEvaluator>();
        // Until a frame has run, the evaluator reports not ready and answers -1.
        Assert.False(evaluator.IsReady());
        Assert.Equal(-1, evaluator.GetLayoutBestScore(theme, "turtle", StatisticEntry.Mode.MODE_SINGLE_PLAYER, StatisticEntry.State.STATE_WON, normal));
        // A single frame is enough for the evaluator to gather the entries added above.
        Engine.Frame();
        Assert.True(evaluator.IsReady());

        Assert.Equal(1500, evaluator.GetLayoutBestScore(theme, "turtle", StatisticEntry.Mode.MODE_SINGLE_PLAYER, StatisticEntry.State.STATE_WON, normal));
        Assert.Equal(250, evaluator.GetLayoutBestTime(theme, "turtle", StatisticEntry.Mode.MODE_SINGLE_PLAYER, StatisticEntry.State.STATE_WON, normal));
        // -1 is returned both for a layout with no games and for a difficulty with no games.
        Assert.Equal(-1, evaluator.GetLayoutBestScore(theme, "spider", StatisticEntry.Mode.MODE_SINGLE_PLAYER, StatisticEntry.State.STATE_WON, normal));
        Assert.Equal(-1, evaluator.GetLayoutBestTime(theme, "turtle", StatisticEntry.Mode.MODE_SINGLE_PLAYER, StatisticEntry.State.STATE_WON, StatisticEntry.Difficulty.DIFFICULTY_EXPERT));
    }

    [Fact]
    public void PlayerNameAndEmailValidatorsAcceptPlainValuesOnly()
    {
        // An accent, underscore, dot and dash are all allowed. One character is too short, the
        // 21-character name is too long, and a space or a pipe is refused; the pipe is also the
        // separator of a statistics line.
        Assert.True(PlayerDefinition.IsPlayerNameValid("Zoé_2.0-x"));
        Assert.False(PlayerDefinition.IsPlayerNameValid("Z"));
        Assert.False(PlayerDefinition.IsPlayerNameValid("a_name_longer_than_20"));
        Assert.False(PlayerDefinition.IsPlayerNameValid("two words"));
        Assert.False(PlayerDefinition.IsPlayerNameValid("pipe|name"));

        // An address needs a single @, no space, and a domain that contains a dot.
        Assert.True(PlayerDefinition.IsEmailValid("someone@mail.example.org"));
        Assert.False(PlayerDefinition.IsEmailValid("someone@localhost"));
        Assert.False(PlayerDefinition.IsEmailValid("someone.mail.org"));
        Assert.False(PlayerDefinition.IsEmailValid("some one@mail.org"));
        Assert.False(PlayerDefinition.IsEmailValid("a@b@mail.org"));
    }

    [Fact]
    public void TimesShowAsMinutesAndSecondsAndScoresGrouped()
    {
        // 125 seconds is 2 minutes 5 seconds, giving 02:05. 3725.9 gives 62:05, because the
        // fraction is dropped and minutes are not carried into hours.
        Assert.Equal("00:00", GlobalUtils.ConvertToMinutesSeconds(0));
        Assert.Equal("02:05", GlobalUtils.ConvertToMinutesSeconds(125));
        Assert.Equal("62:05", GlobalUtils.ConvertToMinutesSeconds(3725.9f, null));

        int minutes, seconds;
        // 59.99 gives 59 seconds rather than rounding up to a full minute.
        GlobalUtils.ConvertToMinutesSeconds(59.99f, out minutes, out seconds);
        Assert.Equal(0, minutes);
        Assert.Equal(59, seconds);

        Assert.Equal("999", GlobalUtils.ConvertScore(999));
        // Thousands are grouped with commas, and a negative score keeps its sign.
        Assert.Equal("1,234,567", GlobalUtils.ConvertScore(1234567));
        Assert.Equal("-300", GlobalUtils.ConvertScore(-300));
    }
}
