/*
 * A data-less message; every Create call returns the one static instance.
 */
using UnityEngine;

public class MessageMahjongGameIsWon : IMessage
{
    // Private so it can't be constructed
    private MessageMahjongGameIsWon()
    {

    }

    private static MessageMahjongGameIsWon instance = new MessageMahjongGameIsWon();

    public static MessageMahjongGameIsWon Create()
    {
        return instance;
    }
}
