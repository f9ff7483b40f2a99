using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The board model: tile positions from a MahjongLayout, a solvable deal of faces from a seed, the
/// selection state machine fed by the input code, the history for undo, advices and the per-tile
/// effect timers read by the rendering components. Coordinates are in half-tile cells: a tile's x
/// and y are its centre (left column + 1, top row + 1), so (0, 0) is never a tile.
/// </summary>
public class MahjongGrid
{
    public enum BoardEvent
    {
        BOARD_EVENT_NONE,
        BOARD_EVENT_NEW_PARTIALLY_SELECTED,
        BOARD_EVENT_NEW_FULLY_SELECTED,
        BOARD_EVENT_NEW_ASSOCIATION,
        BOARD_EVENT_NEW_INVALID_ASSOCIATION,
        BOARD_EVENT_NEW_ADVICE,
        BOARD_EVENT_UNDO,
        BOARD_EVENT_COMBO,
        BOARD_EVENT_USER_DEFINED
    }

    /// <summary>
    /// Attempts at a solvable deal before giving up.
    /// </summary>
    private const int COUNT_OF_DEAL_ATTEMPTS = 200;

    private bool isVerbose;

    private int seed;
    private int countOfDeals;

    private int countOfRows;
    private int countOfCols;
    private int countOfLevels;

    private int[] col;
    private int[] row;
    private int[] level;
    private int[] type;
    private int[] value;

    /// <summary>
    /// Tile index covering each cell, per level: cells[(level * countOfRows + row) * countOfCols + col], -1 for none.
    /// </summary>
    private int[] cells;

    private bool[] associated;
    private bool[] partiallySelected;
    private bool[] fullySelected;
    private bool[] advice;
    private bool[] comboActivated;

    private float[] partiallySelectedTime;
    private float[] fullySelectedTime;
    private float[] adviceCoef;
    private float[] associationCoef;
    private float[] undoCoef;
    private float[] comboCoef;

    private float partiallySelectedTimeOff;
    private float fullySelectedTimeOff;

    private int hoveredTile = -1;
    private int selectedTile = -1;
    private int resultTile1;
    private int resultTile2;
    private int adviceCursor;
    private bool isShadowModelUpdated;

    /// <summary>
    /// Associated pairs, two indices each, last pair last.
    /// </summary>
    private List<int> history = new List<int>();

    /// <summary>
    /// The last deal's pairs in an order that clears the board, two indices each.
    /// </summary>
    private List<int> solution = new List<int>();

    public int resultLastAdviceTile1 { get; private set; }
    public int resultLastAdviceTile2 { get; private set; }
    public int resultLastUndoTile1 { get; private set; }
    public int resultLastUndoTile2 { get; private set; }

    /// <summary>
    /// p_isVerbose: logs each deal.
    /// </summary>
    public MahjongGrid(bool p_isVerbose)
    {
        isVerbose = p_isVerbose;
    }

    /// <summary>
    /// Takes the layout's positions and deals every tile from the seed.
    /// </summary>
    public void buildFromModel(MahjongLayout p_layout, int p_seed)
    {
        int l_count = p_layout.tiles.Count;

        col = new int[l_count];
        row = new int[l_count];
        level = new int[l_count];
        countOfRows = countOfCols = countOfLevels = 0;

        for (int i = 0; i < l_count; ++i)
        {
            int[] l_tile = p_layout.tiles[i];
            col[i] = l_tile[0];
            row[i] = l_tile[1];
            level[i] = l_tile[2];
            countOfCols = System.Math.Max(countOfCols, col[i] + 2);
            countOfRows = System.Math.Max(countOfRows, row[i] + 2);
            countOfLevels = System.Math.Max(countOfLevels, level[i] + 1);
        }

        cells = new int[countOfLevels * countOfRows * countOfCols];
        for (int i = 0; i < cells.Length; ++i)
        {
            cells[i] = -1;
        }
        for (int i = 0; i < l_count; ++i)
        {
            for (int l_cell = 0; l_cell < 4; ++l_cell)
            {
                cells[(level[i] * countOfRows + row[i] + l_cell / 2) * countOfCols + col[i] + l_cell % 2] = i;
            }
        }

        type = new int[l_count];
        value = new int[l_count];
        associated = new bool[l_count];
        partiallySelected = new bool[l_count];
        fullySelected = new bool[l_count];
        advice = new bool[l_count];
        comboActivated = new bool[l_count];
        partiallySelectedTime = new float[l_count];
        fullySelectedTime = new float[l_count];
        adviceCoef = new float[l_count];
        associationCoef = new float[l_count];
        undoCoef = new float[l_count];
        comboCoef = new float[l_count];

        commandGenerateNewGame(false, p_seed);
    }

