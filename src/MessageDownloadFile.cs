using UnityEngine;
using System;

/// <summary>
/// Asks GlobalFilesBehaviour to load a file, then to call one of the two actions with it.
/// </summary>
public class MessageDownloadFile : IMessage
{
    public WWWIP www;
    public Action<WWWIP> actionOnSuccess;
    public Action<WWWIP> actionOnFailed;

    // Private so it can't be constructed
    private MessageDownloadFile()
    {

    }

    /// <summary>
    /// A new message each call, since several requests can wait in the queue at once.
    /// </summary>
    public static MessageDownloadFile Create(WWWIP p_www, Action<WWWIP> p_actionOnSuccess, Action<WWWIP> p_actionOnFailed)
    {
        MessageDownloadFile msg = new MessageDownloadFile();
        msg.www = p_www;
        msg.actionOnSuccess = p_actionOnSuccess;
        msg.actionOnFailed = p_actionOnFailed;
        return msg;
    }
}
