using UnityEngine;

/// <summary>
/// Plays a clip on the music source.
/// </summary>
public class MessagePlayAudioMusic : IMessage
{
    public AudioClip audioClip;

    // Private so it can't be constructed
    private MessagePlayAudioMusic()
    {

    }

    private static MessagePlayAudioMusic instance = new MessagePlayAudioMusic();

    /// <summary>
    /// Overwrites the clip on the shared instance, so read it during dispatch.
    /// </summary>
    public static MessagePlayAudioMusic Create(AudioClip p_audioClip)
    {
        instance.audioClip = p_audioClip;
        return instance;
    }
}
