using UnityEngine;

/// <summary>
/// Asks the game objects to take the textures of the theme just loaded.
/// </summary>
public class MessageUpdateObjectsUsingTheme : IMessage
{
    // Private so it can't be constructed
    private MessageUpdateObjectsUsingTheme()
    {
        
    }

    private static MessageUpdateObjectsUsingTheme instance = new MessageUpdateObjectsUsingTheme();

    public static MessageUpdateObjectsUsingTheme Create()
    {
        return instance;
    }
}
