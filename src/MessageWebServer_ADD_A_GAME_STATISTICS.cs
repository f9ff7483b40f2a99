using System;
using UnityEngine;

/// <summary>
/// Posts one finished game of a player; the server refuses a player_key it does not know.
/// </summary>
public class MessageWebServer_ADD_A_GAME_STATISTICS : MessageWebServer
{
    // Private so it can't be constructed
    private MessageWebServer_ADD_A_GAME_STATISTICS() : base(Type.ADD_A_GAME_STATISTICS)
    {

    }

    /// <summary>
    /// A new message each call. Enum values go by name.
    /// </summary>
    public static MessageWebServer_ADD_A_GAME_STATISTICS Create(string p_playerKey, StatisticEntry p_entry,
                                                                Action<MessageWebServer> p_onSuccess, Action<MessageWebServer> p_onFailure)
    {
        MessageWebServer_ADD_A_GAME_STATISTICS msg = new MessageWebServer_ADD_A_GAME_STATISTICS();
        msg.wwwForm.AddField("player_key", p_playerKey);
        msg.wwwForm.AddField("mode", p_entry.GetMode().ToString());
        msg.wwwForm.AddField("difficulty", p_entry.GetDifficulty().ToString());
        msg.wwwForm.AddField("theme", p_entry.GetThemeName());
        msg.wwwForm.AddField("layout", p_entry.GetLayoutName());
        msg.wwwForm.AddField("layout_crc", p_entry.GetLayoutDescriptionCRC().ToString());
        msg.wwwForm.AddField("date", p_entry.GetDate().ToString());
        msg.wwwForm.AddField("state", p_entry.GetState().ToString());
        msg.wwwForm.AddField("time", p_entry.GetTime().ToString());
        msg.wwwForm.AddField("score", p_entry.GetScore().ToString());
        msg.wwwForm.AddField("random", p_entry.GetRandom().ToString());
        msg.onSuccess = p_onSuccess;
        msg.onFailure = p_onFailure;
        return msg;
    }
}
