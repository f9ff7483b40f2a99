using UnityEngine;

/// <summary>
/// Posted by ThemeStructureCache once every file of the theme has answered.
/// </summary>
public class MessageThemeLoaded : IMessage
{
    /// <summary>
    /// False when the description was not usable or a file failed to load.
    /// </summary>
    public bool isSuccess;

    // Private so it can't be constructed
    private MessageThemeLoaded()
    {
        
    }

    private static MessageThemeLoaded instance = new MessageThemeLoaded();

    public static MessageThemeLoaded Create(bool p_isSuccess)
    {
        instance.isSuccess = p_isSuccess;
        return instance;
    }
}
