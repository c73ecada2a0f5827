/*
 * A static event bus: listeners are kept per event name, and Broadcast calls each one after
 * casting it to Action or Action<T>, so a listener whose delegate type cannot be cast to the
 * broadcast's throws InvalidCastException. Listeners leave the list only when their target Unity
 * object has been destroyed.
 */
using System;
using System.Collections.Generic;

public static class Messenger
{
    private static readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

    public static void AddListener(string eventName, Action listener)
    {
        Add(eventName, listener);
    }

    public static void AddListener<T>(string eventName, Action<T> listener)
    {
        Add(eventName, listener);
    }

    public static void Broadcast(string eventName)
    {
        foreach (Delegate listener in LiveListeners(eventName))
            ((Action)listener)();
    }

    public static void Broadcast<T>(string eventName, T arg)
    {
        foreach (Delegate listener in LiveListeners(eventName))
            ((Action<T>)listener)(arg);
    }

    private static void Add(string eventName, Delegate listener)
    {
        if (!listeners.ContainsKey(eventName))
            listeners[eventName] = new List<Delegate>();
        listeners[eventName].Add(listener);
    }

    // Drops the listeners of destroyed objects; a copy, so that a listener may add listeners.
    private static List<Delegate> LiveListeners(string eventName)
    {
        List<Delegate> list;
        if (!listeners.TryGetValue(eventName, out list))
            return new List<Delegate>();

        // Unity's overloaded == makes a destroyed object equal null, which is why the target is
        // cast before the comparison.
        list.RemoveAll(listener => listener.Target is UnityEngine.Object && (UnityEngine.Object)listener.Target == null);
        return new List<Delegate>(list);
    }
}
