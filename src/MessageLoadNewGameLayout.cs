/*
 * Carries a layout index, name and description, written into one shared instance on each Create
 * call.
 */
using UnityEngine;

public class MessageLoadNewGameLayout : IMessage
{
    public int layoutIndex;
    public string layoutName;
    public string layoutDescription;

    // Private so it can't be constructed
    private MessageLoadNewGameLayout()
    {
        
    }

    private static MessageLoadNewGameLayout instance = new MessageLoadNewGameLayout();

    /// <summary>
    /// All three fields are overwritten together, so a receiver keeping the object sees the latest
    /// layout.
    /// </summary>
    public static MessageLoadNewGameLayout Create(int p_layoutIndex, string p_layoutName, string p_layoutDescription)
    {
        instance.layoutIndex = p_layoutIndex;
        instance.layoutName = p_layoutName;
        instance.layoutDescription = p_layoutDescription;
        return instance;
    }
}
