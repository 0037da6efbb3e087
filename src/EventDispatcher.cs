/*
 * Hands each posted event to the listeners registered for its id, with the sender and a parameter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One shared instance, made on first use of Instance, keeps one multicast delegate per event id.
/// </summary>
public class EventDispatcher
{
    static EventDispatcher _instance;
    Dictionary<EventID, Action<Component, object>> _listeners = new Dictionary<EventID, Action<Component, object>>();

    public static EventDispatcher Instance
    {
        get
        {
            if (_instance == null)
                _instance = new EventDispatcher();
            return _instance;
        }
    }

    public void RegisterListener(EventID eventID, Action<Component, object> callback)
    {
        // The same callback registered twice is added twice and runs twice per post.
        if (_listeners.ContainsKey(eventID))
            _listeners[eventID] += callback;
        else
            _listeners[eventID] = callback;
    }

    public void PostEvent(EventID eventID, Component sender, object param)
    {
        Action<Component, object> callback;
        // Posting an id with no listeners does nothing; listeners run in registration order, and
        // one that throws stops those after it.
        if (_listeners.TryGetValue(eventID, out callback) && callback != null)
            callback(sender, param);
    }
}
