using UnityEngine;

/// <summary>
/// Plays a clip on the sound effect source of its type.
/// </summary>
public class MessagePlayAudioFx : IMessage
{
    /// <summary>
    /// Index of the source in GlobalAudioBehaviour.audioSourceFxArray.
    /// </summary>
    public enum TYPE
    {
        STANDARD_FX = 0,
        TILE_ASSOCIATION_FX = 1,
        MOUSE_OVER_TILE_FX = 2,
        BACKGROUND_FX = 3
    }

    public AudioClip audioClip;
    public TYPE type;

    // Private so it can't be constructed
    private MessagePlayAudioFx()
    {

    }

    private static MessagePlayAudioFx instance = new MessagePlayAudioFx();

    /// <summary>
    /// Both fields are written onto the shared instance, so read them during dispatch.
    /// </summary>
    public static MessagePlayAudioFx Create(AudioClip p_audioClip, TYPE p_type)
    {
        instance.audioClip = p_audioClip;
        instance.type = p_type;
        return instance;
    }
}
