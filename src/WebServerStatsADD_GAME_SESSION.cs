using UnityEngine;

/// <summary>
/// Tells the statistics server that a game session started.
/// </summary>
public class WebServerStatsADD_GAME_SESSION
{
    /// <summary>
    /// Posts the request; the outcome is only logged.
    /// </summary>
    public void DoUpdate()
    {
        MessageDispatcher.Instance.postMessage(MessageWebServer_ADD_GAME_SESSION.Create(UserPreferences.GetUniqueIdentifier(),
                                                                                        UserPreferences.GetVersion().ToString(),
                                                                                        OnSuccess, OnFailure));
    }

    private void OnSuccess(MessageWebServer p_msg)
    {
        Debug.Log("Game session posted to the statistics server");
    }

    private void OnFailure(MessageWebServer p_msg)
    {
        Debug.Log("Game session not posted to the statistics server");
    }
}
