/*
 * Carries a score; Create overwrites it on the single static instance and returns that same object
 * each call.
 */
using UnityEngine;

public class MessageMahjongGameScoreUpdated : IMessage
{
    public int score;

    // Private so it can't be constructed
    private MessageMahjongGameScoreUpdated()
    {
        
    }

    private static MessageMahjongGameScoreUpdated instance = new MessageMahjongGameScoreUpdated();

    public static MessageMahjongGameScoreUpdated Create(int p_score)
    {
        instance.score = p_score;
        return instance;
    }
}