    /// <summary>
    /// Deals faces over the positions so that the board can be cleared. With p_isShuffle the
    /// remaining tiles' faces are dealt again over the remaining positions; else every tile is
    /// dealt anew from pairs of the 144-tile set and the game restarts. Returns false when no
    /// solvable deal was found; a shuffle then changes nothing, a new game gets an unsolvable one.
    /// </summary>
    public bool commandGenerateNewGame(bool p_isShuffle, int p_seed)
    {
        if (!p_isShuffle)
        {
            for (int i = 0; i < associated.Length; ++i)
            {
                associated[i] = partiallySelected[i] = fullySelected[i] = advice[i] = comboActivated[i] = false;
                partiallySelectedTime[i] = fullySelectedTime[i] = adviceCoef[i] = associationCoef[i] = comboCoef[i] = 0.0f;
                undoCoef[i] = 1.0f;
            }
            history.Clear();
            countOfDeals = 0;
        }

        seed = p_seed;
        System.Random l_random = new System.Random(unchecked(p_seed + countOfDeals++));

        List<int[]> l_pairs = p_isShuffle ? GetPairsOfRemainingFaces() : GetPairsFromTileSet(l_random, associated.Length / 2);

        for (int i = l_pairs.Count - 1; i > 0; --i)
        {
            int j = l_random.Next(i + 1);
            int[] l_swap = l_pairs[i];
            l_pairs[i] = l_pairs[j];
            l_pairs[j] = l_swap;
        }

        List<int> l_order = null;
        for (int l_attempt = 0; l_attempt < COUNT_OF_DEAL_ATTEMPTS && l_order == null; ++l_attempt)
        {
            l_order = TryDeal(l_random);
        }

        if (isVerbose)
        {
            Debug.Log("MahjongGrid: deal of " + (l_pairs.Count * 2) + " tiles with seed " + p_seed + (l_order != null ? " is solvable" : " failed"));
        }

        if (l_order == null)
        {
            if (p_isShuffle)
            {
                return false;
            }

            l_order = new List<int>();
            for (int i = 0; i < associated.Length; ++i)
            {
                l_order.Add(i);
            }
        }

        for (int k = 0; k < l_pairs.Count; ++k)
        {
            int[] l_pair = l_pairs[k];
            int l_first = l_random.Next(2);

            type[l_order[2 * k + l_first]] = l_pair[0];
            value[l_order[2 * k + l_first]] = l_pair[1];
            type[l_order[2 * k + 1 - l_first]] = l_pair[2];
            value[l_order[2 * k + 1 - l_first]] = l_pair[3];
        }

        solution = l_order;
        ClearSelectionAndAdvices();

        return true;
    }

