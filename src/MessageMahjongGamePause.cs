/*
 * Carries the isActivatePause flag. Create overwrites it on the one shared instance and returns
 * that same object.
 */
using UnityEngine;

public class MessageMahjongGamePause : IMessage
{
    public bool isActivatePause;

    // Private so it can't be constructed
    private MessageMahjongGamePause()
    {

    }

    private static MessageMahjongGamePause instance = new MessageMahjongGamePause();

    public static MessageMahjongGamePause Create(bool p_isActivatePause)
    {
        instance.isActivatePause = p_isActivatePause;
        return instance;
    }
}
