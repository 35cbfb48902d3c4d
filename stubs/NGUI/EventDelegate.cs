// Stand-in for the widget kit's event delegate: a callback kept in a list and called when the event fires.
// One set in a prefab names its target script and the method, without arguments, to call on it.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public Callback callback;
	public bool oneShot;
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback callback)
	{
		this.callback = callback;
	}

	public void Execute()
	{
		if (callback != null)
		{
			callback();
		}
		else if (target != null && !string.IsNullOrEmpty(methodName))
		{
			target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null).Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	/// <summary>Calls every delegate of the list; one-shot ones leave the list first, so a callback may add new ones.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		List<EventDelegate> calls = new List<EventDelegate>(list);
		list.RemoveAll(d => d.oneShot);
		foreach (EventDelegate d in calls)
		{
			d.Execute();
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	/// <summary>A callback already in the list is not added twice.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		foreach (EventDelegate d in list)
		{
			if (d.callback == callback)
			{
				return d;
			}
		}
		EventDelegate added = new EventDelegate(callback);
		added.oneShot = oneShot;
		list.Add(added);
		return added;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		return list != null && list.RemoveAll(d => d.callback == callback) > 0;
	}
}
