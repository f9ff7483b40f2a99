using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Rules of the board (layout text, free tiles, matching, deals, undo, advice, shadows), of the
/// scoring, shuffles and clock of a game, and of the message queue, by direct calls.
/// </summary>
[Collection("Engine")]
public class BoardTests
{
    // Five tiles in a row and one on level 1 lying across tiles 1 and 2: free are 0, 4 and 5.
    private const string BRIDGE = "# bridge\nX.X.X.X.X\n.\n-\n...X\n.\n";

    // Eight tiles with both sides open.
    private const string SPACED = "X..X..X..X..X..X..X..X\n.\n";

    private static MahjongGrid Build(string p_description, int p_seed)
    {
        MahjongLayout layout = new MahjongLayout();
        Assert.True(layout.loadFromStringDescription(p_description));
        MahjongGrid grid = new MahjongGrid(false);
        grid.buildFromModel(layout, p_seed);
        return grid;
    }

    private static string Shipped(string p_theme, string p_layout)
    {
        return File.ReadAllText(Path.Combine(UnityEngine.Application.streamingAssetsPath, "themes", p_theme, p_layout + ".txt"));
    }

    /// <summary>
    /// One frame of 0.1 s with the cursor on the tile (-1: on no tile), as the input code calls it.
    /// </summary>
    private static int Update(MahjongGrid p_grid, int p_tile, bool p_isClick)
    {
        int x = p_tile < 0 ? 0 : p_grid.getXOfTileAt(p_tile);
        int y = p_tile < 0 ? 0 : p_grid.getYOfTileAt(p_tile);
        return p_grid.commandUpdateMahjongState(0.1f, p_isClick, x, y, 0.75f, 100000f, 0.5f, 100000f, 0.5f, 0.6f, 0.4f, 0.4f, true);
    }

    private static bool Match(MahjongGrid p_grid, int a, int b)
    {
        int type = p_grid.getTypeOfTileAt(a);
        return type == p_grid.getTypeOfTileAt(b) && (type == 5 || type == 7 || p_grid.getValueOfTileAt(a) == p_grid.getValueOfTileAt(b));
    }

    private static int[] Faces(MahjongGrid p_grid)
    {
        return Enumerable.Range(0, p_grid.getCountOfTiles()).Select(i => p_grid.isTileAssociated(i) ? 0 : p_grid.getTypeOfTileAt(i) * 10 + p_grid.getValueOfTileAt(i)).ToArray();
    }

    [Fact]
    public void LayoutTextIsParsedAndBadTextIsRefusedKeepingThePreviousLayout()
    {
        MahjongLayout layout = new MahjongLayout();
        Assert.True(layout.loadFromStringDescription(BRIDGE.Replace("\n", "\r\n")));
        Assert.True(layout.loadFromStringDescription(BRIDGE));
        Assert.Equal(6, layout.tiles.Count);
        Assert.Equal(new[] { 8, 0, 0 }, layout.tiles[4]);
        Assert.Equal(new[] { 3, 0, 1 }, layout.tiles[5]);
        Assert.Equal(2811486919L, layout.computeCRC());

        string tooMany = string.Join("\n.\n", Enumerable.Repeat("X.X", 73));
        foreach (string bad in new[] { "X.X.Y", "X.X.X", "XX", "X.\n.X", tooMany, "" })
        {
            Assert.False(layout.loadFromStringDescription(bad));
        }
        Assert.Equal(6, layout.tiles.Count);
        Assert.Equal(2811486919L, layout.computeCRC());
    }

    [Fact]
    public void OnlyFreeTilesAreHoveredAndSelectedAndABlockedClickIsReported()
    {
        MahjongGrid grid = Build(BRIDGE, 7);
        Assert.Equal(new[] { 4, 1, 1 }, new[] { grid.getXOfTileAt(5), grid.getYOfTileAt(5), grid.getZOfTileAt(5) });

        foreach (int blocked in new[] { 1, 2, 3 })
        {
            Assert.Equal(16, Update(grid, blocked, true));
            Assert.Equal(blocked, grid.getResultTile1());
            Assert.False(grid.isTilePartiallySelected(blocked));
        }
        foreach (int free in new[] { 0, 4, 5 })
        {
            Assert.Equal(1 | 2, Update(grid, free, true));
            Assert.True(grid.isTileFullySelected(free));
            Assert.Equal(0, Update(grid, free, true));
            Assert.False(grid.isTileFullySelected(free));
        }

        // The hover time grows while it holds, then counts down from the off-time.
        Update(grid, -1, false);
        Assert.Equal(1, Update(grid, 5, false));
        Update(grid, 5, false);
        Assert.Equal(0.1f, grid.getPartiallySelectedTimeOfTile(5), 3);
        Update(grid, -1, false);
        Assert.False(grid.isTilePartiallySelected(5));
        Assert.Equal(0.5f, grid.getPartiallySelectedTimeOfTile(5), 3);
        Update(grid, -1, false);
        Assert.Equal(0.4f, grid.getPartiallySelectedTimeOfTile(5), 3);
    }