    /// <summary>
    /// One step of the game, called each frame the inputs are enabled. (p_mx, p_my) is the centre
    /// of the topmost remaining tile under the cursor, (0, 0) for none. Result bits: 1 a free tile
    /// newly hovered (partially selected), 2 a free tile selected, 4 a matching pair associated,
    /// 8 a second tile that does not match (it becomes the selection, so 2 comes with it), 16 a
    /// click on a tile that is not free. getResultTile1/2 name the tiles: the hovered or selected
    /// one, both tiles of a pair.
    /// A selection ends after its timeout; once ended, its time counts down from its off-time to 0.
    /// The effect coefficients run from 0 to 1 over their durations.
    /// </summary>
    public int commandUpdateMahjongState(float p_dt, bool p_isClick, int p_mx, int p_my,
                                         float p_fullySelectedTimeOff, float p_fullySelectedTimeout,
                                         float p_partiallySelectedTimeOff, float p_partiallySelectedTimeout,
                                         float p_adviceDuration, float p_associationDuration,
                                         float p_undoDuration, float p_comboDuration,
                                         bool p_isDeselectOnSecondClick)
    {
        int l_result = 0;

        fullySelectedTimeOff = p_fullySelectedTimeOff;
        partiallySelectedTimeOff = p_partiallySelectedTimeOff;

        for (int i = 0; i < associated.Length; ++i)
        {
            if (partiallySelected[i])
            {
                partiallySelectedTime[i] += p_dt;
                if (partiallySelectedTime[i] >= p_partiallySelectedTimeout)
                {
                    EndPartialSelection(i);
                }
            }
            else
            {
                partiallySelectedTime[i] = Mathf.Max(0.0f, partiallySelectedTime[i] - p_dt);
            }

            if (fullySelected[i])
            {
                fullySelectedTime[i] += p_dt;
                if (fullySelectedTime[i] >= p_fullySelectedTimeout)
                {
                    Deselect();
                }
            }
            else
            {
                fullySelectedTime[i] = Mathf.Max(0.0f, fullySelectedTime[i] - p_dt);
            }

            adviceCoef[i] = Mathf.Clamp01(adviceCoef[i] + (advice[i] ? p_dt : -p_dt) / p_adviceDuration);
            associationCoef[i] = Mathf.Clamp01(associationCoef[i] + (associated[i] ? p_dt : -p_dt) / p_associationDuration);
            undoCoef[i] = Mathf.Clamp01(undoCoef[i] + p_dt / p_undoDuration);
            comboCoef[i] = Mathf.Clamp01(comboCoef[i] + (comboActivated[i] ? p_dt : -p_dt) / p_comboDuration);
        }

        int l_tile = -1;
        for (int i = associated.Length - 1; i >= 0 && (p_mx != 0 || p_my != 0); --i)
        {
            if (!associated[i] && col[i] + 1 == p_mx && row[i] + 1 == p_my)
            {
                l_tile = i;
                break;
            }
        }
        bool l_isFree = l_tile >= 0 && IsFree(l_tile, associated);

        // Hover
        int l_hovered = l_isFree ? l_tile : -1;
        if (l_hovered != hoveredTile)
        {
            if (hoveredTile >= 0 && partiallySelected[hoveredTile])
            {
                EndPartialSelection(hoveredTile);
            }
            hoveredTile = l_hovered;
            if (l_hovered >= 0)
            {
                partiallySelected[l_hovered] = true;
                partiallySelectedTime[l_hovered] = 0.0f;
                resultTile1 = l_hovered;
                l_result |= 1;
            }
        }

        // Click
        if (p_isClick && l_tile >= 0)
        {
            if (!l_isFree)
            {
                resultTile1 = l_tile;
                l_result |= 16;
            }
            else if (selectedTile == l_tile)
            {
                if (p_isDeselectOnSecondClick)
                {
                    Deselect();
                }
            }
            else if (selectedTile >= 0 && IsMatching(selectedTile, l_tile))
            {
                resultTile1 = selectedTile;
                resultTile2 = l_tile;
                Associate(selectedTile, l_tile);
                l_result |= 4;
            }
            else
            {
                if (selectedTile >= 0)
                {
                    resultTile2 = selectedTile;
                    Deselect();
                    l_result |= 8;
                }
                selectedTile = l_tile;
                fullySelected[l_tile] = true;
                fullySelectedTime[l_tile] = 0.0f;
                resultTile1 = l_tile;
                l_result |= 2;
            }
        }

        return l_result;
    }

    /// <summary>
    /// Returns the count of matching free pairs. With p_isShow the next of them is marked as advice
    /// (resultLastAdviceTile1/2) in place of the previous one, so successive calls go through them.
    /// </summary>
    public int commandAddNewAdvices(bool p_isShow)
    {
        List<int> l_pairs = GetMatchingFreePairs();
        int l_count = l_pairs.Count / 2;

        if (p_isShow && l_count > 0)
        {
            int k = adviceCursor++ % l_count;

            for (int i = 0; i < advice.Length; ++i)
            {
                advice[i] = false;
            }
            resultLastAdviceTile1 = l_pairs[2 * k];
            resultLastAdviceTile2 = l_pairs[2 * k + 1];
            advice[resultLastAdviceTile1] = advice[resultLastAdviceTile2] = true;
        }

        return l_count;
    }

