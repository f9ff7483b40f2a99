/*
 * Runs the theme and layout jobs through the host as a user would, then checks the printed output,
 * the tiles on the board and the saved preferences. TileCount counts the tiles the host lists, and
 * LayoutSize computes the expected count from the layout file itself, so the two can be compared.
 * Prefs must be the last step of a session, because it sends quit before reading the file. One
 * test runs a separate host process from a copied and damaged install to check the fallback to the
 * default theme.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The theme and layout jobs, each through the host as a user runs it.
/// </summary>
public class ThemeJobTests
{
    /// <summary>
    /// START stops at the theme dialog that opens after start-up. FIRST_GAME also picks asian and
    /// its first layout.
    /// </summary>
    private const string START = "frames 300";
    private const string FIRST_GAME = "frames 300\nsend changeThemePanel OnButtonThemeAsian\nframes 200\nsend changeLayoutPanel OnButtonLayout1\nframes 30";

    private static int TileCount(HostSession p_host)
    {
        // The board dump prints one line starting with "tile", a number and a space for each tile,
        // so the number of matching lines is the tile count.
        return Regex.Matches(p_host.Send("board"), @"^tile \d+ ", RegexOptions.Multiline).Count;
    }

    private static int LayoutSize(string p_theme, string p_layout)
    {
        string path = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "themes", p_theme, p_layout + ".txt");
        // Each X on a line not starting with # is one tile. For example, the lines "XX", "# X" and
        // "X" give 3.
        return File.ReadAllLines(path).Where(l => !l.StartsWith("#")).Sum(l => l.Count(c => c == 'X'));
    }

    /// <summary>
    /// The preferences the host saved on quit.
    /// </summary>
    private static string Prefs(HostSession p_host, string p_data)
    {
        // The session has quit after this call, so no further commands can be sent on it.
        p_host.Finish("quit\n");
        return File.ReadAllText(Path.Combine(p_data, "PlayerPrefs.txt"));
    }

    [Fact]
    public void StartLoadsTheThemeWithProgressCreatesThePlayersAndOpensTheThemeDialog()
    {
        string data = HostRun.NewDataFolder();
        try
        {
            using (HostSession host = new HostSession(null, data))
            {
                // Only five frames in, the loading panel is already showing a percentage.
                Assert.Matches(@"panel themeLoadingPanel alpha \S+\s+themeLoadingLabel: Loading \d+%", host.Send("frames 5"));
                string started = host.Send(START);
                Assert.Contains("Theme has finished being loaded correctly.", started);
                Assert.DoesNotContain("themeLoadingPanel", started);
                Assert.Contains("panel changeThemePanel alpha 1.00", started);
                Assert.DoesNotContain("Exception", started);
                string prefs = Prefs(host, data);
                // Start-up creates the four players Player_1 to Player_4 and saves each one under
                // its own key.
                for (int i = 1; i <= 4; i++)
                {
                    Assert.Contains("player_Player_" + i + "\tPlayer_" + i, prefs);
                }
            }
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void ChoosingAThemeLoadsItsFilesAndAtlasThenOpensTheLayoutDialog()
    {
        using (HostSession host = new HostSession())
        {
            host.Send(START);
            string loading = host.Send("send changeThemePanel OnButtonThemeHalloween\nframes 5");
            Assert.Contains("panel themeLoadingPanel", loading);
            string loaded = loading + host.Send("frames 200");
            // Each of these files appears in the output under the halloween folder, which shows it
            // was loaded from there.
            foreach (string file in new[] { "music_1.wav", "music_2.wav", "background_1.png", "background_fx_1.wav", "tiles_diffuse.png" })
            {
                Assert.Contains("themes/halloween/" + file, loaded);
            }
            Assert.Contains("AssetBundle loaded from: ", loaded);
            Assert.Contains("themes/halloween/ui_atlas.bundle", loaded);
            Assert.Contains("Theme has finished being loaded correctly.", loaded);
            Assert.DoesNotContain("expected UI_ATLAS", loaded);
            // From the last Toolbar dump onwards the theme panel no longer appears, so it closed
            // once the theme finished loading.
            Assert.DoesNotContain("changeThemePanel", loaded.Substring(loaded.LastIndexOf("panel Toolbar")));
            Assert.Contains("panel changeLayoutPanel alpha 1.00", loaded);
        }
    }

    [Fact]
    public void ChoosingALayoutStartsAGameOnItAndStoresItAsTheLastPlayed()
    {
        string data = HostRun.NewDataFolder();
        try
        {
            using (HostSession host = new HostSession(null, data))
            {
                host.Send(START + "\nsend changeThemePanel OnButtonThemeHalloween\nframes 200");
                // The layout panel no longer appears, so the choice started a game rather than
                // leaving the dialog open.
                Assert.DoesNotContain("changeLayoutPanel", host.Send("send changeLayoutPanel OnButtonLayout2\nframes 30"));
                Assert.Equal(LayoutSize("halloween", "grave"), TileCount(host));
                string prefs = Prefs(host, data);
                Assert.Contains("currentTheme\thalloween", prefs);
                // The second layout button stores index 1, so the stored index counts from zero;
                // the name stored for it is grave.
                Assert.Contains("lastLayoutPlayedIndex\t1", prefs);
                Assert.Contains("lastLayoutPlayedName\tgrave", prefs);
            }
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    /// <summary>
    /// A damaged install: the host runs from a copy of its folder (with the two themes it loads)
    /// whose halloween description is no theme description, halloween being the stored current
    /// theme. The install's description is read first: a theme folder in the data folder comes later.
    /// </summary>
    [Fact]
    public void InvalidDescriptionOfTheCurrentThemeFailsItsLoadAndTheDefaultThemeIsLoaded()
    {
        string copy = HostRun.NewDataFolder();
        string data = HostRun.NewDataFolder();
        try
        {
            string bin = AppContext.BaseDirectory;
            // The copy holds only the host, the game's assemblies, Resources and the asian and
            // halloween themes, so no other theme can answer.
            List<string> files = Directory.GetFiles(bin).Where(f => Regex.IsMatch(Path.GetFileName(f), @"^(host\.|Mahjong\.dll|UnityEngine\.dll|NGUI\.dll)")).ToList();
            foreach (string folder in new[] { "Resources", "StreamingAssets/themes/asian", "StreamingAssets/themes/halloween" })
            {
                files.AddRange(Directory.GetFiles(Path.Combine(bin, folder), "*", SearchOption.AllDirectories));
            }
            foreach (string file in files)
            {
                string target = Path.Combine(copy, Path.GetRelativePath(bin, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            // An empty description object lacks every required field, so halloween's description
            // cannot be used.
            File.WriteAllText(Path.Combine(copy, "StreamingAssets", "themes", "halloween", "theme_halloween_description.json"), "{\"theme description\": {}}");
            // With halloween stored as the current theme, start-up tries halloween first.
            File.WriteAllText(Path.Combine(data, "PlayerPrefs.txt"), "s\tcurrentTheme\thalloween\n");

            // The process runs from the copy, so it reads the damaged description, while
            // MAHJONG_DATA points it at the prepared preferences.
            ProcessStartInfo start = new ProcessStartInfo("dotnet", new[] { Path.Combine(copy, "host.dll") });
            start.Environment["MAHJONG_DATA"] = data;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            using (Process host = Process.Start(start))
            {
                host.StandardInput.Write(START + "\nshow\nquit\n");
                // Closing standard input marks the end of the script for the host.
                host.StandardInput.Close();
                // The output is read to the end before WaitForExit, so a full output pipe cannot
                // block the host while the test waits.
                string output = host.StandardOutput.ReadToEnd();
                host.WaitForExit();

                // With Singleline, the pattern checks the order: halloween's failure first, then
                // the asian atlas loaded, then the finished load, and last the theme dialog.
                Assert.Matches(new Regex(@"BuildThemeStructureFromFile failed.*Failure while loading theme\..*themes/asian/ui_atlas\.bundle"
                    + @".*Theme has finished being loaded correctly\..*panel changeThemePanel alpha 1\.00", RegexOptions.Singleline), output);
            }
        }
        finally
        {
            Directory.Delete(copy, true);
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void QuitDialogChangeThemeAndChangeLayoutReachTheDialogsAndStartTheGames()
    {
        string data = HostRun.NewDataFolder();
        try
        {
            using (HostSession host = new HostSession(null, data))
            {
                host.Send(FIRST_GAME + "\nsend Toolbar OpenQuitGameDialog\nframes 30");
                // The quit dialog's change-theme button leads to the theme dialog. Choosing the
                // future theme then opens the layout dialog.
                Assert.Contains("panel changeThemePanel alpha 1.00", host.Send("send quitGamePanel OnChangeTheme\nframes 30"));
                Assert.Contains("panel changeLayoutPanel alpha 1.00", host.Send("send changeThemePanel OnButtonThemeFuture\nframes 200"));
                host.Send("send changeLayoutPanel OnButtonLayout1\nframes 30\nsend Toolbar OpenQuitGameDialog\nframes 30");
                // From a running future game, the quit dialog's change-layout button opens the
                // layout dialog directly, and the third layout, city, fills the board.
                Assert.Contains("panel changeLayoutPanel alpha 1.00", host.Send("send quitGamePanel OnChangeLayout\nframes 30"));
                host.Send("send changeLayoutPanel OnButtonLayout3\nframes 30");
                Assert.Equal(LayoutSize("future", "city"), TileCount(host));
                string prefs = Prefs(host, data);
                Assert.Contains("currentTheme\tfuture", prefs);
                Assert.Contains("lastLayoutPlayedName\tcity", prefs);
            }
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    /// <summary>
    /// Games on the 36-tile first layout only: WinGame clears boards of at most 64 tiles.
    /// </summary>
    [Fact]
    public void WinDialogReachesTheLayoutAndThemeDialogsAndPlaysTheNextLayoutNotWon()
    {
        using (HostSession host = new HostSession())
        {
            host.Send(FIRST_GAME);
            // The win panel is printed in the frames after the win, so the two outputs are
            // searched together.
            Assert.Contains("panel winPanel", host.WinGame() + host.Send("frames 30"));
            // The select-layout button on the win dialog leads to the layout dialog, and the first
            // asian layout, pagoda, is played again.
            Assert.Contains("panel changeLayoutPanel alpha 1.00", host.Send("send winPanel OnButtonSelectLayout\nframes 30"));
            host.Send("send changeLayoutPanel OnButtonLayout1\nframes 30");
            Assert.Equal(LayoutSize("asian", "pagoda"), TileCount(host));

            host.WinGame();
            // Frames first let the win dialog open, then its change-theme button leads to the
            // theme dialog.
            Assert.Contains("panel changeThemePanel alpha 1.00", host.Send("frames 30\nsend winPanel OnButtonChangeTheme\nframes 30"));
            host.Send("send changeThemePanel OnButtonThemeAsian\nframes 200\nsend changeLayoutPanel OnButtonLayout1\nframes 30");

            host.WinGame();
            // With pagoda won, play-next picks temple, the next layout, and starts it without
            // leaving the win panel open.
            Assert.DoesNotContain("winPanel", host.Send("frames 30\nsend winPanel OnButtonPlayNextAuto\nframes 30"));
            Assert.Equal(LayoutSize("asian", "temple"), TileCount(host));
        }
    }

    [Fact]
    public void ChoosingAPlayerNameInTheThemeDialogMakesThatPlayerCurrent()
    {
        using (HostSession host = new HostSession())
        {
            host.Send(START);
            // Picking a name in the theme dialog's player list makes that player current, as the
            // player dialog then shows.
            string shown = host.Send("send changeThemePanel OnSelectionChange Player_3\nsend Toolbar OpenChangePlayerDialog\nframes 30");
            Assert.Contains("labelPlayerName: Player_3", shown);
        }
    }
}
