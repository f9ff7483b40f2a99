/*
 * Carries no data; Create returns one static instance, so every notification passes the same
 * object.
 */
using UnityEngine;

public class MessageListOfAvailableThemesUpdated : IMessage
{
    // Private so it can't be constructed
    private MessageListOfAvailableThemesUpdated()
    {

    }

    private static MessageListOfAvailableThemesUpdated instance = new MessageListOfAvailableThemesUpdated();

    public static MessageListOfAvailableThemesUpdated Create()
    {
        return instance;
    }
}
