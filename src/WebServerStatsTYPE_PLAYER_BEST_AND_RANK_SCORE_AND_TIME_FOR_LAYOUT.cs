using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads a player's best score and time on one layout, their world ranks and the world bests.
/// Each answer is kept for the rest of the run, so when the server can't be reached the kept answer
/// to the same request is given as OK_FROM_CACHE.
/// </summary>
public class WebServerStatsTYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT : WebServerStatsUsingPlayer
{
    /// <summary>
    /// The six values of an answer, -1 where the server has none.
    /// </summary>
    public class ReadTask
    {
        public int playerScore = -1;
        public int bestScore = -1;
        public int rankScore = -1;
        public int playerTime = -1;
        public int bestTime = -1;
        public int rankTime = -1;
    }

    private static Dictionary<string, ReadTask> cache = new Dictionary<string, ReadTask>();

    /// <summary>
    /// Filled when the callback gets OK_FROM_SERVER or OK_FROM_CACHE.
    /// </summary>
    public ReadTask readTask;

    private StatisticEntry.Difficulty difficulty;
    private string theme;
    private string layoutName;

    public WebServerStatsTYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT(StatisticEntry.Difficulty p_difficulty, string p_theme, string p_layoutName,
                                                                            string p_playerId, Action<State> p_onDone)
        : base(p_playerId, p_onDone)
    {
        difficulty = p_difficulty;
        theme = p_theme;
        layoutName = p_layoutName;
    }

    private string GetCacheKey()
    {
        return playerId + GlobalUtils.INNER_STRING_SEPARATOR + difficulty + GlobalUtils.INNER_STRING_SEPARATOR +
               theme + GlobalUtils.INNER_STRING_SEPARATOR + layoutName;
    }

    protected override void PostRequest(string p_playerKey)
    {
        MessageDispatcher.Instance.postMessage(MessageWebServer_TYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT.Create(p_playerKey, difficulty, theme, layoutName,
                                                                                                                          OnRequestSuccess, OnRequestFailure));
    }

    protected override void OnRequestSuccess(MessageWebServer p_msg)
    {
        ReadTask task = new ReadTask();
        task.playerScore = int.Parse(p_msg.GetResultValue("player_score"));
        task.bestScore = int.Parse(p_msg.GetResultValue("best_score"));
        task.rankScore = int.Parse(p_msg.GetResultValue("rank_score"));
        task.playerTime = int.Parse(p_msg.GetResultValue("player_time"));
        task.bestTime = int.Parse(p_msg.GetResultValue("best_time"));
        task.rankTime = int.Parse(p_msg.GetResultValue("rank_time"));
        readTask = task;
        cache[GetCacheKey()] = task;
        Done(State.OK_FROM_SERVER);
    }

    protected override void OnRequestFailure(MessageWebServer p_msg)
    {
        if (!p_msg.isConnectionToTheServerWorked && cache.TryGetValue(GetCacheKey(), out readTask))
            Done(State.OK_FROM_CACHE);
        else
            base.OnRequestFailure(p_msg);
    }
}
