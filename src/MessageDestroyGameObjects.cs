/*
 * A data-less message whose Create always hands back the same static instance, so sending it
 * allocates nothing.
 */
using UnityEngine;

public class MessageDestroyGameObjects : IMessage
{
    // Private so it can't be constructed
    private MessageDestroyGameObjects()
    {
        
    }

    private static MessageDestroyGameObjects instance = new MessageDestroyGameObjects();

    public static MessageDestroyGameObjects Create()
    {
        return instance;
    }
}
