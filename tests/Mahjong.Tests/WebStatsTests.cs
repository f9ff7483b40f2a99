/*
 * Calls the statistics request classes directly in this process, stepping messages and engine
 * frames until a request's callback reports a state. The static constructor sets an isolated data
 * folder and a stats address, creates the players and builds the shared scene, so that frames run
 * with the game's objects. RunUntilDone starts one request, and RunFrames pumps it. The tests
 * cover a player key the server refuses, the cached answer used when the server cannot be reached,
 * and the upload of games kept for later.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules of the web statistics requests, through the game's classes: a GlobalWebServerBehaviour
/// runs the requests against the statistics server stand-in on a free loopback port.
/// </summary>
[Collection("Engine")]
public class WebStatsTests
{
    /// <summary>
    /// The port that StatsServer must listen on so that the game's requests reach it.
    /// </summary>
    private static readonly int port;

    static WebStatsTests()
    {
        // Player prefs live in a file under persistentDataPath: keep them away from the user's.
        if (Environment.GetEnvironmentVariable("MAHJONG_DATA") == null)
        {
            // A new folder with a random name, used only when no data folder was set before.
            string folder = Path.Combine(Path.GetTempPath(), "mahjong-web-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("MAHJONG_DATA", folder);
        }
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int freePort = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        Environment.SetEnvironmentVariable("MAHJONG_STATS_URL", "http://127.0.0.1:" + freePort + "/");
        // The address is read once: if another test read it first, serve where it points.
        port = new Uri(GlobalUtils.WEB_SERVER_STATS_URL).Port;

        UserPreferences.CreateAllPlayers();
        // Reading Objects builds the shared scene if it has not been built yet. The assert only
        // forces that read.
        Assert.NotEmpty(ToolbarScene.Objects);
    }

    private static WebServerStatsUsingPlayer.State? RunUntilDone(WebServerStatsUsingPlayer p_request, Func<WebServerStatsUsingPlayer.State?> p_state)
    {
        p_request.DoUpdate();
        RunFrames(1000, () => p_state() != null);
        // Gives null if the callback did not report within 1000 frames.
        return p_state();
    }

    private static void RunFrames(int p_frames, Func<bool> p_done)
    {
        for (int i = 0; i < p_frames && !p_done(); i++)
        {
            MessageDispatcher.Instance.dispatchMessages();
            Engine.Frame();
            // The 5 ms sleep gives the server and network real time. 1000 frames therefore last at
            // least 5 s.
            Thread.Sleep(5);
        }
    }

    private static StatisticEntry Won(string p_theme, int p_score, int p_time)
    {
        StatisticEntry entry = new StatisticEntry();
        entry.SetMode(StatisticEntry.Mode.MODE_SINGLE_PLAYER);
        entry.SetState(StatisticEntry.State.STATE_WON);
        entry.SetDifficulty(StatisticEntry.Difficulty.DIFFICULTY_NORMAL);
        entry.SetThemeName(p_theme);
        entry.SetLayoutName("turtle");
        entry.SetDate(GlobalUtils.GetTodayAsYYYYMMDD());
        entry.SetScore(p_score);
        entry.SetTime(p_time);
        return entry;
    }

    private static WebServerStatsUsingPlayer.State? Post(string p_playerId, StatisticEntry p_entry)
    {
        WebServerStatsUsingPlayer.State? state = null;
        // The callback stores the state, and RunUntilDone polls it.
        return RunUntilDone(new WebServerStatsADD_A_GAME_STATISTICS(p_entry, p_playerId, s => state = s), () => state);
    }

    [Fact]
    public void RefusedPlayerKeyIsAFailureThoughTheServerAnsweredAndAPlayerWithoutKeyIsCreatedFirst()
    {
        StatsServer server = new StatsServer();
        server.Start(port);
        try
        {
            string player = UserPreferences.IDENTIFIER_PLAYER_1;
            PlayerDefinition pd = UserPreferences.GetPlayerDefinition(player);
            pd.SetPlayerKey("key-the-server-never-gave");
            UserPreferences.UpdatePlayerDefinition(player, pd);

            // The answer holds no DB_ACTIONS_OK: a failure, told apart from a missing connection.
            Assert.Equal(WebServerStatsUsingPlayer.State.NOK_PLAYER_NOT_CREATED, Post(player, Won("easter", 1000, 200)));

            pd.SetPlayerKey(string.Empty);
            UserPreferences.UpdatePlayerDefinition(player, pd);

            // With an empty key, the player is created on the server first, the game is posted,
            // and both keys are stored.
            Assert.Equal(WebServerStatsUsingPlayer.State.OK_FROM_SERVER, Post(player, Won("easter", 1000, 200)));
            Assert.True(UserPreferences.GetPlayerDefinition(player).IsKeysDefined());
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void KeptAnswerIsGivenFromCacheOnlyWhenTheServerCannotBeReached()
    {
        string player = UserPreferences.IDENTIFIER_PLAYER_2;
        // A new theme each run means that neither the server nor the cache holds an earlier answer
        // for it.
        string theme = "theme-" + Guid.NewGuid().ToString("N");
        StatisticEntry.Difficulty normal = StatisticEntry.Difficulty.DIFFICULTY_NORMAL;
        WebServerStatsUsingPlayer.State? state = null;
        WebServerStatsTYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT read;

        StatsServer server = new StatsServer();
        server.Start(port);
        try
        {
            Assert.Equal(WebServerStatsUsingPlayer.State.OK_FROM_SERVER, Post(player, Won(theme, 1500, 300)));
            read = new WebServerStatsTYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT(normal, theme, "turtle", player, s => state = s);
            Assert.Equal(WebServerStatsUsingPlayer.State.OK_FROM_SERVER, RunUntilDone(read, () => state));
            Assert.Equal(1500, read.readTask.playerScore);
            Assert.Equal(1, read.readTask.rankScore);
            Assert.Equal(300, read.readTask.bestTime);
        }
        finally
        {
            server.Stop();
        }

        state = null;
        read = new WebServerStatsTYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT(normal, theme, "turtle", player, s => state = s);
        // With the server stopped, the same query is answered from the answer kept from the
        // server, with the same score and time.
        Assert.Equal(WebServerStatsUsingPlayer.State.OK_FROM_CACHE, RunUntilDone(read, () => state));
        Assert.Equal(1500, read.readTask.playerScore);
        Assert.Equal(300, read.readTask.playerTime);

        // No earlier answer for another layout: no connection.
        state = null;
        read = new WebServerStatsTYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT(normal, theme, "bridge", player, s => state = s);
        // A layout never asked about has no kept answer, so the request reports no connection.
        Assert.Equal(WebServerStatsUsingPlayer.State.NOK_NO_SERVER_OR_NO_CONNECTION, RunUntilDone(read, () => state));
    }

    [Fact]
    public void AKeptGameTheServerRefusesStaysWithTheRestAndTheFlagClearsOnlyWhenAllAreSent()
    {
        string path = GlobalUtils.GetStatisticsToSendLatterOnPath();
        string refusedPlayer = UserPreferences.IDENTIFIER_PLAYER_3;
        PlayerDefinition pd = UserPreferences.GetPlayerDefinition(refusedPlayer);
        pd.SetPlayerKey("key-the-server-never-gave");
        UserPreferences.UpdatePlayerDefinition(refusedPlayer, pd);
        // Concatenation writes each entry as a string after the player identifier and the
        // separator: one line per kept game.
        string[] lines = { refusedPlayer + GlobalUtils.INNER_STRING_SEPARATOR + Won("future", 700, 90),
                           UserPreferences.IDENTIFIER_PLAYER_0 + GlobalUtils.INNER_STRING_SEPARATOR + Won("future", 800, 80) };
        File.WriteAllLines(path, lines);

        StatsServer server = new StatsServer();
        server.Start(port);
        try
        {
            // Nothing shows the refusal's answer: it gets a second.
            Upload(200, () => false);
            // The file is unchanged, including player 0's line, and the flag stays set.
            Assert.Equal(lines, File.ReadAllLines(path));
            Assert.True(WebServerStatsUPLOAD_UNPOSTED_STATISTICS.hasUnpostedData);

            pd.SetPlayerKey(string.Empty);
            UserPreferences.UpdatePlayerDefinition(refusedPlayer, pd);
            // Clearing the key lets the player be created and every line be sent. Up to 2000
            // frames are allowed, stopping once the file is gone.
            Upload(2000, () => !File.Exists(path));
            Assert.False(File.Exists(path));
            // The flag clears only after all kept games are sent.
            Assert.False(WebServerStatsUPLOAD_UNPOSTED_STATISTICS.hasUnpostedData);
        }
        finally
        {
            server.Stop();
        }
    }

    private static void Upload(int p_frames, Func<bool> p_done)
    {
        // Each call starts a new upload request, which RunFrames then pumps until p_done or the
        // frame limit.
        new WebServerStatsUPLOAD_UNPOSTED_STATISTICS().DoUpdate();
        RunFrames(p_frames, p_done);
    }
}
