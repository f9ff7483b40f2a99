using UnityEngine;

/// <summary>
/// Receives the messages of the types it was attached to in MessageDispatcher.
/// </summary>
public interface IMessageObserver
{
    void OnMessage(IMessage p_msg);
}