    /// <summary>
    /// Associates one matching free pair, taken from the deal's solution while it still applies
    /// (resultLastAdviceTile1/2). False when no pair is free.
    /// </summary>
    public bool commandServerAssociateNextMahjongAdvice()
    {
        List<int> l_pairs = GetMatchingFreePairs();

        for (int k = 0; k < solution.Count; k += 2)
        {
            int a = solution[k];
            int b = solution[k + 1];
            if (!associated[a] && !associated[b] && IsFree(a, associated) && IsFree(b, associated))
            {
                l_pairs.Insert(0, b);
                l_pairs.Insert(0, a);
                break;
            }
        }

        if (l_pairs.Count == 0)
        {
            return false;
        }

        resultLastAdviceTile1 = l_pairs[0];
        resultLastAdviceTile2 = l_pairs[1];
        Associate(l_pairs[0], l_pairs[1]);

        return true;
    }

    /// <summary>
    /// Puts the last associated pair back (resultLastUndoTile1/2). False when nothing was associated.
    /// </summary>
    public bool commandUnveilOneStepBackInHistory()
    {
        if (history.Count == 0)
        {
            return false;
        }

        resultLastUndoTile2 = history[history.Count - 1];
        resultLastUndoTile1 = history[history.Count - 2];
        history.RemoveRange(history.Count - 2, 2);

        associated[resultLastUndoTile1] = associated[resultLastUndoTile2] = false;
        undoCoef[resultLastUndoTile1] = undoCoef[resultLastUndoTile2] = 0.0f;
        isShadowModelUpdated = true;
        ClearSelectionAndAdvices();

        return true;
    }

    public int commandGetCountOfRestingTiles()
    {
        int l_count = 0;
        for (int i = 0; i < associated.Length; ++i)
        {
            if (!associated[i])
            {
                l_count++;
            }
        }
        return l_count;
    }

    /// <summary>
    /// Remaining tiles matching p_tile, itself included.
    /// </summary>
    public int commandGetCountOfRestingTiles(int p_tile)
    {
        int l_count = 0;
        for (int i = 0; i < associated.Length; ++i)
        {
            if (!associated[i] && IsMatching(i, p_tile))
            {
                l_count++;
            }
        }
        return l_count;
    }

    public void setActivateComboForTiles(bool p_isActivated, int p_tile1, int p_tile2)
    {
        comboActivated[p_tile1] = comboActivated[p_tile2] = p_isActivated;
    }

    /// <summary>
    /// True once after the remaining tiles changed.
    /// </summary>
    public bool popShadowModelHasBeenUpdated()
    {
        bool l_result = isShadowModelUpdated;
        isShadowModelUpdated = false;
        return l_result;
    }

    /// <summary>
    /// One nibble per quadrant of a remaining tile: bits 12-15 lower-left, 8-11 lower-right, 4-7
    /// upper-left, 0-3 upper-right. A nibble is 0 when a remaining tile one level up covers the
    /// quadrant, else 1 * (cell on its left covered) + 2 * (cell above covered) + 4 * (cell up-left
    /// covered), one level up. 0 for a removed tile.
    /// </summary>
    public int getShadowMasks(int p_tile)
    {
        if (associated[p_tile])
        {
            return 0;
        }

        int c = col[p_tile];
        int r = row[p_tile];
        int z = level[p_tile] + 1;

        return (GetShadowOfCell(c, r + 1, z) << 12) | (GetShadowOfCell(c + 1, r + 1, z) << 8)
             | (GetShadowOfCell(c, r, z) << 4) | GetShadowOfCell(c + 1, r, z);
    }

    public int getSeed() { return seed; }
    public int getCountOfTiles() { return associated.Length; }
    public int getCountOfRows() { return countOfRows; }
    public int getCountOfCols() { return countOfCols; }
    public int getResultTile1() { return resultTile1; }
    public int getResultTile2() { return resultTile2; }

    public int getTypeOfTileAt(int p_tile) { return type[p_tile]; }
    public int getValueOfTileAt(int p_tile) { return value[p_tile]; }
    public int getXOfTileAt(int p_tile) { return col[p_tile] + 1; }
    public int getYOfTileAt(int p_tile) { return row[p_tile] + 1; }
    public int getZOfTileAt(int p_tile) { return level[p_tile]; }

    public bool isTileAssociated(int p_tile) { return associated[p_tile]; }
    public bool isTileAdvice(int p_tile) { return advice[p_tile]; }
    public bool isTileFullySelected(int p_tile) { return fullySelected[p_tile]; }
    public bool isTilePartiallySelected(int p_tile) { return partiallySelected[p_tile]; }
    public bool isTileComboActivated(int p_tile) { return comboActivated[p_tile]; }

