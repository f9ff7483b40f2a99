/*
 * Carries one tile number. Create overwrites it on the single static instance and returns that
 * same object every time.
 */
using UnityEngine;

public class MessageMahjongEventNewTileFullySelected : IMessage
{
    public int tile;

    // Private so it can't be constructed
    private MessageMahjongEventNewTileFullySelected()
    {

    }

    private static MessageMahjongEventNewTileFullySelected instance = new MessageMahjongEventNewTileFullySelected();

    public static MessageMahjongEventNewTileFullySelected Create(int p_tile)
    {
        instance.tile = p_tile;
        return instance;
    }
}
