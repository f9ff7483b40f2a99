using System;
using UnityEngine;

/// <summary>
/// Asks for a player's best score and time on one layout, their world ranks and the world bests.
/// The answer holds player_score, best_score, rank_score, player_time, best_time and rank_time,
/// -1 where there is none.
/// </summary>
public class MessageWebServer_TYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT : MessageWebServer
{
    // Private so it can't be constructed
    private MessageWebServer_TYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT() : base(Type.TYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT)
    {

    }

    /// <summary>
    /// A new message each call. The difficulty goes by name.
    /// </summary>
    public static MessageWebServer_TYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT Create(string p_playerKey, StatisticEntry.Difficulty p_difficulty,
                                                                                              string p_theme, string p_layout,
                                                                                              Action<MessageWebServer> p_onSuccess, Action<MessageWebServer> p_onFailure)
    {
        MessageWebServer_TYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT msg = new MessageWebServer_TYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT();
        msg.wwwForm.AddField("player_key", p_playerKey);
        msg.wwwForm.AddField("difficulty", p_difficulty.ToString());
        msg.wwwForm.AddField("theme", p_theme);
        msg.wwwForm.AddField("layout", p_layout);
        msg.onSuccess = p_onSuccess;
        msg.onFailure = p_onFailure;
        return msg;
    }
}
