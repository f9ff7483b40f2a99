using UnityEngine;

/// <summary>
/// Asks GlobalFilesBehaviour to unload every asset bundle it holds.
/// </summary>
public class MessageUnloadAssetBundles : IMessage
{
    // Private so it can't be constructed
    private MessageUnloadAssetBundles()
    {
        
    }

    private static MessageUnloadAssetBundles instance = new MessageUnloadAssetBundles();

    public static MessageUnloadAssetBundles Create()
    {
        return instance;
    }
}
