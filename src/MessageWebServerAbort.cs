using UnityEngine;

/// <summary>
/// Asks GlobalWebServerBehaviour to drop every request of the given type still waiting for its
/// answer; their callbacks are not called.
/// </summary>
public class MessageWebServerAbort : IMessage
{
    public MessageWebServer.Type type;

    // Private so it can't be constructed
    private MessageWebServerAbort()
    {

    }

    private static MessageWebServerAbort instance = new MessageWebServerAbort();

    /// <summary>
    /// Overwrites type on the shared instance.
    /// </summary>
    public static MessageWebServerAbort Create(MessageWebServer.Type p_type)
    {
        instance.type = p_type;
        return instance;
    }
}
