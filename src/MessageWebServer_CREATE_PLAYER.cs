using System;
using UnityEngine;

/// <summary>
/// Creates a player on the server; the answer holds the new player_key.
/// </summary>
public class MessageWebServer_CREATE_PLAYER : MessageWebServer
{
    // Private so it can't be constructed
    private MessageWebServer_CREATE_PLAYER() : base(Type.CREATE_PLAYER)
    {

    }

    /// <summary>
    /// A new message each call. The photo, when there is one, goes as base 64 text in the field
    /// "photo".
    /// </summary>
    public static MessageWebServer_CREATE_PLAYER Create(string p_uniqueIdentifier, string p_name, string p_email, string p_country, byte[] p_photo,
                                                        Action<MessageWebServer> p_onSuccess, Action<MessageWebServer> p_onFailure)
    {
        MessageWebServer_CREATE_PLAYER msg = new MessageWebServer_CREATE_PLAYER();
        msg.wwwForm.AddField("unique_identifier", p_uniqueIdentifier);
        msg.wwwForm.AddField("name", p_name);
        msg.wwwForm.AddField("email", p_email);
        msg.wwwForm.AddField("country", p_country);
        if (p_photo != null)
            msg.wwwForm.AddField("photo", Convert.ToBase64String(p_photo));
        msg.onSuccess = p_onSuccess;
        msg.onFailure = p_onFailure;
        return msg;
    }
}
