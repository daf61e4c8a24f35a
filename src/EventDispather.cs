using System.Collections.Generic;

/// <summary>
/// Static event bus keyed by GameEvent.eventName. Listeners stay registered until removed.
/// </summary>
public static class EventDispather
{
	public delegate void EventListenerDelegate(GameEvent e);

	static Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();

	public static void AddEventListener(string eventName, EventListenerDelegate listener)
	{
		List<EventListenerDelegate> list;
		if (!listeners.TryGetValue(eventName, out list))
		{
			list = new List<EventListenerDelegate>();
			listeners.Add(eventName, list);
		}
		if (!list.Contains(listener))
			list.Add(listener);
	}

	public static void RemoveEventListener(string eventName, EventListenerDelegate listener)
	{
		List<EventListenerDelegate> list;
		if (listeners.TryGetValue(eventName, out list))
			list.Remove(listener);
	}

	public static void DispatchEvent(GameEvent e)
	{
		List<EventListenerDelegate> list;
		if (e == null || e.eventName == null || !listeners.TryGetValue(e.eventName, out list))
			return;
		// A copy, so listeners may add or remove themselves while being called.
		foreach (EventListenerDelegate listener in list.ToArray())
			listener(e);
	}
}
