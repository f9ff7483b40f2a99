/*
 * A message with no data; Create returns one shared instance every time, so sending it allocates
 * nothing.
 */
using UnityEngine;

public class MessageComputeNewGameShadows : IMessage
{
    // Private so it can't be constructed
    private MessageComputeNewGameShadows()
    {
        
    }

    private static MessageComputeNewGameShadows instance = new MessageComputeNewGameShadows();

    public static MessageComputeNewGameShadows Create()
    {
        return instance;
    }
}
