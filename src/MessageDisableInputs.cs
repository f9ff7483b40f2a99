using UnityEngine;

public class MessageDisableInputs : IMessage
{
    // Private so it can't be constructed
    private MessageDisableInputs()
    {
        
    }

    /// <summary>
    /// A single shared instance, returned by every Create call.
    /// </summary>
    private static MessageDisableInputs instance = new MessageDisableInputs();

    public static MessageDisableInputs Create()
    {
        return instance;
    }
}
