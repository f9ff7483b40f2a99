using UnityEngine;

public class MessageSendingOfflineScoreToServer : IMessage
{
    public int current;
    public int total;

    // Private so it can't be constructed
    private MessageSendingOfflineScoreToServer()
    {

    }

    private static MessageSendingOfflineScoreToServer instance = new MessageSendingOfflineScoreToServer();

    /// <summary>
    /// Overwrites current and total on the shared instance.
    /// </summary>
    public static MessageSendingOfflineScoreToServer Create(int p_current, int p_total)
    {
        instance.current = p_current;
        instance.total = p_total;
        return instance;
    }
}