    [Fact]
    public void MatchingPairIsRemovedOtherPairIsReportedAndUndoPutsItBack()
    {
        MahjongGrid grid = Build(SPACED, 3);
        List<int[]> matching = new List<int[]>(), other = new List<int[]>();
        for (int i = 0; i < 8; ++i)
            for (int j = i + 1; j < 8; ++j)
                (Match(grid, i, j) ? matching : other).Add(new[] { i, j });
        int a = matching[0][0], b = matching[0][1], c = other[0][0], d = other[0][1];

        Update(grid, c, true);
        Assert.Equal(8 | 2, Update(grid, d, true) & 14);
        Assert.Equal(new[] { d, c }, new[] { grid.getResultTile1(), grid.getResultTile2() });
        Update(grid, d, true);

        grid.popShadowModelHasBeenUpdated();
        Update(grid, a, true);
        Assert.Equal(4, Update(grid, b, true) & 14);
        Assert.Equal(new[] { a, b }, new[] { grid.getResultTile1(), grid.getResultTile2() });
        Assert.True(grid.isTileAssociated(a) && grid.isTileAssociated(b));
        Assert.Equal(6, grid.commandGetCountOfRestingTiles());
        Assert.True(grid.popShadowModelHasBeenUpdated());
        Assert.False(grid.popShadowModelHasBeenUpdated());

        Assert.True(grid.commandUnveilOneStepBackInHistory());
        Assert.Equal(new[] { a, b }, new[] { grid.resultLastUndoTile1, grid.resultLastUndoTile2 });
        Assert.False(grid.isTileAssociated(a) || grid.isTileAssociated(b));
        Assert.Equal(8, grid.commandGetCountOfRestingTiles());
        Assert.True(grid.popShadowModelHasBeenUpdated());
        Assert.False(grid.commandUnveilOneStepBackInHistory());
    }

    [Fact]
    public void AdviceCountsMatchingFreePairsAndMarksAnotherOneOnEachCall()
    {
        MahjongGrid grid = Build(SPACED, 5);
        int pairs = Enumerable.Range(0, 8).Sum(i => Enumerable.Range(i + 1, 7 - i).Count(j => Match(grid, i, j)));

        Assert.Equal(pairs, grid.commandAddNewAdvices(false));
        Assert.DoesNotContain(Enumerable.Range(0, 8), grid.isTileAdvice);

        grid.commandAddNewAdvices(true);
        int[] first = { grid.resultLastAdviceTile1, grid.resultLastAdviceTile2 };
        grid.commandAddNewAdvices(true);
        int[] second = { grid.resultLastAdviceTile1, grid.resultLastAdviceTile2 };
        Assert.NotEqual(first, second);
        Assert.True(Match(grid, second[0], second[1]));
        Assert.Equal(second, Enumerable.Range(0, 8).Where(grid.isTileAdvice).ToArray());

        Update(grid, second[0], true);
        Update(grid, second[1], true);
        Assert.DoesNotContain(Enumerable.Range(0, 8), grid.isTileAdvice);
    }

