using System;
using UnityEngine;

/// <summary>
/// Tells the server that the game was started, with the installation's identifier and version.
/// </summary>
public class MessageWebServer_ADD_GAME_SESSION : MessageWebServer
{
    // Private so it can't be constructed
    private MessageWebServer_ADD_GAME_SESSION() : base(Type.ADD_GAME_SESSION)
    {

    }

    /// <summary>
    /// A new message each call, since several requests can wait in the queue at once.
    /// </summary>
    public static MessageWebServer_ADD_GAME_SESSION Create(string p_uniqueIdentifier, string p_version,
                                                           Action<MessageWebServer> p_onSuccess, Action<MessageWebServer> p_onFailure)
    {
        MessageWebServer_ADD_GAME_SESSION msg = new MessageWebServer_ADD_GAME_SESSION();
        msg.wwwForm.AddField("unique_identifier", p_uniqueIdentifier);
        msg.wwwForm.AddField("version", p_version);
        msg.onSuccess = p_onSuccess;
        msg.onFailure = p_onFailure;
        return msg;
    }
}
