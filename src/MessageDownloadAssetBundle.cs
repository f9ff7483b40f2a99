using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Asks GlobalFilesBehaviour to load an asset bundle; the files it holds are then served from it.
/// </summary>
public class MessageDownloadAssetBundle : IMessage
{
    public WWWIP www;
    /// <summary>
    /// The paths of the files the bundle holds, as the requests for them give them.
    /// </summary>
    public List<string> assetBundleFiles;
    public Action<WWWIP> actionOnSuccess;
    public Action<WWWIP> actionOnFailed;

    // Private so it can't be constructed
    private MessageDownloadAssetBundle()
    {

    }

    /// <summary>
    /// A new message each call, since several requests can wait in the queue at once.
    /// </summary>
    public static MessageDownloadAssetBundle Create(WWWIP p_www, List<string> p_assetBundleFiles, Action<WWWIP> p_actionOnSuccess, Action<WWWIP> p_actionOnFailed)
    {
        MessageDownloadAssetBundle msg = new MessageDownloadAssetBundle();
        msg.www = p_www;
        msg.assetBundleFiles = p_assetBundleFiles;
        msg.actionOnSuccess = p_actionOnSuccess;
        msg.actionOnFailed = p_actionOnFailed;
        return msg;
    }
}
