using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Tile positions read from a layout description. Levels come from the bottom up, separated by a
/// line holding only "-"; each level is rows of half-tile cells where "X" marks the top-left cell
/// of a tile (which also covers the cell to its right and the two below) and "." or space is
/// empty. Lines starting with "#" are comments.
/// </summary>
public class MahjongLayout
{
    public const int MAX_COUNT_OF_TILES = 144;

    /// <summary>
    /// One entry per tile: { left column, top row, level }, ordered by level, then row, then column.
    /// </summary>
    public List<int[]> tiles { get; private set; }

    public string description { get; private set; }

    public MahjongLayout()
    {
        tiles = new List<int[]>();
        description = string.Empty;
    }

    /// <summary>
    /// Returns false, keeping the previous layout, on an unknown character, tiles overlapping within
    /// a level, no tiles, an odd count or more than MAX_COUNT_OF_TILES tiles.
    /// </summary>
    public bool loadFromStringDescription(string p_description)
    {
        List<int[]> l_tiles = new List<int[]>();
        HashSet<long> l_coveredCells = new HashSet<long>();
        int l_level = 0;
        int l_row = 0;

        foreach (string l_rawLine in p_description.Split('\n'))
        {
            string l_line = l_rawLine.TrimEnd('\r');

            if (l_line.StartsWith("#"))
            {
                continue;
            }
            if (l_line == "-")
            {
                l_level++;
                l_row = 0;
                l_coveredCells.Clear();
                continue;
            }

            for (int l_col = 0; l_col < l_line.Length; ++l_col)
            {
                char l_char = l_line[l_col];

                if (l_char == 'X')
                {
                    // The four cells the tile covers must all be free on this level.
                    for (int l_cell = 0; l_cell < 4; ++l_cell)
                    {
                        if (!l_coveredCells.Add(((long)(l_row + l_cell / 2) << 32) + l_col + l_cell % 2))
                        {
                            return false;
                        }
                    }
                    l_tiles.Add(new int[] { l_col, l_row, l_level });
                }
                else if (l_char != '.' && l_char != ' ')
                {
                    return false;
                }
            }
            l_row++;
        }

        if (l_tiles.Count == 0 || l_tiles.Count % 2 != 0 || l_tiles.Count > MAX_COUNT_OF_TILES)
        {
            return false;
        }

        tiles = l_tiles;
        description = p_description;

        return true;
    }

    /// <summary>
    /// CRC-32 (the zip one) of the description text in UTF-8.
    /// </summary>
    public long computeCRC()
    {
        uint l_crc = 0xFFFFFFFF;

        foreach (byte l_byte in Encoding.UTF8.GetBytes(description))
        {
            l_crc ^= l_byte;
            for (int i = 0; i < 8; ++i)
            {
                l_crc = (l_crc & 1) != 0 ? (l_crc >> 1) ^ 0xEDB88320 : l_crc >> 1;
            }
        }

        return l_crc ^ 0xFFFFFFFF;
    }
}
