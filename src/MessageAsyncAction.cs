using UnityEngine;

/// <summary>
/// Hands a task to GlobalAsyncActions, which runs it on its own thread.
/// </summary>
public class MessageAsyncAction : IMessage
{
    public AsyncTask asyncAction;

    // Private so it can't be constructed
    private MessageAsyncAction()
    {

    }

    /// <summary>
    /// A new message each call, since several tasks can wait in the queue at once.
    /// </summary>
    public static MessageAsyncAction Create(AsyncTask p_asyncAction)
    {
        MessageAsyncAction msg = new MessageAsyncAction();
        msg.asyncAction = p_asyncAction;
        return msg;
    }
}