    public float getFullySelectedTimeOfTile(int p_tile) { return fullySelectedTime[p_tile]; }
    public float getPartiallySelectedTimeOfTile(int p_tile) { return partiallySelectedTime[p_tile]; }
    public float getAdviceTimeCoef01OfTile(int p_tile) { return adviceCoef[p_tile]; }
    public float getAssociationTimeCoef01OfTile(int p_tile) { return associationCoef[p_tile]; }
    public float getUndoTimeCoef01OfTile(int p_tile) { return undoCoef[p_tile]; }
    public float getComboTimeCoef01OfTile(int p_tile) { return comboCoef[p_tile]; }

    //
    // Private
    //

    /// <summary>
    /// Two tiles match when type and value are equal; any two of type 5, or of type 7, match.
    /// </summary>
    private bool IsMatching(int p_tile1, int p_tile2)
    {
        return type[p_tile1] == type[p_tile2]
            && (value[p_tile1] == value[p_tile2] || type[p_tile1] == 5 || type[p_tile1] == 7);
    }

    /// <summary>
    /// The tile covering a cell and not in p_removed, -1 for none (also outside the grid).
    /// </summary>
    private int GetTileAt(int p_col, int p_row, int p_level, bool[] p_removed)
    {
        if (p_col < 0 || p_col >= countOfCols || p_row < 0 || p_row >= countOfRows || p_level >= countOfLevels)
        {
            return -1;
        }
        int l_tile = cells[(p_level * countOfRows + p_row) * countOfCols + p_col];
        return l_tile >= 0 && !p_removed[l_tile] ? l_tile : -1;
    }

    /// <summary>
    /// Free: nothing lies on the tile one level up, and its left or its right side is open.
    /// </summary>
    private bool IsFree(int p_tile, bool[] p_removed)
    {
        int c = col[p_tile];
        int r = row[p_tile];
        int z = level[p_tile];

        for (int l_cell = 0; l_cell < 4; ++l_cell)
        {
            if (GetTileAt(c + l_cell % 2, r + l_cell / 2, z + 1, p_removed) >= 0)
            {
                return false;
            }
        }

        return (GetTileAt(c - 1, r, z, p_removed) < 0 && GetTileAt(c - 1, r + 1, z, p_removed) < 0)
            || (GetTileAt(c + 2, r, z, p_removed) < 0 && GetTileAt(c + 2, r + 1, z, p_removed) < 0);
    }

    private int GetShadowOfCell(int p_col, int p_row, int p_level)
    {
        if (GetTileAt(p_col, p_row, p_level, associated) >= 0)
        {
            return 0;
        }
        return (GetTileAt(p_col - 1, p_row, p_level, associated) >= 0 ? 1 : 0)
             + (GetTileAt(p_col, p_row - 1, p_level, associated) >= 0 ? 2 : 0)
             + (GetTileAt(p_col - 1, p_row - 1, p_level, associated) >= 0 ? 4 : 0);
    }

    /// <summary>
    /// Matching free pairs in index order, two indices each.
    /// </summary>
    private List<int> GetMatchingFreePairs()
    {
        List<int> l_free = new List<int>();
        for (int i = 0; i < associated.Length; ++i)
        {
            if (!associated[i] && IsFree(i, associated))
            {
                l_free.Add(i);
            }
        }

        List<int> l_pairs = new List<int>();
        for (int i = 0; i < l_free.Count; ++i)
        {
            for (int j = i + 1; j < l_free.Count; ++j)
            {
                if (IsMatching(l_free[i], l_free[j]))
                {
                    l_pairs.Add(l_free[i]);
                    l_pairs.Add(l_free[j]);
                }
            }
        }
        return l_pairs;
    }

