using UnityEngine;

/// <summary>
/// Posted once a new grid is built and its components initialized.
/// </summary>
public class MessageMahjongGridReadyToBePlayed : IMessage
{
    // Private so it can't be constructed
    private MessageMahjongGridReadyToBePlayed()
    {

    }

    private static MessageMahjongGridReadyToBePlayed instance = new MessageMahjongGridReadyToBePlayed();

    public static MessageMahjongGridReadyToBePlayed Create()
    {
        return instance;
    }
}
