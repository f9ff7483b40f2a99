/*
 * Carries one flag, isHighlight. Create sets it on a single static instance and returns that same
 * object on every call.
 */
using UnityEngine;

public class MessageMahjongGameHighlightBorderTiles : IMessage
{
    public bool isHighlight;

    // Private so it can't be constructed
    private MessageMahjongGameHighlightBorderTiles()
    {

    }

    private static MessageMahjongGameHighlightBorderTiles instance = new MessageMahjongGameHighlightBorderTiles();

    public static MessageMahjongGameHighlightBorderTiles Create(bool p_isHighlight)
    {
        instance.isHighlight = p_isHighlight;
        return instance;
    }
}
