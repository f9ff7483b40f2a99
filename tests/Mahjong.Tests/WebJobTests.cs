/*
 * Runs the game host against a StatsServer on a free loopback port, or against a port with nothing
 * listening. The tests check the bottom-line notices, the win panel's fields, log lines and the
 * file of statistics kept for later. FreeUrl picks the port, Field reads one label from the
 * printed panels, and Post talks to the server directly as another client would. Each test stops
 * its server and deletes its own data folder in finally, whatever the asserts do.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The web statistics jobs through the host, with the statistics server stand-in on a free
/// loopback port, or with nothing listening there.
/// </summary>
public class WebJobTests
{
    /// <summary>
    /// The same opening script as in the toolbar tests: the asian theme and the first layout.
    /// </summary>
    private const string FirstGame = "frames 300\nsend changeThemePanel OnButtonThemeAsian\nframes 200\nsend changeLayoutPanel OnButtonLayout1\nframes 30";

    private static string FreeUrl(out int p_port)
    {
        // Port 0 makes the system choose a free port. The listener is stopped at once so that a
        // StatsServer, or nothing, can take the port.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        p_port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        return "http://127.0.0.1:" + p_port + "/";
    }

    private static string Field(string p_show, string p_label)
    {
        // Finds "  label: value" with two spaces of indent and takes the rest of that line.
        // TrimEnd drops a trailing \r. A label that is missing gives an empty string.
        return Regex.Match(p_show, "  " + p_label + ": (.*)").Groups[1].Value.TrimEnd();
    }

    private static string Post(string p_url, Dictionary<string, string> p_form)
    {
        using (HttpClient client = new HttpClient())
        {
            // Blocks on the post and on reading the reply, and returns the reply body as text.
            return client.PostAsync(p_url, new FormUrlEncodedContent(p_form)).Result.Content.ReadAsStringAsync().Result;
        }
    }

    [Fact]
    public void StartPostsAGameSession()
    {
        StatsServer server = new StatsServer();
        string url = FreeUrl(out int port);
        server.Start(port);
        try
        {
            // The session is posted at startup, within 300 frames and one second.
            Assert.Contains("Game session posted to the statistics server", HostRun.Run("frames 300\nwait 1\nquit\n", url));
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void WonGamesArePostedAndTheWinDialogShowsTheServersBestsAndRanks()
    {
        StatsServer server = new StatsServer();
        string url = FreeUrl(out int port);
        server.Start(port);
        try
        {
            using (HostSession host = new HostSession(url))
            {
                host.Send(FirstGame);
                // Captures the recap's total as it is displayed, with commas such as "12,345", so
                // that it compares with the fields as they are displayed.
                string total = Regex.Match(host.WinGame(), @"recapText: .* = ([\d,]+)").Groups[1].Value;
                string show = host.Send("wait 2");
                Assert.Contains("bottom line: Score information received from the server.", show);
                Assert.Equal(total, Field(show, "playerScore"));
                Assert.Equal(total, Field(show, "worldwideScore"));
                // The only game on the server is first in both score and time.
                Assert.Equal("1", Field(show, "rankScore"));
                Assert.Equal("1", Field(show, "rankTime"));

                // Another player posts a better game on the same layout: the next win shows it.
                string key = Regex.Match(Post(url, new Dictionary<string, string> { { "type", "CREATE_PLAYER" } }), "player_key=(\\w+)").Groups[1].Value;
                // A score of 999999 in 1 s on the same theme and layout as the host's game beats
                // it in both score and time.
                Post(url, new Dictionary<string, string> { { "type", "ADD_A_GAME_STATISTICS" }, { "player_key", key },
                    { "difficulty", "DIFFICULTY_NORMAL" }, { "theme", "asian" }, { "layout", "pagoda" },
                    { "state", "STATE_WON" }, { "score", "999999" }, { "time", "1" } });
                // The same layout is played again, so the next win is ranked against the other
                // player's game.
                host.Send("send winPanel OnButtonPlaySame\nframes 60");
                host.WinGame();
                show = host.Send("wait 2");
                Assert.Contains("bottom line: Score information received from the server.", show);
                Assert.Equal(GlobalUtils.ConvertScore(999999), Field(show, "worldwideScore"));
                Assert.Equal(GlobalUtils.ConvertToMinutesSeconds(1), Field(show, "worldwideTime"));
                // The host's player falls to second in both score and time.
                Assert.Equal("2", Field(show, "rankScore"));
                Assert.Equal("2", Field(show, "rankTime"));
                host.Finish("quit\n");
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void SavingAChangedNameAndEmailUpdatesThePlayerOnTheServer()
    {
        StatsServer server = new StatsServer();
        string url = FreeUrl(out int port);
        server.Start(port);
        try
        {
            using (HostSession host = new HostSession(url))
            {
                // A posted game creates the player on the server first.
                host.Send(FirstGame);
                host.WinGame();
                // The win must be posted first so that the player exists on the server before its
                // details change.
                host.Send("wait 2\nsend winPanel DoCloseDialog\nframes 30\nsend Toolbar OpenChangePlayerDialog\nframes 30");
                // Closing the player dialog with a changed name and email saves them and sends
                // them to the server.
                string show = host.Send("type labelPlayerName Alice\ntype labelPlayerEmail alice@example.com\nframes 2\n" +
                                        "send selectPlayerPanel CloseDialog\nwait 2");
                Assert.Contains("bottom line: Player data sent to the server.", show);
                host.Finish("quit\n");
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void WithoutTheServerTheWonGameIsKeptToBeSentLater()
    {
        string data = HostRun.NewDataFolder();
        try
        {
            // FreeUrl leaves nothing listening, so every post fails. The data folder is this
            // test's own.
            using (HostSession host = new HostSession(FreeUrl(out int port), data))
            {
                host.Send(FirstGame);
                host.WinGame();
                string show = host.Send("wait 2");
                // Finish returns the rest of the output, including the log line about saving the
                // statistics.
                Assert.Contains("Statistic data being saved for further sending", host.Finish("quit\n"));
                Assert.Contains("bottom line: No connection: your statistics will be sent later.", show);
                foreach (string label in new[] { "rankScore", "worldwideScore", "rankTime", "worldwideTime" })
                {
                    // With no answer, all four server-side labels show the no-data text.
                    Assert.Equal(GlobalUtils.STRING_NO_DATA_AVAILABLE, Field(show, label));
                }
            }
            string[] lines = File.ReadAllLines(Path.Combine(data, "statistics_to_send.txt"));
            Assert.Single(lines);
            // One line per kept game, starting with the player's identifier, the separator and the
            // mode.
            Assert.StartsWith("Player_1" + GlobalUtils.INNER_STRING_SEPARATOR + "MODE_SINGLE_PLAYER", lines[0]);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void AGameKeptWhileOfflineIsSentAtTheNextStartWithTheServerUp()
    {
        string data = HostRun.NewDataFolder();
        string url = FreeUrl(out int port);
        StatsServer server = new StatsServer();
        try
        {
            string total;
            using (HostSession host = new HostSession(url, data))
            {
                host.Send(FirstGame);
                // Commas are removed because the server's reply gives the score as a plain number.
                total = Regex.Match(host.WinGame(), @"recapText: .* = ([\d,]+)").Groups[1].Value.Replace(",", "");
                host.Send("wait 2");
                host.Finish("quit\n");
            }
            // The server starts on the same port only after the first run has kept its game
            // offline.
            server.Start(port);
            using (HostSession host = new HostSession(url, data))
            {
                // The next start finds one kept game and sends it.
                Assert.Contains("bottom line: Sending saved statistics: 1 of 1", host.Send("frames 30\nwait 1"));
                host.Finish("wait 2\nquit\n");
            }
            // The file is deleted once every kept game has been sent.
            Assert.False(File.Exists(Path.Combine(data, "statistics_to_send.txt")));

            // The server has the kept game: it is the world's best on its layout.
            string key = Regex.Match(Post(url, new Dictionary<string, string> { { "type", "CREATE_PLAYER" } }), "player_key=(\\w+)").Groups[1].Value;
            // The kept game is the best on its layout, so the reply's best_score is its total.
            Assert.Contains("best_score=" + total + "\n", Post(url, new Dictionary<string, string> { { "type", "TYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT" },
                { "player_key", key }, { "difficulty", "DIFFICULTY_NORMAL" }, { "theme", "asian" }, { "layout", "pagoda" } }));
        }
        finally
        {
            server.Stop();
            Directory.Delete(data, true);
        }
    }
}
