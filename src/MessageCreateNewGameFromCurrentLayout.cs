/*
 * Carries a seed; Create overwrites it on the single shared instance before returning that
 * instance.
 */
using UnityEngine;

public class MessageCreateNewGameFromCurrentLayout : IMessage
{
    public int seed;

    // Private so it can't be constructed
    private MessageCreateNewGameFromCurrentLayout()
    {
        
    }

    private static MessageCreateNewGameFromCurrentLayout instance = new MessageCreateNewGameFromCurrentLayout();

    public static MessageCreateNewGameFromCurrentLayout Create(int p_seed)
    {
        // Any holder of an earlier result sees this new seed too.
        instance.seed = p_seed;
        return instance;
    }
}
