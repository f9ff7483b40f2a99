using UnityEngine;

/// <summary>
/// Posted when the tiles' faces changed (shuffle): the tile textures must be read again.
/// </summary>
public class MessageMahjongUpdateTilesUV : IMessage
{
    // Private so it can't be constructed
    private MessageMahjongUpdateTilesUV()
    {

    }

    private static MessageMahjongUpdateTilesUV instance = new MessageMahjongUpdateTilesUV();

    public static MessageMahjongUpdateTilesUV Create()
    {
        return instance;
    }
}
