/*
 * A message with no data; Create returns one static instance, so each send reuses that same
 * object.
 */
using UnityEngine;

public class MessageMahjongGameIsBeingShuffled : IMessage
{
    // Private so it can't be constructed
    private MessageMahjongGameIsBeingShuffled()
    {

    }

    private static MessageMahjongGameIsBeingShuffled instance = new MessageMahjongGameIsBeingShuffled();

    public static MessageMahjongGameIsBeingShuffled Create()
    {
        return instance;
    }
}
