/*
 * A data-less message; Create returns the same static instance on every call.
 */
using UnityEngine;

public class MessageMahjongAskForUndo : IMessage
{
    // Private so it can't be constructed
    private MessageMahjongAskForUndo()
    {
        
    }

    private static MessageMahjongAskForUndo instance = new MessageMahjongAskForUndo();

    public static MessageMahjongAskForUndo Create()
    {
        return instance;
    }
}
