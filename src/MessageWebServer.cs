using System;
using UnityEngine;

/// <summary>
/// A request to the statistics web server, run by GlobalWebServerBehaviour: the form is posted to
/// url, then onSuccess or onFailure is called with this message. The form always holds the field
/// "type" with the name of the request type.
/// </summary>
public class MessageWebServer : IMessage
{
    /// <summary>
    /// The requests the server knows; the name is what the field "type" carries.
    /// </summary>
    public enum Type
    {
        ADD_GAME_SESSION,
        CREATE_PLAYER,
        UPDATE_PLAYER,
        ADD_A_GAME_STATISTICS,
        TYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT,
        TYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUTS_OF_GIVEN_MEDAL,
        TYPE_PLAYER_BEST_SCORE_AND_WORLD_RANK_AND_BEST_SCORE_FOR_THEME,
        TYPE_WORLD_BEST_SCORE_FOR_ALL_THEMES
    }

    public string url;
    public WWWForm wwwForm;
    public Type type;
    public Action<MessageWebServer> onSuccess;
    public Action<MessageWebServer> onFailure;

    /// <summary>
    /// The answer's text; set only when the server answered.
    /// </summary>
    public string result;

    /// <summary>
    /// Set when the server answered but without DB_ACTIONS_OK, so a failure with this flag is a
    /// refusal and not a missing connection.
    /// </summary>
    public bool isConnectionToTheServerWorked;

    protected MessageWebServer(Type p_type)
    {
        url = GlobalUtils.WEB_SERVER_STATS_URL;
        type = p_type;
        wwwForm = new WWWForm();
        wwwForm.AddField("type", p_type.ToString());
    }

    /// <summary>
    /// The value of a "key=value" line of the answer, or null when the answer has no such line.
    /// </summary>
    public string GetResultValue(string p_key)
    {
        foreach (string line in result.Split('\n'))
        {
            if (line.StartsWith(p_key + "="))
                return line.Substring(p_key.Length + 1).Trim();
        }
        return null;
    }
}
