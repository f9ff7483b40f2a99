using UnityEngine;

/// <summary>
/// Starts (true) or stops (false) the winning particles.
/// </summary>
public class MessageMahjongGameShowParticles : IMessage
{
    public bool isShow;

    // Private so it can't be constructed
    private MessageMahjongGameShowParticles()
    {

    }

    private static MessageMahjongGameShowParticles instance = new MessageMahjongGameShowParticles();

    /// <summary>
    /// Overwrites the flag on the shared instance, so read it during dispatch.
    /// </summary>
    public static MessageMahjongGameShowParticles Create(bool p_isShow)
    {
        instance.isShow = p_isShow;
        return instance;
    }
}
