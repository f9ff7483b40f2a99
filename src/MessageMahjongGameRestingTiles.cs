/*
 * Carries a count of resting tiles in one shared instance; each Create call overwrites the count
 * and returns that object.
 */
using UnityEngine;

public class MessageMahjongGameRestingTiles : IMessage
{
    public int countOfRestingTiles;

    // Private so it can't be constructed
    private MessageMahjongGameRestingTiles()
    {

    }

    private static MessageMahjongGameRestingTiles instance = new MessageMahjongGameRestingTiles();

    public static MessageMahjongGameRestingTiles Create(int p_count)
    {
        instance.countOfRestingTiles = p_count;
        return instance;
    }
}
