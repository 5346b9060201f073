// Stand-in for EventDelegate (NGUI): a callback kept in a widget's event list (onClick, onChange) and run when the event happens.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback m_callback;

	public EventDelegate(Callback call)
	{
		m_callback = call;
	}

	public void Execute()
	{
		if (m_callback != null)
		{
			m_callback();
		}
	}

	// The same callback is kept once; adding it again gives back the entry already in the list.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null)
		{
			return null;
		}
		foreach (EventDelegate entry in list)
		{
			if (entry.m_callback != null && entry.m_callback.Equals(callback))
			{
				return entry;
			}
		}
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	// Runs every entry in order; entries a callback adds run too, removed ones are skipped by index.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate entry = list[i];
			if (entry != null)
			{
				entry.Execute();
			}
		}
	}
}
