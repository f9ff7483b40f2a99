/*
 * Carries a score in one shared instance; each Create overwrites the value and returns that same
 * object.
 */
using UnityEngine;

public class MessageMahjongAddScore : IMessage
{
    public int score;

    // Private so it can't be constructed
    private MessageMahjongAddScore()
    {
        
    }

    private static MessageMahjongAddScore instance = new MessageMahjongAddScore();

    public static MessageMahjongAddScore Create(int p_score)
    {
        instance.score = p_score;
        return instance;
    }
}
