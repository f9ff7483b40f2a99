/*
 * Carries one tile number in a shared static instance. Each Create call replaces the value and
 * returns that same object.
 */
using UnityEngine;

public class MessageMahjongEventNewTilePartiallySelected : IMessage
{
    public int tile;

    // Private so it can't be constructed
    private MessageMahjongEventNewTilePartiallySelected()
    {

    }

    private static MessageMahjongEventNewTilePartiallySelected instance = new MessageMahjongEventNewTilePartiallySelected();

    public static MessageMahjongEventNewTilePartiallySelected Create(int p_tile)
    {
        instance.tile = p_tile;
        return instance;
    }
}
