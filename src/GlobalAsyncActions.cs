using UnityEngine;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Global actions for mahjong game.
/// </summary>
public class GlobalAsyncActions : MonoBehaviour, IMessageObserver {

    //multithread actions
    private List<AsyncTask> ioActionsToProcess = new List<AsyncTask>();
    /// <summary>
    /// Tasks move here from the pending list and stay until they report done.
    /// </summary>
    private List<AsyncTask> ioActionsBeingProcessed = new List<AsyncTask>();

    /// <summary>
    /// Function called when a messages on register topic is received
    /// </summary>
    /// <param name="p_msg">incoming message</param>
    void IMessageObserver.OnMessage(IMessage p_msg) {

        System.Type messageType = p_msg.GetType();
        if (messageType == typeof(MessageAsyncAction)) {
            MessageAsyncAction messageAsyncActions = p_msg as MessageAsyncAction;
            // Tasks are only queued here and are started on the next Update.
            ioActionsToProcess.Add(messageAsyncActions.asyncAction);
        }
    }

    void OnApplicationQuit() {
        ioActionsToProcess.Clear();
        ioActionsBeingProcessed.Clear();
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake() {
        //register for message on asynchronous actions
        DontDestroyOnLoad(this);
        MessageDispatcher.Instance.attachObserver(this, typeof(MessageAsyncAction));
    }


    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start() {

    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update() {
        UpdateAsyncActions();
    }

    /// <summary>
    /// Updates multithread IO actions processes.
    /// </summary>
    public void UpdateAsyncActions() {
        //start new actions
        if (ioActionsToProcess.Count > 0) {
            // Pending tasks are moved as a batch so that messages arriving later are picked up on
            // the next frame.
            for (int i = 0; i < ioActionsToProcess.Count; i++) {
                AsyncTask action = ioActionsToProcess[i];
                ioActionsBeingProcessed.Add(action);
            }
            ioActionsToProcess.Clear();
        }

        //start all new threads
        if (ioActionsBeingProcessed.Count > 0) {
            for (int i = 0; i < ioActionsBeingProcessed.Count; i++) {
                AsyncTask action = ioActionsBeingProcessed[i];
                // Each task gets its own thread and is started only once, so IsStarted has to
                // become true when the thread is launched.
                if (!action.IsStarted()) {
                    new Thread(action.ThreadRun).Start();
                }
            }

            //call done for all tasks done
            for (int i = 0; i < ioActionsBeingProcessed.Count; i++) {
                AsyncTask action = ioActionsBeingProcessed[i];
                if (action.IsDone() == true) {
                    // OnTaskDone runs on the main thread, so task results can be used with the
                    // Unity API there.
                    action.OnTaskDone();
                }
            }

            //remove done tasks
            for (int i = ioActionsBeingProcessed.Count - 1; i >= 0; i--) {
                AsyncTask action = ioActionsBeingProcessed[i];
                // Iterating backwards keeps indices valid while removing.
                if (action.IsDone()) {
                    ioActionsBeingProcessed.RemoveAt(i);
                }
            }
        }
    }
}
