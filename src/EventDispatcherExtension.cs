/*
 * Extension methods that let any MonoBehaviour forward to the EventDispatcher.Instance singleton.
 * PostEvent passes the caller as the event's sender, and the overload without a parameter sends
 * null.
 */
using System;
using UnityEngine;

public static class EventDispatcherExtension
{
	public static void RegisterListener(this MonoBehaviour sender, EventID eventID, Action<Component, object> callback)
	{
		EventDispatcher.Instance.RegisterListener(eventID, callback);

	}
	public static void PostEvent(this MonoBehaviour sender, EventID eventID, object param )
	{
		EventDispatcher.Instance.PostEvent(eventID, sender, param);
	}
	public static void PostEvent(this MonoBehaviour sender, EventID eventID)
	{
		EventDispatcher.Instance.PostEvent(eventID, sender, null);
	}
}