    [Fact]
    public void DealsAndShufflesAreSolvableAndReplayable()
    {
        // The whole tile set: every face has four matching tiles, the type 5 ones included.
        MahjongGrid full = Build(Shipped("asian", "dragon"), 11);
        Assert.All(Enumerable.Range(0, 144), i => Assert.Equal(4, full.commandGetCountOfRestingTiles(i)));
        Assert.Equal(Faces(full), Faces(Build(Shipped("asian", "dragon"), 11)));

        foreach (string[] shipped in new[] { new[] { "asian", "dragon" }, new[] { "halloween", "castle" }, new[] { "future", "station" }, new[] { "easter", "egg" } })
        {
            MahjongGrid grid = Build(Shipped(shipped[0], shipped[1]), 11);
            for (int k = 0; k < 6; ++k)
                Assert.True(grid.commandServerAssociateNextMahjongAdvice());

            int[] before = Faces(grid);
            Assert.True(grid.commandGenerateNewGame(true, grid.getSeed()));
            Assert.NotEqual(before, Faces(grid));
            Assert.Equal(before.OrderBy(f => f), Faces(grid).OrderBy(f => f));
            Assert.Equal(before.Select(f => f == 0), Faces(grid).Select(f => f == 0));

            while (grid.commandServerAssociateNextMahjongAdvice()) { }
            Assert.Equal(0, grid.commandGetCountOfRestingTiles());
        }

        // Two stacked tiles: the lower one is never free, so no deal can be solved.
        MahjongGrid stack = Build("X\n.\n-\nX\n.\n", 1);
        Assert.False(stack.commandGenerateNewGame(true, 1));
        Assert.False(stack.commandServerAssociateNextMahjongAdvice());
    }

    [Fact]
    public void ShadowMaskTellsWhichQuadrantsTheLevelAboveShades()
    {
        // A tile lying across the right half of tile 0 and the left half of tile 1.
        MahjongGrid across = Build("X.X...X\n.\n-\n.X\n.\n", 1);
        Assert.Equal(new[] { 0, 0x0501, 0, 0 }, Enumerable.Range(0, 4).Select(across.getShadowMasks).ToArray());

        // A tile lying across the lower half of tile 0 and the upper half of tile 2.
        MahjongGrid below = Build("X....X\n.\nX\n.\n-\n.\nX\n.\n", 1);
        Assert.Equal(new[] { 0, 0, 0x2600, 0 }, Enumerable.Range(0, 4).Select(below.getShadowMasks).ToArray());

        // 72 tiles, each with a tile across its upper-left quadrant: 216 quads, the mesh holds 200.
        string rows = string.Concat(Enumerable.Repeat(".X...X...X...X...X...X...X...X...X\n.\n.\n.\n", 8));
        NewGame();
        MahjongManager.Instance.mahjongGrid = Build("\n" + rows + "-\n" + rows.Replace(".X", "X."), 1);
        MessageDispatcher.Instance.postMessage(MessageComputeNewGameShadows.Create());
        MessageDispatcher.Instance.dispatchMessages();
        int[] triangles = UnityEngine.Engine.AllGameObjects.First(go => go.name == "Static shadows").GetComponent<UnityEngine.MeshFilter>().mesh.triangles;
        Assert.Equal(200, Enumerable.Range(0, triangles.Length / 6).Count(q => triangles[6 * q] != triangles[6 * q + 1]));
        NewGame();
    }

    /// <summary>
    /// A new game of the current layout in the scene the in-process tests share; returns its
    /// game management.
    /// </summary>
    private static MahjongManagementBehaviour NewGame()
    {
        MahjongManagementBehaviour management = ToolbarScene.Objects.First(go => go.name == "Global").GetComponent<MahjongManagementBehaviour>();
        MessageDispatcher.Instance.postMessage(MessageCreateNewGameFromCurrentLayout.Create(11));
        MessageDispatcher.Instance.dispatchMessages();
        return management;
    }

    /// <summary>
    /// The score of a new game of the whole tile set after a pair of each face { type, value }
    /// (value 0: any) in turn; then a new game of the scene's layout again.
    /// </summary>
    private static int Score(params int[][] p_faces)
    {
        NewGame();
        MahjongGrid grid = Build(Shipped("asian", "dragon"), 11);
        MahjongManager.Instance.mahjongGrid = grid;
        List<int> unused = Enumerable.Range(0, 144).ToList();
        foreach (int[] face in p_faces)
        {
            int[] pair = unused.Where(i => grid.getTypeOfTileAt(i) == face[0] && (face[1] == 0 || grid.getValueOfTileAt(i) == face[1])).Take(2).ToArray();
            unused.RemoveAll(pair.Contains);
            MessageDispatcher.Instance.postMessage(MessageMahjongEventNewAssociation.Create(pair[0], pair[1]));
            MessageDispatcher.Instance.dispatchMessages();
        }
        int score = MahjongManager.Instance.GetCurrentScore();
        NewGame();
        return score;
    }

