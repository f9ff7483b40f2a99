/*
 * Carries two tile numbers, written into one shared instance by each Create call; earlier
 * references see the new pair.
 */
using UnityEngine;

public class MessageMahjongEventNewAssociation : IMessage
{
    public int tile1;
    public int tile2;

    // Private so it can't be constructed
    private MessageMahjongEventNewAssociation()
    {

    }

    private static MessageMahjongEventNewAssociation instance = new MessageMahjongEventNewAssociation();

    public static MessageMahjongEventNewAssociation Create(int p_tile1, int p_tile2)
    {
        instance.tile1 = p_tile1;
        instance.tile2 = p_tile2;
        return instance;
    }
}
