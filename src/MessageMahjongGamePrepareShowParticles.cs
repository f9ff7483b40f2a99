/*
 * A message without fields; Create always returns the same static instance, so sending it
 * allocates nothing.
 */
using UnityEngine;

public class MessageMahjongGamePrepareShowParticles : IMessage
{
    // Private so it can't be constructed
    private MessageMahjongGamePrepareShowParticles()
    {

    }

    private static MessageMahjongGamePrepareShowParticles instance = new MessageMahjongGamePrepareShowParticles();

    public static MessageMahjongGamePrepareShowParticles Create()
    {
        return instance;
    }
}
