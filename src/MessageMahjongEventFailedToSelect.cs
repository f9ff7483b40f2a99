/*
 * Carries one tile number. Create writes it into the single shared instance and returns that same
 * object each time.
 */
using UnityEngine;

public class MessageMahjongEventFailedToSelect : IMessage
{
    public int tile;

    // Private so it can't be constructed
    private MessageMahjongEventFailedToSelect()
    {
        
    }

    private static MessageMahjongEventFailedToSelect instance = new MessageMahjongEventFailedToSelect();

    public static MessageMahjongEventFailedToSelect Create(int p_tile)
    {
        instance.tile = p_tile;
        return instance;
    }
}
