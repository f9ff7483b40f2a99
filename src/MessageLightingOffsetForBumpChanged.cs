/*
 * A message that carries no data; Create returns the one static instance, so each send reuses that
 * same object.
 */
using UnityEngine;

public class MessageLightingOffsetForBumpChanged : IMessage
{
    // Private so it can't be constructed
    private MessageLightingOffsetForBumpChanged()
    {
        
    }

    private static MessageLightingOffsetForBumpChanged instance = new MessageLightingOffsetForBumpChanged();

    public static MessageLightingOffsetForBumpChanged Create()
    {
        return instance;
    }
}
