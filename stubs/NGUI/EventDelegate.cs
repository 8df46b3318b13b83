// Stand-in for NGUI's EventDelegate: a callback kept in a List<EventDelegate> (UIProgressBar.onChange,
// UITweener.onFinished, UIButton.onClick) and run by Execute when the owner's event happens.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	private Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	// Runs every delegate of the list in order; a callback may add to or remove from the list.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		EventDelegate[] tCopy = list.ToArray();
		foreach (EventDelegate tDel in tCopy)
		{
			if (tDel != null && tDel.mCallback != null && list.Contains(tDel)) tDel.mCallback();
		}
	}

	// Adds the callback unless the list already holds it; returns the list's delegate for it.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null) return null;
		foreach (EventDelegate tDel in list)
		{
			if (tDel != null && tDel.mCallback == callback) return tDel;
		}
		EventDelegate tNew = new EventDelegate(callback);
		list.Add(tNew);
		return tNew;
	}
}
