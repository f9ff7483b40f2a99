/*
 * Runs a single-slot download queue for files and asset bundles requested through the message
 * dispatcher. OnMessage appends each request to a ListOfElementsToDownload; every frame Update
 * calls ContinueDownloadingFiles, which takes the head of the queue and starts the
 * onAsynchronouslyLoadFile coroutine for it. The coroutine reports back through onLoadingSucceed
 * or onLoadingFailed, which run the requester's action, remove the element and clear
 * elementCurrentlyDownloaded so the next frame can start the next one. Loaded bundles are kept
 * with their file lists so later requests for those files reuse them, and cacheLocations is
 * reordered so the last location that worked is tried first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// GlobalFilesBehaviour
//======================================
public sealed class GlobalFilesBehaviour : MonoBehaviour, IMessageObserver
{
    /// <summary>
    /// Optional. When it is left unset, _mainToolBar stays null and no download progress is shown.
    /// </summary>
    public GameObject       mainToolBar     ;
    /// <summary>
    /// Resolved once in Awake from mainToolBar; while it is null, Update still advances the
    /// downloads but skips every progress call.
    /// </summary>
    private MainToolbarController   _mainToolBar    ;

    /// <summary>
    /// Each loaded bundle mapped to the file paths it contains. It is filled in onLoadingSucceed,
    /// searched by isFileExistsInAssetBundles and emptied by RemoveAssetBundles.
    /// </summary>
    private Dictionary<AssetBundle, List<string>>   assetBundlesFiles   = new Dictionary<AssetBundle, List<string>>();

    // The list where temporarly elements are loaded
    private ListOfElementsToDownload      list  = new ListOfElementsToDownload();

    /// <summary>
    /// Non-null while a coroutine is loading this element, which blocks ContinueDownloadingFiles
    /// from starting another. It is reset to null by the success and failure callbacks and by the
    /// abort branch.
    /// </summary>
    private ElementToDownload               elementCurrentlyDownloaded ;

    /// <summary>
    /// Largest queue length seen since the loading panel was shown. Zero means the panel is hidden,
    /// and it is the denominator of the progress ratio.
    /// </summary>
    private int                             _maxCountOfFilesToDownload  ;

    // Implementation of IMessageObserver
    //
    void IMessageObserver.OnMessage(IMessage p_msg)
    {
        // Matching is on the exact runtime type, so a subclass of one of these messages would
        // match no branch and be ignored.
        Type t = p_msg.GetType();

        if (t == typeof(MessageDownloadFile))
        {
            MessageDownloadFile msg = p_msg as MessageDownloadFile;
            // A null file list marks the element as a plain file rather than an asset bundle.
            AddFileToDownload(msg.www, msg.actionOnSuccess, msg.actionOnFailed, null);
        }
        else
        if (t == typeof(MessageDownloadAssetBundle))
        {
            MessageDownloadAssetBundle msg = p_msg as MessageDownloadAssetBundle;
            // A non-null file list is what later marks this element as an asset bundle, in
            // onLoadingSucceed and in the cache-location loop.
            AddFileToDownload(msg.www, msg.actionOnSuccess, msg.actionOnFailed, msg.assetBundleFiles);
        }
        else
        if (t == typeof(MessageUnloadAssetBundles))
        {
            RemoveAssetBundles();
        }
    }

    // Unity
    //
    private void OnApplicationQuit()
    {
    }

    // indexed by rank
    private readonly WWWIP.Location[] cacheLocations = new WWWIP.Location[] {
        WWWIP.Location.SomewhereInThemeFolder,
        WWWIP.Location.SomewhereInThemeFolderBis,
        WWWIP.Location.First,
        WWWIP.Location.DownloadedFromWebInThemeFolder,
        WWWIP.Location.SomewhereOnHardDrive
    };
    
    // Unity
    //
    private void Awake()
    {
        // The toolbar is optional; without it downloads run with no progress display.
        if (mainToolBar != null)
        {
            _mainToolBar = mainToolBar.GetComponent<MainToolbarController>();
        }
        // Keeps the queue and the loaded bundles alive across scene loads.
        DontDestroyOnLoad(this);

        // From here on OnMessage receives these three message types.
        MessageDispatcher.Instance.attachObserver(this, typeof(MessageDownloadFile));
        MessageDispatcher.Instance.attachObserver(this, typeof(MessageDownloadAssetBundle));
        MessageDispatcher.Instance.attachObserver(this, typeof(MessageUnloadAssetBundles));
    }

    // Unity
    // 
    public void Start()
    {
        
    }

    // Unity
    // 
    public void Update()
    {
        // First continue to download file if any in loading queue
        ContinueDownloadingFiles();
        // ContinueDownloadingFiles has already run, so downloading continues even when there is no
        // toolbar to update.
        if (_mainToolBar == null)
        {
            return;
        }
        // The count includes the element being downloaded, because it stays in the queue until a
        // callback removes it.
        int countOfElementsToDownload = list.GetCountOfElementsToDownload();
        if (countOfElementsToDownload > 0)
        {
            // if at least one file is going to be downloaded then show downloading status
            if(_maxCountOfFilesToDownload == 0)
            {
                // The panel is shown only on the transition from idle (max of zero) to having
                // work.
                _mainToolBar.ShowThemeLoadingPanel();
            }

            // Update the progression bar
            _maxCountOfFilesToDownload = Math.Max(countOfElementsToDownload, _maxCountOfFilesToDownload);
            // Progress is (max - remaining) / max, computed in float because Mathf.Max returns a
            // float. For example, max 5 with 2 remaining gives 0.6. Max only grows, so queuing
            // more files mid-batch lowers the ratio. Max is at least 1 here, so there is no
            // division by zero.
            float progress = Mathf.Max(0f, _maxCountOfFilesToDownload - countOfElementsToDownload)/_maxCountOfFilesToDownload;
            _mainToolBar.SetThemeLoadingProgressionPercentage(progress, _maxCountOfFilesToDownload);
        }
        else
        {
            // at last one wwwip that is being seeking is loaded, then hide progression bar
            if (_maxCountOfFilesToDownload != 0)
            {
                // When the queue empties, report 100%, hide the panel and reset max to zero so the
                // next batch shows the panel again.
                _mainToolBar.SetThemeLoadingProgressionPercentage(1.0f, _maxCountOfFilesToDownload);
                _mainToolBar.HideThemeLoadingPanel();
                _maxCountOfFilesToDownload = 0;
            }
        }
        // Per-file progress and byte count of the WWW currently in flight.
        if(countOfElementsToDownload > 0 && elementCurrentlyDownloaded != null)
        {
            WWWIP wwwip = elementCurrentlyDownloaded.wwwip;
            if(wwwip != null && wwwip.www != null)
            {
                _mainToolBar.SetThemeLoadingProgressionPercentageForFile(wwwip.www.progress, wwwip.www.bytesDownloaded);
            }
        }
    }

    // AssetBundles
    //
    private void RemoveAssetBundles()
    {
        // Unload(false) frees each bundle's data but leaves objects already loaded from it in
        // place.
        foreach (KeyValuePair<AssetBundle, List<string>> pair in assetBundlesFiles)
        {
            pair.Key.Unload(false);
        }
        // After clearing, isFileExistsInAssetBundles finds nothing, so later resource requests go
        // back to the cache locations.
        assetBundlesFiles.Clear();
        // Unused assets are released first, then a managed collection is forced.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    //========================================================
    // Lists

    private void AddFileToDownload(WWWIP p_www, Action<WWWIP> p_actionOnSuccess, Action<WWWIP> p_actionOnFailed, List<string> p_listOfFiles)
    {
        // A request without a failure action is logged and dropped. It is never queued, so neither
        // of its actions will ever run.
        if(p_actionOnFailed == null)
        {
            Debug.LogError("AddFileToDownload can always fail so please give an action on failure for: "+ p_www.AjustedResourcePath);
        }
        else
        {
            // Appended at the tail; elements are loaded in arrival order.
            list.AddElementToDownload(p_www, p_actionOnSuccess, p_actionOnFailed, p_listOfFiles);
        }

    }

    private int GetCountOfElementsToDownload()
    {
        return list.GetCountOfElementsToDownload();
    }

    /// <summary>
    /// Returns the list of adjusted paths that runs parallel to the queue, not a copy of it.
    /// </summary>
    private List<string> GetListOfFilesToDownload()
    {
        return list.GetListOfFilesToDownload();
    }

    //========================================================
    // Actual downloads


    private void ContinueDownloadingFiles()
    {
        // Only one element is in flight at a time; a new one starts only after the previous one
        // was cleared.
        if (elementCurrentlyDownloaded == null)
        {
            bool elementToDownloadFound = false;
            bool elementToDownloadFoundIsNotCompatible = false;
            // Skips head elements that are audio files the platform can't play. Each one is
            // removed without calling either of its actions, until a playable element is found or
            // the queue is empty.
            do
            {
                // Peeks at the head without removing it, so a non-removed element is returned
                // again on the next pass.
                elementCurrentlyDownloaded = list.getNextElementToDownload();
                elementToDownloadFound = (elementCurrentlyDownloaded != null);
                if (elementToDownloadFound)
                {
                    string audioFilePath = elementCurrentlyDownloaded.wwwip.AjustedResourcePath;
                    elementToDownloadFoundIsNotCompatible = GlobalUtils.isAudioFile(audioFilePath) && !GlobalUtils.isAudioFileCompatibleWithPlateform(audioFilePath);
                    if(elementToDownloadFoundIsNotCompatible)
                    {
                        list.removeElementToDownload(elementCurrentlyDownloaded.wwwip);
                    }
                }
            }
            while (elementToDownloadFound && elementToDownloadFoundIsNotCompatible);
            
            if (elementCurrentlyDownloaded != null)
            {
                // If the element is TypeDummy, the coroutine calls onLoadingSucceed before its
                // first yield, so the element is already finished and cleared when StartCoroutine
                // returns.
                StartCoroutine(onAsynchronouslyLoadFile(elementCurrentlyDownloaded.wwwip, onLoadingSucceed, onLoadingFailed));
            }
        }
        else
        {
            // Abort set on the WWWIP: the WWW is disposed and nulled, which ends the coroutine's
            // wait loop. The element is dropped here, and the coroutine then only logs the abort;
            // neither of the requester's actions runs.
            if (elementCurrentlyDownloaded.wwwip.abortFileTransfert)
            {
                elementCurrentlyDownloaded.wwwip.www.Dispose();
                elementCurrentlyDownloaded.wwwip.ForceNullWWW();
                System.GC.Collect();
                list.removeElementToDownload(elementCurrentlyDownloaded.wwwip);
                elementCurrentlyDownloaded = null;
            }
        }
    }

    /// <summary>
    /// Uses the actions stored on elementCurrentlyDownloaded rather than anything passed by the
    /// coroutine. If no element is current, it only logs.
    /// </summary>
    private void onLoadingSucceed(WWWIP p_www)
    {        
        if(elementCurrentlyDownloaded != null)
        {
            bool isFailedWhileLoadingAssetBundle = false;

            // if it is an asset bundle we need to register it and its file list
            if (elementCurrentlyDownloaded.listOfFiles != null)
            {
                // For a bundle request, a finished download with no assetBundle is turned into a
                // failure: the failure action runs instead of the success action.
                if (p_www.www.assetBundle != null)
                {
                    Debug.Log("AssetBundle loaded from: "+p_www.finalResourcePath);
                    // Registering the file list lets later requests for the bundle's files be
                    // served from memory by isFileExistsInAssetBundles.
                    assetBundlesFiles.Add(p_www.www.assetBundle, elementCurrentlyDownloaded.listOfFiles);
                }
                else
                {
                    Debug.LogError("GlobalFilesBehaviour has finished to download a file that should be an asset bundle because a list of files is given. But the assetBundle member of www is null! WWWIP is: "+p_www.finalResourcePath+"\nError is: "+p_www.www.error+"\nBytes downloaded:"+p_www.www.bytesDownloaded);
                    isFailedWhileLoadingAssetBundle = true;
                    elementCurrentlyDownloaded.actionOnFailed(p_www);
                }
            }
            if (!isFailedWhileLoadingAssetBundle)
            {
                elementCurrentlyDownloaded.actionOnSuccess(p_www);
            }
            // Removal happens after the action, so the queue count still includes this element
            // while the action runs. Clearing the current element lets the next Update start the
            // following one.
            list.removeElementToDownload(p_www);
            elementCurrentlyDownloaded = null;
        }
        else
        {
            Debug.LogError("GlobalFilesBehaviour has finished do download a file successfully but instance has been lost: " + p_www.AjustedResourcePath);
        }
    }

    /// <summary>
    /// Mirrors onLoadingSucceed: the requester's failure action runs, then the element leaves the
    /// queue and the slot is freed.
    /// </summary>
    private void onLoadingFailed(WWWIP p_www)
    {
        if (elementCurrentlyDownloaded != null)
        {
            elementCurrentlyDownloaded.actionOnFailed(p_www);
            list.removeElementToDownload(p_www);
            elementCurrentlyDownloaded = null;
        }
        else
        {
            Debug.LogError("GlobalFilesBehaviour has failed do download a file successfully and instance has been lost: " + p_www.AjustedResourcePath);
        }
    }

    // Check whether or not the given p_path is included in an already loaded asset bundles.
    // If present return the asset bundle instance in which it is included.
    //
    private AssetBundle isFileExistsInAssetBundles(string p_path)
    {
        // Linear scan over every bundle's list with exact string matching; the first bundle whose
        // list contains the path wins, and null is returned when none does.
        AssetBundle bundle = null;
        foreach (KeyValuePair<AssetBundle, List<string>> pair in assetBundlesFiles)
        {
            if (pair.Value.Contains(p_path))
            {
                bundle = pair.Key;
                break;
            }
        }

        return bundle;
    }

    // Load asynchronously a file or an asset bundle contained in the resources section.
    // If not loading using this method, there is an error: "client called locking code while another lock is already held! This could potentionally be a threading deadlock."
    //
    private IEnumerator onAsynchronouslyLoadFile(WWWIP p_wwwip, Action<WWWIP> p_actionOnSuccess, Action<WWWIP> p_actionOnFailed)
    {
        if (p_wwwip != null)
        {
            if (p_actionOnSuccess != null)
            {
                string urlDownloaded = null;

                // TypeDummy needs no loading: success is reported at once, with no WWW and no
                // freeWWWMemory.
                if (p_wwwip.type == WWWIP.Type.TypeDummy)
                {
                    p_actionOnSuccess(p_wwwip);
                }
                else
                {
                    // Set when a local file is missing, and preset for the cache-location search
                    // until a location succeeds. It stops a finished, error-free WWW left from a
                    // failed attempt from being read as success.
                    bool isDirectDownloadFailed = false;

                    if (p_wwwip.type == WWWIP.Type.TypeLocalMachineAbsolutePath)
                    {
                        // A missing local file creates no WWW at all, which leads to the failure
                        // branch below.
                        if (!FilesUtils.IsFileExists(p_wwwip.AjustedResourcePath))
                        {
                            isDirectDownloadFailed = true;
                        }
                        else
                        {
                            // The wait that follows polls p_wwwip.www rather than the returned
                            // object, and it stops early if an abort has nulled it.
                            WWW wwwToDownload = p_wwwip.createWWWToLocalFile(WWWIP.Location.SomewhereOnHardDrive);
                            if (wwwToDownload != null)
                            {
                                urlDownloaded = wwwToDownload.url;
                                // Wait for download to complete
                                while (p_wwwip.www != null && !p_wwwip.www.isDone)
                                {
                                    yield return null;
                                }
                                // The error is only logged here; the outcome is decided in the try
                                // block below.
                                if (p_wwwip.www != null && p_wwwip.www.error != null)
                                {
                                    Debug.Log("onAsynchronouslyLoadFile p_wwwip.www.error != null. Failed to download: " + p_wwwip.www.url);
                                }
                            }
                        }
                    }
                    else
                    if (p_wwwip.type == WWWIP.Type.TypeWebFile)
                    {
                        // Web files are fetched from the First location only, with no fallback to
                        // other locations.
                        WWW wwwToDownload = p_wwwip.createWWWToLocalFile(WWWIP.Location.First);
                        if (wwwToDownload != null)
                        {
                            urlDownloaded = wwwToDownload.url;
                            // Wait for download to complete
                            while (p_wwwip.www != null && !p_wwwip.www.isDone)
                            {
                                yield return null;
                            }
                            if (p_wwwip.www != null && p_wwwip.www.error != null)
                            {
                                Debug.Log("onAsynchronouslyLoadFile p_wwwip.www.error != null. Failed to download: "+p_wwwip.www.url);
                            }
                        }
                        else
                        {
                            Debug.Log("onAsynchronouslyLoadFile l_wwwToDownload is null");
                        }
                    }
                    else
                    {
                        AssetBundle assetBundle = isFileExistsInAssetBundles(p_wwwip.InitialResourcePath);
                        // check if asset bundle is already loaded otherwise load it asynchronously
                        if (assetBundle != null)
                        {
                            p_wwwip.assetBundle = assetBundle;
                        }
                        else
                        {
                            // Failure is assumed until some location yields a usable result.
                            isDirectDownloadFailed = true;
                            int rank = 0;
                            int length = cacheLocations.Length;
                            // Locations are tried in their current rank order, stopping at the
                            // first success. A location whose WWW can't be created is skipped
                            // without logging.
                            for (; rank <length; rank++)
                            {
                                WWWIP.Location location = cacheLocations[rank];
                                
                                WWW wwwToDownload = p_wwwip.createWWWToLocalFile(location);
                                string loadingBundleLog = string.Empty;
                                if (wwwToDownload != null)
                                {
                                    urlDownloaded = wwwToDownload.url;
                                    loadingBundleLog += "Loading file " + urlDownloaded;
                                    // Wait for download to complete
                                    while (p_wwwip.www != null && !p_wwwip.www.isDone)
                                    {
                                        yield return null;
                                    }
                                    // Aborted: ContinueDownloadingFiles has released the www and
                                    // the element, and the abort is reported below.
                                    if (p_wwwip.www == null)
                                    {
                                        break;
                                    }
                                    // For bundle requests, a completed download without an
                                    // assetBundle counts as a failure of this location, so the
                                    // next location is tried.
                                    bool isFailedToDownloadAssetBundle = elementCurrentlyDownloaded.listOfFiles != null && p_wwwip.www.assetBundle == null;
                                    if (p_wwwip.www.error == null && p_wwwip.www.isDone && !isFailedToDownloadAssetBundle)
                                    {
                                        // update the download engine & location choice matrice
                                        if (rank != 0)
                                        {
                                            // Move-to-front: entries 0..rank-1 shift up one slot
                                            // and the working location takes slot 0. For example,
                                            // [A,B,C,D,E] with success at rank 2 becomes
                                            // [C,A,B,D,E]. The order is shared by all later loads.
                                            for(;rank > 0; rank--)
                                            {
                                                cacheLocations[rank] = cacheLocations[rank - 1];
                                            }
                                            cacheLocations[rank] = location;
                                        }
                                        isDirectDownloadFailed = false;
                                        Debug.Log(loadingBundleLog);
                                        break;
                                    }
                                    else
                                    {
                                        // The failed attempt is only logged, and the loop moves on
                                        // to the next location.
                                        loadingBundleLog += isFailedToDownloadAssetBundle ? " ... Download finished but failed" : string.Empty;
                                        loadingBundleLog += " ... www.isDone=" + p_wwwip.www.isDone;
                                        if (p_wwwip.www.error != null)
                                        {
                                            loadingBundleLog += " www.error=" + p_wwwip.www.error + "\n";
                                        }

                                        Debug.Log(loadingBundleLog);
                                    }
                                }
                            }
                        }
                    }

                    // The outcome is decided in this order: aborted (no action), bundle already in
                    // memory, finished WWW with no error, then failure. Exceptions thrown here,
                    // including those from the actions, are logged and end the coroutine.
                    try
                    {
                        if (p_wwwip.abortFileTransfert)
                        {
                            Debug.Log("Download of this file has been aborted: " + urlDownloaded);
                        }
                        else
                        if (p_wwwip.assetBundle != null)
                        {
                            Debug.Log("Download of this file is ok. It is an assetbundle");
                            // The bundle branch reports success even when no WWW exists, which is
                            // the case when the bundle came from assetBundlesFiles.
                            p_actionOnSuccess(p_wwwip);
                        }
                        else
                        if (p_wwwip.www != null && p_wwwip.www.error == null && p_wwwip.www.isDone && !isDirectDownloadFailed)
                        {
                            p_actionOnSuccess(p_wwwip);
                        }
                        else
                        if (p_actionOnFailed != null)
                        {
                            Debug.Log("Download of this file failed: p_wwwip.www = " + (p_wwwip.www != null ? "XXXX" : "NULL") + "p_wwwip.www.error = " + (p_wwwip.www != null && p_wwwip.www.error == null ? "XXXX" : "NULL") + "p_wwwip.www.isDone = " + (p_wwwip.www != null && p_wwwip.www.isDone ? "true" : "false") + "l_isDirectDownloadFailed = " + isDirectDownloadFailed);
                            p_actionOnFailed(p_wwwip);
                        }
                        else
                        {
                            Debug.LogError("onAsynchronouslyLoadFile failed to download: " + p_wwwip.www.url + " with error: " + (p_wwwip.www.error == null ? "NULL" : p_wwwip.www.error));
                        }
                        p_wwwip.freeWWWMemory();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.ToString() + "\n" + e.StackTrace);
                    }
                }
            }
            else
            {
                Debug.LogWarning("onAsynchronouslyLoadFile didn't load file: " + p_wwwip.AjustedResourcePath + " because there is nothing to do on loading finish");
            }
        }
        else
        {
            Debug.LogError("onAsynchronouslyLoadFile failed because p_wwwip is null");
        }
    }

}

// ElementToDownload
//=================================================
internal sealed class ElementToDownload
{
    // CONSTRUCTOR
    //
    public ElementToDownload(WWWIP p_www, Action<WWWIP> p_actionOnSuccess, Action<WWWIP> p_actionOnFailed, List<string> p_listOfFiles)
    {
        // All four values are fixed at construction; the setters are private. A null listOfFiles
        // means a plain file, and a non-null one means an asset bundle with its contents.
        wwwip = p_www;
        actionOnSuccess = p_actionOnSuccess;
        actionOnFailed = p_actionOnFailed;
        listOfFiles = p_listOfFiles;
    }

    // Properties
    //
    public WWWIP wwwip
    {
        private set;
        get;
    }

    public Action<WWWIP> actionOnSuccess
    {
        private set;
        get;
    }

    public Action<WWWIP> actionOnFailed
    {
        private set;
        get;
    }

    public List<string> listOfFiles
    {
        private set;
        get;
    }

}

//==================================================
// ListOfElementsToDownload
//==================================================
internal sealed class ListOfElementsToDownload
{
    /// <summary>
    /// FIFO queue whose head is the element being, or about to be, downloaded.
    /// </summary>
    private List<ElementToDownload>    loadingQueue    = new List<ElementToDownload>();
    /// <summary>
    /// Parallel to loadingQueue: entry i is the adjusted path of loadingQueue[i]. Add and remove
    /// work on both lists at the same index to keep them aligned.
    /// </summary>
    private List<string>               filesCache      = new List<string>();

    public void Clear()
    {
        loadingQueue.Clear();

        // cache stuff
        filesCache.Clear();
    }

    public int GetCountOfElementsToDownload()
    {
        return loadingQueue.Count;
    }

    public List<string> GetListOfFilesToDownload()
    {
        // Returns the live list, so callers see later additions and removals.
        return filesCache;
    }

    public ElementToDownload getNextElementToDownload()
    {
        // Peek only; elements leave the queue solely through removeElementToDownload.
        if (loadingQueue.Count > 0)
        {
            return loadingQueue[0];
        }
        return null;
    }

    public void AddElementToDownload(WWWIP p_www, Action<WWWIP> p_actionOnSuccess, Action<WWWIP> p_actionOnFailed, List<string> p_listOfFiles)
    {
        loadingQueue.Add(new ElementToDownload(p_www, p_actionOnSuccess, p_actionOnFailed, p_listOfFiles));

        // cache stuff
        filesCache.Add(p_www.AjustedResourcePath);
    }

    public void removeElementToDownload(WWWIP p_www)
    {
        bool isFileFound = false;
        // Removes only the first element whose wwwip is == to the argument. If none matches, it
        // logs and changes nothing.
        for (int rank = 0, length = loadingQueue.Count; rank < length; rank++)
        {
            ElementToDownload element = loadingQueue[rank];
            if (element.wwwip == p_www)
            {
                loadingQueue.RemoveAt(rank);
                // Removing at the same index keeps filesCache aligned with loadingQueue.
                filesCache.RemoveAt(rank);
                isFileFound = true;
                break;
            }
        }
        if (!isFileFound)
        {
            Debug.LogError("Try to remove unexisting ElementToDownload from list of elements to download: " + p_www.AjustedResourcePath);
        }
    }

    private string extractFileName(WWWIP p_www)
    {
        // Takes the text after the last '/'; without a slash LastIndexOf gives -1, so k is 0 and
        // the whole path is returned. For example, "a/b/c.png" gives k = 4 and "c.png".
        int k = Math.Max(0, (p_www.AjustedResourcePath.LastIndexOf("/") + 1));
        return p_www.AjustedResourcePath.Substring(k);
    }
}