    /// <summary>
    /// p_count pairs { type, value, type, value } drawn from the 144-tile set: types 1, 2, 3 values
    /// 1..9, type 4 values 1..4 and type 6 values 1..3, four of each; types 5 and 7 values 1..4,
    /// one of each.
    /// </summary>
    private static List<int[]> GetPairsFromTileSet(System.Random p_random, int p_count)
    {
        List<int[]> l_pairs = new List<int[]>();
        int[] l_countOfValues = new int[] { 0, 9, 9, 9, 4, 0, 3, 0 };

        for (int t = 1; t <= 7; ++t)
        {
            for (int v = 1; v <= l_countOfValues[t]; ++v)
            {
                l_pairs.Add(new int[] { t, v, t, v });
                l_pairs.Add(new int[] { t, v, t, v });
            }
        }
        l_pairs.Add(new int[] { 5, 1, 5, 2 });
        l_pairs.Add(new int[] { 5, 3, 5, 4 });
        l_pairs.Add(new int[] { 7, 1, 7, 2 });
        l_pairs.Add(new int[] { 7, 3, 7, 4 });

        for (int i = l_pairs.Count - 1; i > 0; --i)
        {
            int j = p_random.Next(i + 1);
            int[] l_swap = l_pairs[i];
            l_pairs[i] = l_pairs[j];
            l_pairs[j] = l_swap;
        }

        return l_pairs.GetRange(0, p_count);
    }

    /// <summary>
    /// The remaining tiles' faces grouped into matching pairs.
    /// </summary>
    private List<int[]> GetPairsOfRemainingFaces()
    {
        List<int> l_tiles = new List<int>();
        for (int i = 0; i < associated.Length; ++i)
        {
            if (!associated[i])
            {
                l_tiles.Add(i);
            }
        }
        // Types 5 and 7 sort by type alone, the others by type and value.
        l_tiles.Sort((a, b) => (type[a] * 10 + (type[a] == 5 || type[a] == 7 ? 0 : value[a])).CompareTo(type[b] * 10 + (type[b] == 5 || type[b] == 7 ? 0 : value[b])));

        List<int[]> l_pairs = new List<int[]>();
        for (int k = 0; k + 1 < l_tiles.Count; k += 2)
        {
            l_pairs.Add(new int[] { type[l_tiles[k]], value[l_tiles[k]], type[l_tiles[k + 1]], value[l_tiles[k + 1]] });
        }
        return l_pairs;
    }

    /// <summary>
    /// Empties the remaining positions in reverse, two positions free at the same time on each
    /// step; that order, played forward, clears the board. Null when stuck.
    /// </summary>
    private List<int> TryDeal(System.Random p_random)
    {
        bool[] l_removed = (bool[])associated.Clone();
        List<int> l_order = new List<int>();
        List<int> l_free = new List<int>();
        int l_rest = commandGetCountOfRestingTiles();

        while (l_order.Count < l_rest)
        {
            l_free.Clear();
            for (int i = 0; i < l_removed.Length; ++i)
            {
                if (!l_removed[i] && IsFree(i, l_removed))
                {
                    l_free.Add(i);
                }
            }
            if (l_free.Count < 2)
            {
                return null;
            }

            int a = l_free[p_random.Next(l_free.Count)];
            l_free.Remove(a);
            int b = l_free[p_random.Next(l_free.Count)];

            l_removed[a] = l_removed[b] = true;
            l_order.Add(a);
            l_order.Add(b);
        }

        return l_order;
    }

    private void Associate(int p_tile1, int p_tile2)
    {
        associated[p_tile1] = associated[p_tile2] = true;
        associationCoef[p_tile1] = associationCoef[p_tile2] = 0.0f;
        history.Add(p_tile1);
        history.Add(p_tile2);
        isShadowModelUpdated = true;
        ClearSelectionAndAdvices();
    }

    private void EndPartialSelection(int p_tile)
    {
        partiallySelected[p_tile] = false;
        partiallySelectedTime[p_tile] = partiallySelectedTimeOff;
    }

    private void Deselect()
    {
        if (selectedTile >= 0)
        {
            fullySelected[selectedTile] = false;
            fullySelectedTime[selectedTile] = fullySelectedTimeOff;
        }
        selectedTile = -1;
    }

    /// <summary>
    /// After the board changed: no selection, no advice, and the tile under the cursor counts as
    /// newly hovered on the next update.
    /// </summary>
    private void ClearSelectionAndAdvices()
    {
        Deselect();
        if (hoveredTile >= 0 && partiallySelected[hoveredTile])
        {
            EndPartialSelection(hoveredTile);
        }
        hoveredTile = -1;
        for (int i = 0; i < advice.Length; ++i)
        {
            advice[i] = false;
        }
    }
}
