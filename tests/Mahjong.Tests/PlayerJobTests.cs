/*
 * Drives the game host with text scripts and checks what it prints or the preferences file it
 * leaves, for the player-side jobs: reading an older statistics file, recording a win as the best
 * result, sound and lighting settings, the player dialog's checks, and the credits dialog. Tests
 * that need a pre-filled or reusable data folder create one with HostRun.NewDataFolder and delete
 * it in a finally block, so a failing assertion still removes it. Line pulls a single labelled
 * value back out of the output.
 */
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The preferences, players and local statistics jobs, each through the host as a user runs it.
/// </summary>
public class PlayerJobTests
{
    /// <summary>
    /// Most tests start with this script, which ends with a game running on the first asian layout,
    /// so their own commands act on a started game.
    /// </summary>
    private const string FirstGame = "frames 300\nsend changeThemePanel OnButtonThemeAsian\nframes 200\nsend changeLayoutPanel OnButtonLayout1\nframes 30";

    /// <summary>
    /// No statistics server listens there: the local statistics alone are shown.
    /// </summary>
    private const string NoServer = "http://localhost:1/";

    /// <summary>
    /// Takes the last line of the form two spaces, name, colon, space, value, because one session's
    /// output can print the same label several times and the value after the test's latest commands
    /// is the one wanted. The trailing carriage return is trimmed because Multiline's $ stops
    /// before a newline only. For example, "  scoreLabel: Score: 0/(10)\r" gives "Score: 0/(10)".
    /// If the label never appears, the assertion fails.
    /// </summary>
    private static string Line(string p_output, string p_name)
    {
        MatchCollection lines = Regex.Matches(p_output, "^  " + p_name + ": (.*)$", RegexOptions.Multiline);
        Assert.NotEmpty(lines);
        return lines[lines.Count - 1].Groups[1].Value.TrimEnd('\r');
    }

