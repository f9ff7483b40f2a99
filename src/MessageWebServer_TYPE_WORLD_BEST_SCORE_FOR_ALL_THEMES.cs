using UnityEngine;

/// <summary>
/// The TYPE_WORLD_BEST_SCORE_FOR_ALL_THEMES request. GlobalWebServerBehaviour listens for it; nothing sends it.
/// </summary>
public class MessageWebServer_TYPE_WORLD_BEST_SCORE_FOR_ALL_THEMES : MessageWebServer
{
    // Private so it can't be constructed
    private MessageWebServer_TYPE_WORLD_BEST_SCORE_FOR_ALL_THEMES() : base(Type.TYPE_WORLD_BEST_SCORE_FOR_ALL_THEMES)
    {

    }
}
