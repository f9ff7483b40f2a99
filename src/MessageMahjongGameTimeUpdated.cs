using UnityEngine;

/// <summary>
/// The game clock in seconds, posted every frame.
/// </summary>
public class MessageMahjongGameTimeUpdated : IMessage
{
    public float time;

    // Private so it can't be constructed
    private MessageMahjongGameTimeUpdated()
    {

    }

    private static MessageMahjongGameTimeUpdated instance = new MessageMahjongGameTimeUpdated();

    /// <summary>
    /// Overwrites time on the shared instance, so read it during dispatch.
    /// </summary>
    public static MessageMahjongGameTimeUpdated Create(float p_time)
    {
        instance.time = p_time;
        return instance;
    }
}
