using System;
using UnityEngine;

/// <summary>
/// Sends a player's name, email, country and photo to the statistics server: creates the player
/// there when it has no player key yet, else updates it.
/// </summary>
public class WebServerStatsCREATE_UPDATE_PLAYER
{
    private string playerId;
    private PlayerDefinition playerDefinition;
    private byte[] photo;
    private Action<bool, string, PlayerDefinition> onDone;

    /// <summary>
    /// p_photo may be null. p_onDone gets whether the server took it, the player id and the
    /// definition.
    /// </summary>
    public WebServerStatsCREATE_UPDATE_PLAYER(string p_playerId, PlayerDefinition p_playerDefinition, byte[] p_photo,
                                              Action<bool, string, PlayerDefinition> p_onDone)
    {
        playerId = p_playerId;
        playerDefinition = p_playerDefinition;
        photo = p_photo;
        onDone = p_onDone;
    }

    public void UpdateFromServer()
    {
        PlayerDefinition pd = playerDefinition;
        if (pd.IsKeysDefined())
        {
            MessageDispatcher.Instance.postMessage(MessageWebServer_UPDATE_PLAYER.Create(pd.GetPlayerKey(), pd.GetName(), pd.GetEmail(), pd.GetCountry(), photo,
                                                                                         OnSuccess, OnFailure));
        }
        else
        {
            MessageDispatcher.Instance.postMessage(MessageWebServer_CREATE_PLAYER.Create(UserPreferences.GetUniqueIdentifier(), pd.GetName(), pd.GetEmail(), pd.GetCountry(), photo,
                                                                                         OnSuccess, OnFailure));
        }
    }

    /// <summary>
    /// A creation's answer holds the new player key; the definition is stored as updated on the
    /// server.
    /// </summary>
    private void OnSuccess(MessageWebServer p_msg)
    {
        if (p_msg.type == MessageWebServer.Type.CREATE_PLAYER)
            playerDefinition.SetPlayerKey(p_msg.GetResultValue("player_key"));
        playerDefinition.SetIsUpdatedOnServer(true);
        UserPreferences.UpdatePlayerDefinition(playerId, playerDefinition);
        onDone(true, playerId, playerDefinition);
    }

    private void OnFailure(MessageWebServer p_msg)
    {
        onDone(false, playerId, playerDefinition);
    }
}
