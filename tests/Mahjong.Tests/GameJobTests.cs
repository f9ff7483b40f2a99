/*
 * Plays games through a host process and checks what it prints. Each test opens a HostSession,
 * sends FirstGame to deal a layout, and parses the `board` listing into Tile records keyed by tile
 * index. Free, Match and Pairs rebuild the board's rules from those coordinates, so the tests
 * choose their clicks without reading the host's state, and Play, DeadEnd and ShadowQuads build on
 * them. Each Send waits for its batch to finish, so every listing read belongs to the commands
 * just sent, and scores, labels and panels are checked as text in that same output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The jobs of a game, played through the host on the shipped layouts (deals are random, so the
/// tiles to click are found in what `board` lists).
/// </summary>
public class GameJobTests
{
    /// <summary>
    /// Ends with `board`, so the output of Send(FirstGame) can go straight to Board.
    /// </summary>
    private const string FirstGame = "frames 300\nsend changeThemePanel OnButtonThemeAsian\nframes 200\nsend changeLayoutPanel OnButtonLayout1\nframes 30\nboard";

    /// <summary>
    /// Shown holds the rest of the listing line, such as "hovered", "selected" or "advice", which
    /// the tests check by substring.
    /// </summary>
    private class Tile { public int Type, Value, X, Y, Z, ScreenX, ScreenY; public string Shown; }

    private static Dictionary<int, Tile> Board(string p_output)
    {
        // One match per listed tile; a line that does not fit the pattern is left out of the
        // dictionary, and a repeated index would make ToDictionary throw.
        return Regex.Matches(p_output, @"tile (\d+) type (\d+) value (\d+) x (\d+) y (\d+) z (\d+) screen (\S+) (\S+) ?(.*)").ToDictionary(
            m => int.Parse(m.Groups[1].Value),
            m => new Tile { Type = N(m, 2), Value = N(m, 3), X = N(m, 4), Y = N(m, 5), Z = N(m, 6), ScreenX = N(m, 7), ScreenY = N(m, 8), Shown = m.Groups[9].Value });
    }

    private static int N(Match p_match, int p_group) { return int.Parse(p_match.Groups[p_group].Value); }

    /// <summary>
    /// Takes the last "Score:" in the output, so a batch that prints the score several times yields
    /// its final value; with none, Last throws.
    /// </summary>
    private static int Score(string p_output) { return int.Parse(Regex.Matches(p_output, @"Score: (\d+)").Last().Groups[1].Value); }

    /// <summary>
    /// A tile is free when no tile lies on the level above within one step in x and y, and the
    /// same-level neighbours two steps to the left and to the right, in a row within one step, are
    /// not both present; e.g. a tile at x 4 with tiles at x 2 and x 6 on its level is blocked,
    /// while with only one of them it is free.
    /// </summary>
    private static bool Free(Dictionary<int, Tile> p_tiles, Tile t)
    {
        bool left = false, right = false;
        foreach (Tile u in p_tiles.Values.Where(u => u != t && Math.Abs(u.Y - t.Y) <= 1))
        {
            // One tile on top is enough to block, so the loop stops at once.
            if (u.Z == t.Z + 1 && Math.Abs(u.X - t.X) <= 1) return false;
            left |= u.Z == t.Z && u.X == t.X - 2;
            right |= u.Z == t.Z && u.X == t.X + 2;
        }
        return !left || !right;
    }

    /// <summary>
    /// The free pairs, matching ones or (p_isMatching false) others.
    /// </summary>
    private static List<int[]> Pairs(Dictionary<int, Tile> p_tiles, bool p_isMatching = true)
    {
        List<int> free = p_tiles.Keys.Where(i => Free(p_tiles, p_tiles[i])).ToList();
        // Free tiles are taken in listing order and each pair once, lower index first; Play takes
        // index 0 as the first pair.
        return (from a in free from b in free where a < b && Match(p_tiles[a], p_tiles[b]) == p_isMatching select new[] { a, b }).ToList();
    }

    /// <summary>
    /// Types 5 and 7 match any value within their type, as BoardTests.Match does.
    /// </summary>
    private static bool Match(Tile t, Tile u) { return t.Type == u.Type && (t.Value == u.Value || t.Type == 5 || t.Type == 7); }

    /// <summary>
    /// Plays the first free matching pair, p_count times; returns the last output (with `board`).
    /// </summary>
    private static string Play(HostSession p_host, string p_output, int p_count)
    {
        for (int k = 0; k < p_count; k++)
        {
            // Reads the pair from the latest listing each round, since the previous clicks removed
            // tiles; with no free matching pair the indexer throws.
            int[] pair = Pairs(Board(p_output))[0];
            p_output = p_host.Send("tile " + pair[0] + "\ntile " + pair[1] + "\nframes 2\nboard");
        }
        return p_output;
    }

    [Fact]
    public void HoveringAFreeTileShowsItsRestCountBadgeAfterASecond()
    {
        using (HostSession host = new HostSession())
        {
            Dictionary<int, Tile> tiles = Board(host.Send(FirstGame));
            int free = Pairs(tiles)[0][0];
            // 15 frames over the tile give only the hover; the badge shows after the further 30
            // frames.
            Assert.Equal("hovered", Board(host.Send("mouse " + tiles[free].ScreenX + " " + tiles[free].ScreenY + "\nframes 15\nboard"))[free].Shown);
            Assert.Equal("hovered badge", Board(host.Send("frames 30\nboard"))[free].Shown);
        }
    }

    [Fact]
    public void MatchingFreePairIsRemovedAndScoredOtherPairAndBlockedTileChangeNothing()
    {
        using (HostSession host = new HostSession())
        {
            string played = Play(host, host.Send(FirstGame), 1);
            // One matched pair leaves 34 of the 36 dealt tiles; a first pair scores 2 and opens
            // the combo at +2.
            Assert.Equal(34, Board(played).Count);
            Assert.Contains("scoreLabel: Score: 2", played);
            Assert.Contains("comboLabel: Combo +2", played);

            Dictionary<int, Tile> tiles = Board(played);
            int[] other = Pairs(tiles, false)[0];
            int blocked = tiles.Keys.First(i => !Free(tiles, tiles[i]));
            // The second click of the non-matching pair moves the selection to other[1] and the
            // blocked click leaves it there, so only that tile is selected and no tile is gone.
            string refused = host.Send("tile " + other[0] + "\ntile " + other[1] + "\ntile " + blocked + "\nframes 2\nboard");
            Assert.Equal(tiles.Keys, Board(refused).Keys);
            Assert.Equal(new[] { other[1] }, Board(refused).Where(t => t.Value.Shown.Contains("selected")).Select(t => t.Key));
            Assert.Equal(2, Score(refused));
        }
    }

    [Fact]
    public void UndoHalvesTheScoreAndPutsTheLastPairBack()
    {
        using (HostSession host = new HostSession())
        {
            string before = Play(host, host.Send(FirstGame), 1);
            string after = Play(host, before, 1);
            string undone = host.Send("send Toolbar OnButtonUndo\nframes 2\nboard");
            // The undone score keeps the rounded-up half: with 7 points, 7 - 7 / 2 = 4.
            Assert.Equal(Score(after) - Score(after) / 2, Score(undone));
            Assert.Equal(Board(before).Keys, Board(undone).Keys);
        }
    }

    [Fact]
    public void AdviceCostsFivePointsAndMarksAFreeMatchingPair()
    {
        using (HostSession host = new HostSession())
        {
            string played = Play(host, host.Send(FirstGame), 3);
            string advised = host.Send("send Toolbar OnButtonAdvice\nframes 2\nboard");
            Assert.Equal(Score(played) - 5, Score(advised));
            int[] marked = Board(advised).Where(t => t.Value.Shown.Contains("advice")).Select(t => t.Key).ToArray();
            // Marked tiles are collected in listing order and compared with pairs that list the
            // lower index first.
            Assert.Contains(Pairs(Board(advised)), pair => pair.SequenceEqual(marked));
        }
    }

    [Fact]
    public void PauseStopsTheClockAndTheClicks()
    {
        using (HostSession host = new HostSession())
        {
            Play(host, host.Send(FirstGame), 1);
            // Playing one pair first starts the clock, so the 60 frames move the time label before
            // the pause.
            string paused = host.Send("frames 60\nsend Toolbar OnButtonPause\nframes 2\nboard");
            Assert.Contains("panel pausePanel", paused);
            string time = Regex.Match(paused, "timeLabel: .*").Value;
            // While paused, clicks on a free matching pair remove nothing.
            Assert.Equal(Board(paused).Keys, Board(Play(host, paused, 1)).Keys);
            // The time label printed at the pause is printed again after 60 more frames, so the
            // clock stood still.
            Assert.Contains(time, host.Send("frames 60"));

            string resumed = host.Send("send Toolbar OnDisablePause\nframes 60\nboard");
            Assert.DoesNotContain(time, resumed);
            // After resuming, the same kind of click removes exactly one pair.
            Assert.Equal(Board(paused).Count - 2, Board(Play(host, resumed, 1)).Count);
        }
    }

    /// <summary>
    /// The clicks of a play that leaves tiles but no free matching pair, the one that leaves the
    /// most among random plays; null when none does.
    /// </summary>
    private static string DeadEnd(Dictionary<int, Tile> p_tiles)
    {
        // Seed 1 makes the 100 plays, and so the chosen clicks, the same for a given board.
        Random random = new Random(1);
        string best = null;
        int mostLeft = 0;
        for (int play = 0; play < 100; play++)
        {
            Dictionary<int, Tile> left = new Dictionary<int, Tile>(p_tiles);
            string clicks = "";
            // Each play removes random free matching pairs, by the test's own rules, until none is
            // left.
            for (List<int[]> pairs; (pairs = Pairs(left)).Count > 0; )
            {
                int[] pair = pairs[random.Next(pairs.Count)];
                left.Remove(pair[0]);
                left.Remove(pair[1]);
                clicks += "tile " + pair[0] + "\ntile " + pair[1] + "\n";
            }
            // Strictly more than the best so far: mostLeft starts at 0, so a play that clears the
            // board is never kept, and null means all 100 plays cleared it.
            if (left.Count > mostLeft)
            {
                best = clicks;
                mostLeft = left.Count;
            }
        }
        return best;
    }

    [Fact]
    public void WithoutPairsTheTilesAreShuffledOnceInNormalThenTheLostDialogOpens()
    {
        using (HostSession host = new HostSession())
        {
            string output = host.Send(FirstGame.Replace("Layout1", "Layout2"));
            // Up to 20 deals are tried; a deal counts only if it reaches a dead end both before
            // and after the shuffle.
            for (int game = 0; game < 20; game++)
            {
                // A deal without a dead end, or whose shuffled tiles have none, goes on to a new
                // game below.
                string first = DeadEnd(Board(output));
                if (first != null)
                {
                    // Reaching the first dead end makes the host shuffle, and the new faces must
                    // offer a free matching pair.
                    string shuffled = host.Send(first + "frames 2\nboard");
                    Assert.Contains("bottom line: No more moves: the tiles are shuffled.", shuffled);
                    Assert.NotEmpty(Pairs(Board(shuffled)));
                    string second = DeadEnd(Board(shuffled));
                    if (second != null)
                    {
                        Assert.Contains("recapText: No more moves on temple.", host.Send(second + "frames 30"));
                        return;
                    }
                }
                // The picking keeps its last tile hit while the mouse stays within 3 pixels, even
                // across deals: the mouse first passes over the new deal's top tile.
                Tile top = Board(host.Send("send Toolbar OnButtonStartNewGame\nframes 10\npress okButton\nframes 30\nboard")).Last().Value;
                output = host.Send("mouse " + top.ScreenX + " " + top.ScreenY + "\nboard");
            }
            // Reached only when none of the 20 deals gave two dead ends.
            Assert.Fail("no deal with two dead ends in 20 games");
        }
    }

    [Fact]
    public void ClearingTheBoardOpensTheWinDialog()
    {
        using (HostSession host = new HostSession())
        {
            host.Send(FirstGame);
            string won = host.WinGame();
            Assert.Contains("panel winPanel", won);
            Assert.Contains("recapText: You won pagoda!", won);
        }
    }

    private static int ShadowQuads(Dictionary<int, Tile> p_tiles)
    {
        // The four cells a tile covers, one step left and up of its x and y, at the given level.
        Func<Tile, int, (int, int, int)[]> quadrants = (t, z) => new[] { (t.X - 1, t.Y - 1, z), (t.X, t.Y - 1, z), (t.X - 1, t.Y, z), (t.X, t.Y, z) };
        HashSet<(int, int, int)> covered = new HashSet<(int, int, int)>(p_tiles.Values.SelectMany(t => quadrants(t, t.Z)));
        // Counts the top cells of each tile that no tile on the level above covers but that touch
        // a covered cell at their left, top or top-left; e.g. a tile at (4,4,0) under one at
        // (3,4,1) gives cells (4,3) and (4,4), so 2 quads.
        return p_tiles.Values.SelectMany(t => quadrants(t, t.Z + 1)).Count(c => !covered.Contains(c)
            && (covered.Contains((c.Item1 - 1, c.Item2, c.Item3)) || covered.Contains((c.Item1, c.Item2 - 1, c.Item3)) || covered.Contains((c.Item1 - 1, c.Item2 - 1, c.Item3))));
    }

    [Fact]
    public void ShadowsAreRecomputedAfterEachPair()
    {
        using (HostSession host = new HostSession())
        {
            string output = host.Send(FirstGame);
            List<int> counts = new List<int>();
            for (int k = 0; k < 4; k++)
            {
                Dictionary<int, Tile> tiles = Board(output);
                counts.Add(int.Parse(Regex.Match(output, @"shadow quads (\d+)").Groups[1].Value));
                Assert.Equal(ShadowQuads(tiles), counts[k]);
                // Takes the free matching pair with the highest summed level; ties go to the first
                // in Pairs order.
                int[] highest = Pairs(tiles).OrderByDescending(p => tiles[p[0]].Z + tiles[p[1]].Z).First();
                output = host.Send("tile " + highest[0] + "\ntile " + highest[1] + "\nframes 2\nboard");
            }
            // At least two different counts over the four boards show that the shadows follow the
            // removed pairs.
            Assert.True(counts.Distinct().Count() > 1);
        }
    }

    [Fact]
    public void HackModeShufflesRemovesDownToFourTilesAndWins()
    {
        using (HostSession host = new HostSession())
        {
            Dictionary<int, Tile> dealt = Board(host.Send(FirstGame));
            // After the typed keys, F1 shuffles in place: the tile indices stay and at least one
            // face changes.
            string shuffled = host.Send("key P\nkey O\nkey C\nkey P\nkey O\nkey C\nkey U\nkey F1\nframes 5\nboard");
            Assert.Contains("bottom line: No more moves: the tiles are shuffled.", shuffled);
            Dictionary<int, Tile> tiles = Board(shuffled);
            Assert.Equal(dealt.Keys, tiles.Keys);
            Assert.Contains(tiles.Keys, i => tiles[i].Type != dealt[i].Type || tiles[i].Value != dealt[i].Value);

            // F2 leaves exactly four tiles, and F3 then ends the game as won.
            Assert.Equal(4, Board(host.Send("key F2\nframes 2\nboard")).Count);
            Assert.Contains("panel winPanel", host.Send("key F3\nframes 2"));
        }
    }
}
