using UnityEngine;

/// <summary>
/// The TYPE_PLAYER_BEST_SCORE_AND_WORLD_RANK_AND_BEST_SCORE_FOR_THEME request. GlobalWebServerBehaviour listens for it; nothing sends it.
/// </summary>
public class MessageWebServer_TYPE_PLAYER_BEST_SCORE_AND_WORLD_RANK_AND_BEST_SCORE_FOR_THEME : MessageWebServer
{
    // Private so it can't be constructed
    private MessageWebServer_TYPE_PLAYER_BEST_SCORE_AND_WORLD_RANK_AND_BEST_SCORE_FOR_THEME() : base(Type.TYPE_PLAYER_BEST_SCORE_AND_WORLD_RANK_AND_BEST_SCORE_FOR_THEME)
    {

    }
}
