/*
 * Runs the game's toolbar, dialogs and their effects as a player would, in two ways.
 * ToolbarJobTests sends command scripts to a HostSession and checks the panel, board and
 * bottom-line text it prints back. ToolbarSceneTests works in this process on the scene that
 * ToolbarScene builds once, calling components directly and reading messages, audio sources and
 * particles that the printout does not show. ToolbarScene's build uses ToolbarSceneTests.Frames to
 * step the engine. Every scene test shares that one scene, so each one starts with NewGame to
 * close dialogs and deal again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The toolbar and its dialogs run as a user would, through the host.
/// </summary>
public class ToolbarJobTests
{
    /// <summary>
    /// A command script: 300 frames, pick the asian theme, 200 frames, pick the first layout, then
    /// 30 frames. ToolbarScene follows the same steps in process.
    /// </summary>
    private const string FIRST_GAME = "frames 300\nsend changeThemePanel OnButtonThemeAsian\nframes 200\nsend changeLayoutPanel OnButtonLayout1\nframes 30";

    private static string Board(HostSession p_host)
    {
        // Keeps only the "tile N type N value N" lines of the board dump, in order, so two deals
        // compare equal exactly when every tile's number, type and value match.
        return string.Join("\n", Regex.Matches(p_host.Send("board"), @"tile \d+ type \d+ value \d+").Select(m => m.Value));
    }

    /// <summary>
    /// New game and replay each ask first, the side panels open and close, Escape toggles the quit
    /// dialog, and the toolbar's alpha goes up on hover and falls back later.
    /// </summary>
    [Fact]
    public void ToolbarButtonsAskThenActAndTheBarFadesInAndBack()
    {
        using (HostSession host = new HostSession())
        {
            host.Send(FIRST_GAME);
            string deal = Board(host);
            string asked = host.Send("send Toolbar OnButtonStartNewGame\nframes 10");
            // Line endings are normalised so that the multi-line expectation matches on any
            // platform.
            Assert.Contains("panel messageBoxPanel alpha 1.00\n  title: Question\n  body: Start a new game?", asked.Replace("\r", ""));
            Assert.DoesNotContain("messageBoxPanel", host.Send("press noButton\nframes 10"));
            // Answering no leaves the deal exactly as it was.
            Assert.Equal(deal, Board(host));
            host.Send("send Toolbar OnButtonStartNewGame\nframes 10\npress okButton\nframes 10");
            string newDeal = Board(host);
            Assert.NotEqual(deal, newDeal);
            // Replay deals the same tiles again, so the board equals newDeal rather than showing a
            // third deal.
            host.Send("send Toolbar OnButtonReplay\nframes 10\npress okButton\nframes 10");
            Assert.Equal(newDeal, Board(host));

            Assert.Contains("panel pausePanel alpha 1.00", host.Send("send Toolbar OnButtonPause\nframes 10"));
            Assert.DoesNotContain("pausePanel", host.Send("send Toolbar OnDisablePause\nframes 10"));
            // Asking for advice costs 5 points, and the combo label shows this within 5 frames.
            Assert.Contains("comboLabel: Penalty -5", host.Send("send Toolbar OnButtonAdvice\nframes 5"));
            Assert.Contains("panel scorePanel alpha 1.00", host.Send("send Toolbar OnButtonShowStats\nframes 10"));
            Assert.DoesNotContain("scorePanel", host.Send("send scorePanel CloseDialog\nframes 10"));
            // With no dialog open, Escape opens the quit dialog, and a second Escape closes it
            // again.
            Assert.Contains("panel quitGamePanel alpha 1.00", host.Send("frames 40\nkey Escape\nframes 10"));
            Assert.DoesNotContain("quitGamePanel", host.Send("key Escape\nframes 10"));

            // Hovering brings the toolbar to full alpha, and 40 frames without hover bring it back
            // to 0.80.
            Assert.Contains("panel Toolbar alpha 1.00", host.Send("frames 40\nsend Toolbar OnMouseOverToolbar\nframes 10"));
            Assert.Contains("panel Toolbar alpha 0.80", host.Send("frames 40"));
        }
    }

    [Fact]
    public void ServerNoticesShowNewestLastAndFadeOut()
    {
        // Port 0 lets the system pick a free loopback port. Stopping the listener leaves nothing
        // there, so the game's connection is refused.
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        int port = ((IPEndPoint)closed.LocalEndpoint).Port;
        closed.Stop();
        using (HostSession host = new HostSession("http://localhost:" + port + "/"))
        {
            host.Send(FIRST_GAME);
            // Winning makes the game post its statistics to the address with nothing listening.
            host.WinGame();
            // The refusal arrives in real time; the notice then lasts 6 s of game time.
            Assert.Contains("bottom line: No connection: your statistics will be sent later.", host.Send("wait 1"));
            // If frames run at 30 a second, as the music test also assumes, 120 frames are 4 s,
            // which is still inside the notice's 6 s.
            Assert.Contains("bottom line: No connection", host.Send("frames 120"));
            // 90 more frames make 210 in all, about 7 s, so the bottom line is now empty. Its
            // label is followed directly by the newline.
            Assert.Contains("bottom line: \n", host.Send("frames 90").Replace("\r", ""));
        }
    }

    [Fact]
    public void EscClosesTheQuitDialogOnceShownAndQuitOpensTheWebsiteWhenUnregistered()
    {
        using (HostSession host = new HostSession())
        {
            host.Send(FIRST_GAME);
            // Escape only 2 frames after opening does not close the dialog, so the panel is still
            // listed.
            Assert.Contains("panel quitGamePanel", host.Send("send Toolbar OpenQuitGameDialog\nframes 2\nkey Escape\nframes 2"));
            // After 20 frames, the same Escape does close it.
            Assert.DoesNotContain("panel quitGamePanel", host.Send("frames 20\nkey Escape\nframes 10"));
            string quit = host.Send("send Toolbar OpenQuitGameDialog\nframes 20\nsend quitGamePanel OnQuitGame\nframes 5");
            // Quitting from the dialog prints an OpenURL line with the game's information address.
            Assert.Contains("OpenURL: " + GlobalUtils.WEBSITE_ADDRESS_FOR_INFORMATIONS, quit);
        }
    }

    [Fact]
    public void DigitButtonsBuildACodeOfAtMostSixteenDigitsAndResetClearsIt()
    {
        using (HostSession host = new HostSession())
        {
            host.Send("send Toolbar ShowCreditsDialog\nframes 10");
            // Nine rounds of 1 then 2 make 18 presses. Only the first 16 digits are kept, so the
            // last 1 and 2 are dropped.
            string digits = string.Concat(Enumerable.Repeat("send creditsPanel OnButton1\nsend creditsPanel OnButton2\n", 9));
            Assert.Contains("labelCode: 1212121212121212\n", host.Send(digits).Replace("\r", ""));
            // Reset empties the code, so the label is followed directly by the newline.
            Assert.Contains("labelCode: \n", host.Send("send creditsPanel OnButtonReset").Replace("\r", ""));
        }
    }
}

/// <summary>
/// The whole scene with the asian theme and its first layout, built once in this process: the
/// game's singletons are process-wide, so every test that runs frames in this process uses it.
/// </summary>
public class ToolbarScene
{
    /// <summary>
    /// Null until Objects is first read, then shared by every instance and every test class in the
    /// process.
    /// </summary>
    private static List<GameObject> built;

    /// <summary>
    /// Reading Objects here means that xunit's fixture construction triggers the one-time build.
    /// </summary>
    public readonly List<GameObject> objects = Objects;

    public static List<GameObject> Objects
    {
        get
        {
            if (built == null)
            {
                // An existing data folder is kept, because WebStatsTests may have set one already.
                // Otherwise, a new one keeps player data apart from the user's.
                if (Environment.GetEnvironmentVariable("MAHJONG_DATA") == null)
                {
                    Environment.SetEnvironmentVariable("MAHJONG_DATA", HostRun.NewDataFolder());
                }
                Engine.LoadScene(Scene.Build);
                // ToList takes a snapshot of the objects right after loading. Objects created
                // later by the theme or layout change are not in it, so Find cannot see them.
                built = Engine.AllGameObjects.ToList();
                // Runs frames through the scene test class's helper, because the build happens
                // before any test method runs.
                ToolbarSceneTests.Frames(300);
                built.First(go => go.name == "changeThemePanel").SendMessage("OnButtonThemeAsian");
                ToolbarSceneTests.Frames(200);
                // No frames are run after this; NewGame's 30 frames let the layout settle before
                // each test.
                built.First(go => go.name == "changeLayoutPanel").SendMessage("OnButtonLayout1");
            }
            return built;
        }
    }
}

/// <summary>
/// The jobs whose effect the host does not print (message box callbacks, tutorial buttons and
/// messages, audio sources, particles), on the scene built in this process.
/// </summary>
[Collection("Engine")]
public class ToolbarSceneTests : IClassFixture<ToolbarScene>
{
    private readonly List<GameObject> scene;

    /// <summary>
    /// Records each message it gets: a highlight message as "highlight True" or "highlight False",
    /// and anything else as "advice". It is attached only to advice and highlight types, so
    /// "advice" always means MessageShowSpecifiedGameAdvice.
    /// </summary>
    private class Recorder : IMessageObserver
    {
        public readonly List<string> seen = new List<string>();

        void IMessageObserver.OnMessage(IMessage p_msg)
        {
            MessageMahjongGameHighlightBorderTiles highlight = p_msg as MessageMahjongGameHighlightBorderTiles;
            seen.Add(highlight != null ? "highlight " + highlight.isHighlight : "advice");
        }
    }

    public ToolbarSceneTests(ToolbarScene p_scene)
    {
        scene = p_scene.objects;
    }

    private GameObject Find(string p_name)
    {
        return scene.First(go => go.name == p_name);
    }

    /// <summary>
    /// Steps the engine p_count times, one frame per call, with no real-time wait.
    /// </summary>
    internal static void Frames(int p_count)
    {
        for (int i = 0; i < p_count; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// No dialog open, on a new deal.
    /// </summary>
    private MainToolbarController NewGame()
    {
        MainToolbarController bar = Find("Toolbar").GetComponent<MainToolbarController>();
        // Any dialog left open by an earlier test on the shared scene is closed first.
        bar.CloseAllDialogs();
        MessageDispatcher.Instance.postMessage(MessageCreateNewGameFromCurrentLayout.Create(7));
        // 30 frames let the dispatcher deliver the new-game message and the board rebuild.
        Frames(30);
        return bar;
    }

    private void Click(int p_tile)
    {
        Camera camera = Find("GameCamera").GetComponent<Camera>();
        Matrix4x4 viewport = Matrix4x4.identity;
        // Maps clip space from -1..1 to pixels: x' = x*w/2 + w/2. With w = 800, x = 0 becomes 400
        // and x = 1 becomes 800.
        viewport.m00 = viewport.m03 = Screen.width / 2;
        viewport.m11 = viewport.m13 = Screen.height / 2;
        // World centre, then camera space, then clip space, then pixels; MultiplyPoint divides by
        // w for the perspective. The tile's cached centre must exist before clicking.
        Input.mousePosition = (viewport * (camera.projectionMatrix * camera.worldToCameraMatrix)).MultiplyPoint(MahjongManager.Instance.tilesWorldCenterCache[p_tile]);
        Input.PressMouseButton(0);
        // Two frames let the game read the press and react to it.
        Frames(2);
    }

    /// <summary>
    /// The next pair of the deal's solution, as the grid's own solver finds it, left on the board.
    /// </summary>
    private static int[] NextPair()
    {
        MahjongGrid grid = MahjongManager.Instance.mahjongGrid;
        grid.commandServerAssociateNextMahjongAdvice();
        // Stepping back one step in history puts back what the advice call did, so the pair can
        // still be clicked. Its tile numbers stay in the result fields.
        grid.commandUnveilOneStepBackInHistory();
        return new[] { grid.resultLastAdviceTile1, grid.resultLastAdviceTile2 };
    }

    private void PlayDownTo(int p_rest)
    {
        // Each pass removes one pair, 2 tiles. From 8 tiles, PlayDownTo(4) clicks two pairs and
        // then stops.
        while (MahjongManager.Instance.mahjongGrid.commandGetCountOfRestingTiles() > p_rest)
        {
            int[] pair = NextPair();
            Click(pair[0]);
            Click(pair[1]);
        }
        // 15 frames let the effects that follow the last pair start.
        Frames(15);
    }

    [Fact]
    public void MessageBoxShowsItsButtonsAndAnswersOnceWithThePressedOne()
    {
        MainToolbarController bar = NewGame();
        string[] buttons = { "okButton", "noButton", "okButtonMiddle", "cancelButtonMiddle" };
        List<bool> answers = new List<bool>();
        // Each line is the box type, the buttons that should be visible, the button to press, and
        // the answer expected.
        foreach (string line in new[] { "TYPE_QUESTION okButton,noButton okButton True", "TYPE_QUESTION okButton,noButton noButton False",
            "TYPE_INFO okButtonMiddle okButtonMiddle True", "TYPE_ALERT okButtonMiddle okButtonMiddle True",
            "TYPE_IN_PROGRESS cancelButtonMiddle cancelButtonMiddle False" })
        {
            string[] c = line.Split(' ');
            answers.Clear();
            bar.ShowMessageBox((MainToolbarController.MessageBoxType)Enum.Parse(typeof(MainToolbarController.MessageBoxType), c[0]), "dialog.title.info", answers.Add);
            Frames(10);
            // The visible buttons are joined in the fixed order of the buttons array, so order
            // matters in the expectation.
            Assert.Equal(c[1], string.Join(",", buttons.Where(b => Find(b).activeSelf)));
            GameObject button = Find(c[2]);
            UIEventListener.Get(button).onClick(button);
            // A second click on the same button must not give a second answer. Only one value is
            // expected below.
            UIEventListener.Get(button).onClick(button);
            Frames(10);
            Assert.Equal(new[] { bool.Parse(c[3]) }, answers);
            Assert.False(Find("messageBoxPanel").activeSelf);
        }

        // An answer that opens another box there: the other box answers to its own caller.
        foreach (string first in new[] { "okButton", "noButton" })
        {
            answers.Clear();
            // The first box's answer is ignored, and its callback opens an info box whose answer
            // goes to the answers list.
            bar.ShowMessageBox(MainToolbarController.MessageBoxType.TYPE_QUESTION, "dialog.title.info", a => bar.ShowMessageBox(MainToolbarController.MessageBoxType.TYPE_INFO, "dialog.title.info", answers.Add));
            Frames(10);
            foreach (string button in new[] { first, "okButtonMiddle" })
            {
                UIEventListener.Get(Find(button)).onClick(Find(button));
                Frames(10);
            }
            // Exactly one true shows that the inner box answered only its own caller. This holds
            // whether the outer box got yes or no.
            Assert.Equal(new[] { true }, answers);
        }
    }

    [Fact]
    public void TutorialPagesHideTheirEndButtonsAdviseOnPageTwoAndHighlightOnPageThree()
    {
        MainToolbarController bar = NewGame();
        Recorder recorder = new Recorder();
        // The recorder stays attached after this test.
        MessageDispatcher.Instance.attachObserver(recorder, typeof(MessageShowSpecifiedGameAdvice));
        MessageDispatcher.Instance.attachObserver(recorder, typeof(MessageMahjongGameHighlightBorderTiles));
        GameObject tutorial = Find("tutorialPanel");
        bar.OpenTutorialDialog();
        Frames(15);
        Assert.Equal("1/5", Find("labelPageIndicator").GetComponent<UILabel>().text);
        Assert.False(Find("buttonPrevious").activeSelf);
        Assert.True(Find("buttonNext").activeSelf);

        recorder.seen.Clear();
        tutorial.SendMessage("NextTutorialPage");
        Frames(170);
        // Page two first clears the highlight, then gives three advice messages within 170 frames.
        Assert.Equal(new[] { "highlight False", "advice", "advice", "advice" }, recorder.seen);

        recorder.seen.Clear();
        tutorial.SendMessage("NextTutorialPage");
        Frames(90);
        // Page three turns the border highlight on within 90 frames.
        Assert.Equal(new[] { "highlight True" }, recorder.seen);
        tutorial.SendMessage("NextTutorialPage");
        tutorial.SendMessage("NextTutorialPage");
        Frames(15);
        // Leaving page three turns the highlight off again.
        Assert.Equal("highlight False", recorder.seen.Last());
        Assert.Equal("5/5", Find("labelPageIndicator").GetComponent<UILabel>().text);
        Assert.True(Find("buttonPrevious").activeSelf);
        Assert.False(Find("buttonNext").activeSelf);
        // Closing the dialog keeps the tutorial from staying open into later tests.
        tutorial.SendMessage("CloseDialog");
    }

    [Fact]
    public void GameEventsPlayTheirThemeSoundsOnTheirSourcesAndMusicGoesOn()
    {
        NewGame();
        ThemeManager themes = ThemeManager.Instance;
        AudioSource music = Find("music").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        // The music is one of the theme's first two background tracks.
        Assert.Contains(music.clip, new[] { themes.GetThemeMusic(ThemeStructure.BACKGROUND_MUSIC_PREFIX + 1), themes.GetThemeMusic(ThemeStructure.BACKGROUND_MUSIC_PREFIX + 2) });
        // Runs past the end of the clip at 30 frames a second, plus 2. For a 90 s clip that is
        // 2702 frames, and the music must still be playing.
        Frames((int)(music.clip.length * 30) + 2);
        Assert.True(music.isPlaying);

        int[] pair = NextPair();
        Click(pair[0]);
        AudioSource over = Find("fxMOUSE_OVER_TILE_FX").GetComponent<AudioSource>();
        // The first click of a pair plays the mouse-over sound on its own source.
        Assert.True(over.isPlaying);
        Assert.Same(themes.GetThemeFx(ThemeStructure.GAMEEVENT_FX_TILE_MOUSE_OVER), over.clip);
        Click(pair[1]);
        AudioSource association = Find("fxTILE_ASSOCIATION_FX").GetComponent<AudioSource>();
        Assert.True(association.isPlaying);
        Assert.Same(themes.GetThemeFx(ThemeStructure.GAMEEVENT_FX_TILES_ASSOCIATION), association.clip);
        // Clearing the board wins the game.
        PlayDownTo(0);
        Assert.Same(themes.GetThemeFx(ThemeStructure.GAMEEVENT_FX_GAME_IS_WON), Find("fxSTANDARD_FX").GetComponent<AudioSource>().clip);

        // Background fx come every half to one and a half times the setting, here a second.
        AudioSource background = Find("fxBACKGROUND_FX").GetComponent<AudioSource>();
        GlobalAudioBehaviour audio = Find("Global").GetComponent<GlobalAudioBehaviour>();
        audio.TIME_BETWEEN_RANDOM_FX = 1.0f;
        List<int> plays = new List<int>();
        // Runs at most 3600 frames, 2 minutes at 30 a second, and stops at 10 plays.
        for (int i = 0; i < 3600 && plays.Count < 10; i++)
        {
            Engine.Frame();
            if (background.clip != null)
            {
                Assert.Same(themes.GetThemeFx(ThemeStructure.BACKGROUND_FX_PREFIX + 1), background.clip);
                plays.Add(i);
                // Clearing the clip means that the next non-null clip marks a new play.
                background.clip = null;
            }
        }
        // Raises the interval to 200 s so that the shared scene is not left with a one-second one.
        audio.TIME_BETWEEN_RANDOM_FX = 200.0f;
        Assert.Equal(10, plays.Count);
        // Half to one and a half seconds is 15 to 45 frames. The range allows 46 for rounding
        // between frame steps.
        Assert.All(plays.Zip(plays.Skip(1), (a, b) => b - a), gap => Assert.InRange(gap, 15, 46));
    }

    [Fact]
    public void FourTilesLeftShowTheBackdropTwoStartTheParticlesAndAButtonOrAWinHidesThem()
    {
        MainToolbarController bar = NewGame();
        GameObject backdrop = Find("backgroundForParticles");
        ParticleSystem particles = Find("particles_asian").GetComponent<ParticleSystem>();
        PlayDownTo(4);
        Assert.True(backdrop.activeSelf);
        Assert.Equal(1f, backdrop.GetComponent<UIPanel>().alpha);
        // At 4 tiles the backdrop shows at full alpha, but the particles are not both active and
        // emitting yet.
        Assert.False(particles.gameObject.activeSelf && particles.enableEmission);
        PlayDownTo(2);
        Assert.True(particles.gameObject.activeSelf && particles.enableEmission);

        // Undo puts a pair back, and this hides both the backdrop and the particles.
        bar.OnButtonUndo();
        Frames(15);
        Assert.False(particles.enableEmission);
        Assert.False(backdrop.activeSelf);

        PlayDownTo(2);
        Assert.True(particles.enableEmission);
        // Winning stops the emission and hides the backdrop.
        PlayDownTo(0);
        Assert.False(particles.enableEmission);
        Assert.False(backdrop.activeSelf);
    }
}
