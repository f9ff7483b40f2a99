using UnityEngine;

/// <summary>
/// Marker for everything posted through the MessageDispatcher; observers switch on the concrete type.
/// </summary>
public interface IMessage
{
}
