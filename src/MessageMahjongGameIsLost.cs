/*
 * A data-less message; Create returns the same shared instance on every call.
 */
using UnityEngine;

public class MessageMahjongGameIsLost : IMessage
{
    // Private so it can't be constructed
    private MessageMahjongGameIsLost()
    {

    }

    private static MessageMahjongGameIsLost instance = new MessageMahjongGameIsLost();

    public static MessageMahjongGameIsLost Create()
    {
        return instance;
    }
}
