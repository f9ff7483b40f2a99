using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Process-wide message queue. Posted messages wait until dispatchMessages, called once a frame,
/// which hands each one, in posting order, to the observers attached to its exact type; messages
/// posted meanwhile are delivered in the same call.
/// </summary>
public sealed class MessageDispatcher
{
    private Dictionary<Type, List<IMessageObserver>> observers = new Dictionary<Type, List<IMessageObserver>>();
    private Queue<IMessage> messages = new Queue<IMessage>();

    // Private so it can't be constructed
    private MessageDispatcher()
    {

    }

    public void attachObserver(IMessageObserver p_observer, Type p_type)
    {
        List<IMessageObserver> l_observers;
        if (!observers.TryGetValue(p_type, out l_observers))
        {
            l_observers = new List<IMessageObserver>();
            observers.Add(p_type, l_observers);
        }
        l_observers.Add(p_observer);
    }

    public void postMessage(IMessage p_msg)
    {
        messages.Enqueue(p_msg);
    }

    public void dispatchMessages()
    {
        while (messages.Count > 0)
        {
            IMessage l_msg = messages.Dequeue();
            List<IMessageObserver> l_observers;
            if (observers.TryGetValue(l_msg.GetType(), out l_observers))
            {
                // By index: an observer attached during dispatch is called too.
                for (int i = 0; i < l_observers.Count; ++i)
                {
                    l_observers[i].OnMessage(l_msg);
                }
            }
        }
    }

    //
    // Singleton specific code
    //
    public static MessageDispatcher Instance
    {
        get { return instance; }
    }
    static MessageDispatcher instance = new MessageDispatcher();
}
