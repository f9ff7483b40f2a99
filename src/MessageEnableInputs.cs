using UnityEngine;

public class MessageEnableInputs : IMessage
{
    // Private so it can't be constructed
    private MessageEnableInputs()
    {
        
    }

    /// <summary>
    /// A single shared instance, returned by every Create call.
    /// </summary>
    private static MessageEnableInputs instance = new MessageEnableInputs();

    public static MessageEnableInputs Create()
    {
        return instance;
    }
}
