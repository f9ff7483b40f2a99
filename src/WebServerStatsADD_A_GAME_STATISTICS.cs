/*
 * Sends one finished game's StatisticEntry to the statistics server for a player: PostRequest,
 * given the player key, posts the entry and hands the server's answer to the inherited
 * OnRequestSuccess or OnRequestFailure.
 */
using System;
using UnityEngine;

/// <summary>
/// Posts one finished game of a player to the statistics server.
/// </summary>
public class WebServerStatsADD_A_GAME_STATISTICS : WebServerStatsUsingPlayer
{
    public StatisticEntry entry;

    public WebServerStatsADD_A_GAME_STATISTICS(StatisticEntry p_entry, string p_playerId, Action<State> p_onDone)
        : base(p_playerId, p_onDone)
    {
        entry = p_entry;
    }

    protected override void PostRequest(string p_playerKey)
    {
        MessageDispatcher.Instance.postMessage(MessageWebServer_ADD_A_GAME_STATISTICS.Create(p_playerKey, entry,
                                                                                             OnRequestSuccess, OnRequestFailure));
    }
}