    [Fact]
    public void PairsScoreTwoWhileTheComboGoesOnAndTheComboIsScoredWhenAPairBreaksIt()
    {
        // Rising values: pairs * 3^pairs within one type, pairs * 2^pairs across types.
        Assert.Equal(2 + 2 + 2 + 81, Score(new[] { 1, 3 }, new[] { 1, 4 }, new[] { 1, 5 }, new[] { 2, 9 }));
        Assert.Equal(2 + 2 + 2 + 24, Score(new[] { 1, 3 }, new[] { 2, 4 }, new[] { 3, 5 }, new[] { 2, 9 }));
        // Two pairs of one kind: type 5 3000, type 6 1000 with equal values else 500.
        Assert.Equal(2 + 2 + 3000, Score(new[] { 5, 0 }, new[] { 5, 0 }, new[] { 1, 1 }));
        Assert.Equal(2 + 2 + 1000, Score(new[] { 6, 2 }, new[] { 6, 2 }, new[] { 1, 1 }));
        Assert.Equal(2 + 2 + 500, Score(new[] { 6, 1 }, new[] { 6, 2 }, new[] { 1, 1 }));
        // Standard tiles of one value: 3, and a third pair starts a new combo.
        Assert.Equal(2 + 2 + 3 + 2, Score(new[] { 1, 5 }, new[] { 2, 5 }, new[] { 3, 5 }, new[] { 1, 1 }));

        // A new game starts with no combo: the last game's is not scored by its first pair.
        Score(new[] { 1, 3 }, new[] { 1, 4 });
        Assert.Equal(2, Score(new[] { 2, 9 }));
    }

    [Fact]
    public void ANewGameAllowsTenShufflesInNoviceOneInNormalNoneInExpert()
    {
        try
        {
            foreach (StatisticEntry.Difficulty difficulty in new[] { StatisticEntry.Difficulty.DIFFICULTY_NOVICE, StatisticEntry.Difficulty.DIFFICULTY_NORMAL, StatisticEntry.Difficulty.DIFFICULTY_EXPERT })
            {
                UnityEngine.PlayerPrefs.SetInt("currentDifficulty", (int)difficulty);
                Assert.Equal(new[] { 10, 1, 0 }[(int)difficulty], NewGame().countOfShuffles);
            }
        }
        finally
        {
            UnityEngine.PlayerPrefs.SetInt("currentDifficulty", (int)StatisticEntry.Difficulty.DIFFICULTY_NORMAL);
            NewGame();
        }
    }

    /// <summary>
    /// The game clock after p_frames frames.
    /// </summary>
    private static float Clock(int p_frames)
    {
        for (int i = 0; i < p_frames; i++)
        {
            UnityEngine.Engine.Frame();
        }
        MahjongManager.Instance.UpdateTime();
        return MahjongManager.Instance.GetCurrentTime();
    }

    [Fact]
    public void ClockStartsAtTheFirstPairAndStandsStillWhilePaused()
    {
        MahjongManager manager = MahjongManager.Instance;
        Clock(1);
        manager.ResetTime();
        Assert.Equal(0f, Clock(30), 3);
        manager.PauseTime(false);
        Assert.Equal(1f, Clock(30), 3);
        manager.PauseTime(true);
        Assert.Equal(1f, Clock(60), 3);
        manager.PauseTime(true);
        Assert.Equal(1f, Clock(30), 3);
        manager.PauseTime(false);
        Assert.Equal(2f, Clock(30), 3);
    }

    private class Ping : IMessage { public int n; }
    private class Pong : Ping { }

    private class Recorder : IMessageObserver
    {
        public List<int> seen = new List<int>();

        public void OnMessage(IMessage p_msg)
        {
            Ping ping = (Ping)p_msg;
            seen.Add(ping.n);
            if (ping.n == 1)
                MessageDispatcher.Instance.postMessage(new Ping { n = 3 });
        }
    }

    [Fact]
    public void DispatcherDeliversQueuedMessagesInOrderToTheirExactTypeOnly()
    {
        Recorder recorder = new Recorder();
        MessageDispatcher.Instance.attachObserver(recorder, typeof(Ping));
        MessageDispatcher.Instance.postMessage(new Ping { n = 1 });
        MessageDispatcher.Instance.postMessage(new Pong { n = 9 });
        MessageDispatcher.Instance.postMessage(new Ping { n = 2 });
        Assert.Empty(recorder.seen);

        MessageDispatcher.Instance.dispatchMessages();
        Assert.Equal(new[] { 1, 2, 3 }, recorder.seen);
    }
}
