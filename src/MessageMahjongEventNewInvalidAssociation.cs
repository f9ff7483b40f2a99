/*
 * Holds two tile numbers in one static instance. Create overwrites both and returns that same
 * object, so earlier holders see the new pair.
 */
using UnityEngine;

public class MessageMahjongEventNewInvalidAssociation : IMessage
{
    public int tile1;
    public int tile2;

    // Private so it can't be constructed
    private MessageMahjongEventNewInvalidAssociation()
    {

    }

    private static MessageMahjongEventNewInvalidAssociation instance = new MessageMahjongEventNewInvalidAssociation();

    public static MessageMahjongEventNewInvalidAssociation Create(int p_tile1, int p_tile2)
    {
        instance.tile1 = p_tile1;
        instance.tile2 = p_tile2;
        return instance;
    }
}
