/*
 * Sends web-server requests that arrive as messages and reports their results. Each non-abort
 * message starts a ProcessWWW coroutine that issues a WWW for the message's url and form and
 * records it in actionsBeingProcessed. When the response arrives, onSuccess runs only if the text
 * contains "DB_ACTIONS_OK"; otherwise onFailure runs. An abort disposes and forgets every pending
 * request of one type, so its coroutine later finds no entry and calls nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GlobalWebServerBehaviour : MonoBehaviour, IMessageObserver
{
    /// <summary>
    /// A pending WWW mapped to its message; an entry still present means the result is still
    /// wanted.
    /// </summary>
    private Dictionary<WWW, MessageWebServer> actionsBeingProcessed = new Dictionary<WWW, MessageWebServer>();

    // Implementation of IMessageObserver
    //
    void IMessageObserver.OnMessage(IMessage p_msg)
    {
        System.Type t = p_msg.GetType();
        if(t == typeof(MessageWebServerAbort))
        {
            MessageWebServerAbort msg = p_msg as MessageWebServerAbort;
            Abort(msg.type);
        }
        else
        {
            // Every type other than the abort is read as a MessageWebServer; Awake subscribes only
            // to such types.
            MessageWebServer msg = p_msg as MessageWebServer;
            StartCoroutine(ProcessWWW(msg));
        }
    }

    // Unity
    //
    private void OnApplicationQuit()
    {
    }

    // Unity
    //
    private void Awake()
    {
        // Kept across scene loads so pending requests can finish.
        DontDestroyOnLoad(this);
        MessageDispatcher d = MessageDispatcher.Instance;
        d.attachObserver(this, typeof(MessageWebServerAbort));
        d.attachObserver(this, typeof(MessageWebServer_TYPE_WORLD_BEST_SCORE_FOR_ALL_THEMES));
        d.attachObserver(this, typeof(MessageWebServer_UPDATE_PLAYER));
        d.attachObserver(this, typeof(MessageWebServer_CREATE_PLAYER));
        d.attachObserver(this, typeof(MessageWebServer_ADD_A_GAME_STATISTICS));
        d.attachObserver(this, typeof(MessageWebServer_ADD_GAME_SESSION));
        d.attachObserver(this, typeof(MessageWebServer_TYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUT));
        d.attachObserver(this, typeof(MessageWebServer_TYPE_PLAYER_BEST_AND_RANK_SCORE_AND_TIME_FOR_LAYOUTS_OF_GIVEN_MEDAL));
        d.attachObserver(this, typeof(MessageWebServer_TYPE_PLAYER_BEST_SCORE_AND_WORLD_RANK_AND_BEST_SCORE_FOR_THEME));
    }

    // Unity
    //
    private void Start()
    {

    }

    // Unity
    //
    private void Update()
    {

    }

    private void Abort(MessageWebServer.Type p_type)
    {
        // The foreach restarts after each removal, since changing a Dictionary invalidates its
        // enumerator. The loop ends after a full pass finds no match.
        bool isAlterated = true;
        while (isAlterated)
        {
            isAlterated = false;
            foreach (KeyValuePair<WWW, MessageWebServer> action in actionsBeingProcessed)
            {
                if (action.Value.type == p_type)
                {
                    action.Key.Dispose();
                    actionsBeingProcessed.Remove(action.Key);
                    isAlterated = true;
                    break;
                }
            }
        }
    }

    private IEnumerator ProcessWWW(MessageWebServer p_msg)
    {
        WWW www = new WWW(p_msg.url, p_msg.wwwForm);
        actionsBeingProcessed.Add(www, p_msg);
        // Suspends the coroutine until the request finishes.
        yield return www;

        MessageWebServer msg = null;
        if (actionsBeingProcessed.TryGetValue(www, out msg))
        {
            actionsBeingProcessed.Remove(www);
            if (www.error != null)
            {
                if (msg.onFailure != null)
                {
                    msg.onFailure(msg);
                }
            }
            else
            {
                if (msg.onSuccess != null)
                {
                    msg.result = www.text;
                    // The body must contain this marker to count as success. Otherwise onFailure
                    // runs with isConnectionToTheServerWorked set, so handlers can tell a
                    // server-side rejection from a network error. Without an onSuccess handler the
                    // body is not inspected, and neither action runs.
                    if (www.text.Contains("DB_ACTIONS_OK"))
                    {
                        msg.onSuccess(msg);
                    }
                    else
                    {
                        msg.isConnectionToTheServerWorked = true;
                        if (msg.onFailure != null)
                        {
                            msg.onFailure(msg);
                        }
                    }
                }
            }
            www.Dispose();
        }
    }
}
