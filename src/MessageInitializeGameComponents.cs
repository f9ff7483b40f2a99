/*
 * A message without fields; Create returns the single static instance, so every send passes the
 * same object.
 */
using UnityEngine;

public class MessageInitializeGameComponents : IMessage
{
    // Private so it can't be constructed
    private MessageInitializeGameComponents()
    {
        
    }

    private static MessageInitializeGameComponents instance = new MessageInitializeGameComponents();

    public static MessageInitializeGameComponents Create()
    {
        return instance;
    }
}
