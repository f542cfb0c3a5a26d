// Stand-in for NGUI's EventDelegate: one entry of an NGUI event list. An entry wired in a prefab names a target
// script and a method, which is sent to the target's GameObject; an entry made in code calls its callback.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;

    Callback mCallback;

    public EventDelegate()
    {
    }

    internal EventDelegate(Callback callback)
    {
        mCallback = callback;
    }

    internal void Execute()
    {
        if (mCallback != null)
            mCallback();
        else if (target != null && !string.IsNullOrEmpty(methodName))
            target.gameObject.SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
    }

    // Adds a callback unless the list already holds it, as NGUI's EventDelegate.Add.
    internal static void Add(List<EventDelegate> list, Callback callback)
    {
        foreach (EventDelegate ed in list)
            if (ed != null && ed.mCallback == callback)
                return;
        list.Add(new EventDelegate(callback));
    }

    // Runs each entry in order; an entry may change the list while it runs (a callback clearing it stops the run).
    internal static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate ed = list[i];
            if (ed != null) ed.Execute();
        }
    }
}