    [Fact]
    public void OldStatisticsFileOfAVersion503StartIsCopiedIntoThePlayerPrefsEntry()
    {
        string data = HostRun.NewDataFolder();
        try
        {
            // Both files are written before the host starts, so its first run reads them. By the
            // assertions below, the 300 field is the time and the 4321 field is the score.
            File.WriteAllText(Path.Combine(data, "PlayerPrefs.txt"), "s\tversion\t5.03\n");
            File.WriteAllText(Path.Combine(data, "Player_1.statistics"),
                "MODE_SINGLE_PLAYER|DIFFICULTY_NORMAL|asian|pagoda|1|20240101|STATE_WON|300|4321|7\n");
            using (HostSession host = new HostSession(NoServer, data))
            {
                string output = host.Send(FirstGame);
                // The old game shows as this layout's best: 4321 grouped as 4,321, and 300 seconds
                // as 05:00, beside a score and time that are still zero.
                Assert.Equal("Score: 0/(4,321)", Line(output, "scoreLabel"));
                Assert.Equal("Time: 00:00/(05:00)", Line(output, "timeLabel"));
            }
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void WonGameIsKeptAndShownAsBestInTheWinDialogAndBesideTheNextGame()
    {
        using (HostSession host = new HostSession(NoServer))
        {
            host.Send(FirstGame);
            // The 60 frames after WinGame are appended so that labels printed after the win dialog
            // opens are part of the text that is searched.
            string won = host.WinGame() + host.Send("frames 60");
            string score = Line(won, "playerScore");
            string time = Line(won, "playerTime");
            // The values depend on how the game was won, so only their shape is checked: a number
            // grouped with commas, and minutes:seconds.
            Assert.Matches(@"^\d[\d,]*$", score);
            Assert.Matches(@"^\d\d:\d\d$", time);

            // The bests shown for the next game must equal the values just won, which holds only
            // if the win was stored and read back.
            string next = host.Send("send winPanel OnButtonPlaySame\nframes 60");
            Assert.Equal("Score: 0/(" + score + ")", Line(next, "scoreLabel"));
            Assert.Equal("Time: 00:00/(" + time + ")", Line(next, "timeLabel"));
        }
    }

    [Fact]
    public void SoundSlidersSetTheVolumesAndKeepThemAcrossARestart()
    {
        string data = HostRun.NewDataFolder();
        try
        {
            const string open = "frames 300\nsend Toolbar OpenSoundDialog\nframes 30";
            // The dialog is shown before and after sliding, then closed before quitting, so the
            // new levels are stored in the data folder.
            string first = HostRun.Run(open + "\nshow\nslide sliderFx 0.42\nslide sliderMusic 0.3\nshow\nsend soundPanel CloseDialog\nframes 30\nquit\n", NoServer, data);
            Assert.Contains("  fxLabel: 100%\n  musicLabel: 100%", first);
            Assert.Contains("  fxLabel: 42%\n  musicLabel: 30%", first);

            // A second process on the same data folder only shows the dialog, so the 42% and 30%
            // can come only from what the first run stored.
            string second = HostRun.Run(open + "\nshow\nquit\n", NoServer, data);
            Assert.Contains("  fxLabel: 42%\n  musicLabel: 30%", second);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void ViewDialogKeepsTheLightingOfEachThemeAndCancelRestoresIt()
    {
        string data = HostRun.NewDataFolder();
        try
        {
            // Asian validates 0.8 and then cancels 0.1; halloween then validates 0.25, so each
            // theme should keep its own value.
            HostRun.Run(FirstGame
                + "\nsend Toolbar OnButton2D3D\nframes 30\nslide sliderLighting 0.8\nsend viewPanel ValidateInputs\nframes 30"
                + "\nsend Toolbar OnButton2D3D\nframes 30\nslide sliderLighting 0.1\nsend viewPanel CancelInputs\nframes 30"
                + "\nsend Toolbar OpenChangeThemeDialog\nframes 30\nsend changeThemePanel OnButtonThemeHalloween\nframes 200"
                + "\nsend changeLayoutPanel OnButtonLayout1\nframes 30"
                + "\nsend Toolbar OnButton2D3D\nframes 30\nslide sliderLighting 0.25\nsend viewPanel ValidateInputs\nframes 30\nquit\n", NoServer, data);

            string prefs = File.ReadAllText(Path.Combine(data, "PlayerPrefs.txt"));
            // The stored value is the slider position less 0.5: 0.8 gives 0.3 and 0.25 gives
            // -0.25. The cancelled 0.1 would have given -0.4, so reading 0.3 shows that the cancel
            // restored the earlier value. InvariantCulture is used because the file is written
            // with a dot as the decimal separator.
            Assert.Equal(0.3f, float.Parse(Regex.Match(prefs, "lighting_asian\t(.*)").Groups[1].Value, CultureInfo.InvariantCulture), 3);
            Assert.Equal(-0.25f, float.Parse(Regex.Match(prefs, "lighting_halloween\t(.*)").Groups[1].Value, CultureInfo.InvariantCulture), 3);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void PlayerDialogColoursInvalidInputSavesValidInputAndShowsTheDefaultAvatar()
    {
        using (HostSession host = new HostSession(NoServer))
        {
            host.Send(FirstGame);
            string opened = host.Send("send Toolbar OpenChangePlayerDialog\nframes 30");
            Assert.Equal("texture playerdefaultavatar", Line(opened, "uiTexture"));

            // A name containing an asterisk and an address whose domain has no dot are both
            // printed with a red colour suffix.
            string invalid = host.Send("type labelPlayerName x*y\ntype labelPlayerEmail someone@localhost\nframes 2");
            Assert.Equal("x*y (color 0.80 0.00 0.00)", Line(invalid, "labelPlayerName"));
            Assert.Equal("someone@localhost (color 0.80 0.00 0.00)", Line(invalid, "labelPlayerEmail"));

            host.Send("type labelPlayerName Zoe\ntype labelPlayerEmail zoe@mail.example.org\nframes 2"
                + "\nsend selectPlayerPanel CloseDialog\nframes 30");
            string reopened = host.Send("send Toolbar OpenChangePlayerDialog\nframes 30");
            // After closing and reopening the dialog, the valid values come back without a colour
            // suffix, which shows they were kept.
            Assert.Equal("Zoe", Line(reopened, "labelPlayerName"));
            Assert.Equal("zoe@mail.example.org", Line(reopened, "labelPlayerEmail"));
        }
    }

    [Fact]
    public void InformationsDialogShowsTheVersionAndRefusesAWrongCode()
    {
        string output = HostRun.Run("frames 300\nsend Toolbar ShowCreditsDialog\nframes 30"
            + "\nsend creditsPanel OnButton1\nsend creditsPanel OnButton2\nsend creditsPanel OnButton3"
            + "\nsend creditsPanel CheckRegistrationCode\nframes 2\nshow\nquit\n", NoServer);
        Assert.EndsWith(" v" + UserPreferences.VERSION, Line(output, "version"));
        Assert.Contains("BAD code", output);
        // A labelCode of 123 after pressing buttons 1, 2 and 3 shows that each button appends its
        // digit in press order.
        Assert.Equal("123", Line(output, "labelCode"));
        // No thanks label is printed once the code has been refused.
        Assert.DoesNotMatch("(?m)^  labelThanks:", output);
    }
}
