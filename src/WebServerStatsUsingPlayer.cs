using System;
using UnityEngine;

/// <summary>
/// A statistics request made for a player. DoUpdate first creates the player on the server when it
/// has no player key yet, then posts the request with the key; the outcome goes to the callback as
/// a State.
/// </summary>
public abstract class WebServerStatsUsingPlayer
{
    public enum State
    {
        OK_FROM_SERVER,
        OK_FROM_CACHE,
        NOK_NO_SERVER_OR_NO_CONNECTION,
        NOK_PLAYER_NOT_CREATED
    }

    protected string playerId;
    private Action<State> onDone;

    protected WebServerStatsUsingPlayer(string p_playerId, Action<State> p_onDone)
    {
        playerId = p_playerId;
        onDone = p_onDone;
    }

    public void DoUpdate()
    {
        PlayerDefinition pd = UserPreferences.GetPlayerDefinition(playerId);
        if (pd.IsKeysDefined())
        {
            PostRequest(pd.GetPlayerKey());
        }
        else
        {
            new WebServerStatsCREATE_UPDATE_PLAYER(playerId, pd, null, OnPlayerCreated).UpdateFromServer();
        }
    }

    private void OnPlayerCreated(bool p_isOK, string p_playerId, PlayerDefinition p_pd)
    {
        if (p_isOK)
            PostRequest(p_pd.GetPlayerKey());
        else
            Done(State.NOK_NO_SERVER_OR_NO_CONNECTION);
    }

    /// <summary>
    /// Posts the request; its callbacks end with OnRequestSuccess / OnRequestFailure.
    /// </summary>
    protected abstract void PostRequest(string p_playerKey);

    protected virtual void OnRequestSuccess(MessageWebServer p_msg)
    {
        Done(State.OK_FROM_SERVER);
    }

    /// <summary>
    /// An answer without DB_ACTIONS_OK means the server refused the player key.
    /// </summary>
    protected virtual void OnRequestFailure(MessageWebServer p_msg)
    {
        Done(p_msg.isConnectionToTheServerWorked ? State.NOK_PLAYER_NOT_CREATED : State.NOK_NO_SERVER_OR_NO_CONNECTION);
    }

    protected void Done(State p_state)
    {
        onDone(p_state);
    }
}
