using UnityEngine;

/// <summary>
/// The pair the grid just marked as advice.
/// </summary>
public class MessageShowSpecifiedGameAdvice : IMessage
{
    public int tile1;
    public int tile2;

    // Private so it can't be constructed
    private MessageShowSpecifiedGameAdvice()
    {

    }

    private static MessageShowSpecifiedGameAdvice instance = new MessageShowSpecifiedGameAdvice();

    /// <summary>
    /// Both tiles are written onto the shared instance. A later Create replaces both of them.
    /// </summary>
    public static MessageShowSpecifiedGameAdvice Create(int p_tile1, int p_tile2)
    {
        instance.tile1 = p_tile1;
        instance.tile2 = p_tile2;
        return instance;
    }
}
