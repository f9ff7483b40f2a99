using System;
using UnityEngine;

/// <summary>
/// Updates the name, email, country and photo of a player the server knows by its player_key.
/// </summary>
public class MessageWebServer_UPDATE_PLAYER : MessageWebServer
{
    // Private so it can't be constructed
    private MessageWebServer_UPDATE_PLAYER() : base(Type.UPDATE_PLAYER)
    {

    }

    /// <summary>
    /// A new message each call. The photo, when there is one, goes as base 64 text in the field
    /// "photo".
    /// </summary>
    public static MessageWebServer_UPDATE_PLAYER Create(string p_playerKey, string p_name, string p_email, string p_country, byte[] p_photo,
                                                        Action<MessageWebServer> p_onSuccess, Action<MessageWebServer> p_onFailure)
    {
        MessageWebServer_UPDATE_PLAYER msg = new MessageWebServer_UPDATE_PLAYER();
        msg.wwwForm.AddField("player_key", p_playerKey);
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
