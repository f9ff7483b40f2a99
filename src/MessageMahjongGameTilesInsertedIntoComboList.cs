using UnityEngine;

/// <summary>
/// The pair just associated joined the current combo.
/// </summary>
public class MessageMahjongGameTilesInsertedIntoComboList : IMessage
{
    public int tile1;
    public int tile2;

    // Private so it can't be constructed
    private MessageMahjongGameTilesInsertedIntoComboList()
    {

    }

    private static MessageMahjongGameTilesInsertedIntoComboList instance = new MessageMahjongGameTilesInsertedIntoComboList();

    /// <summary>
    /// Both tiles are written onto the shared instance. A later Create replaces both of them.
    /// </summary>
    public static MessageMahjongGameTilesInsertedIntoComboList Create(int p_tile1, int p_tile2)
    {
        instance.tile1 = p_tile1;
        instance.tile2 = p_tile2;
        return instance;
    }
}
