/*
 * Keeps one multicast delegate for each event type: Register combines handlers, Unregister removes
 * them, and FireEvent calls all of them for the exact type T.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Delivers game events to the handlers registered for their type.
/// </summary>
public static class EventManager
{
    private static readonly Dictionary<Type, Delegate> handlers = new Dictionary<Type, Delegate>();

    public static void Register<T>(Action<T> handler)
    {
        Delegate existing;
        handlers.TryGetValue(typeof(T), out existing);
        // Combining with a missing (null) entry yields the handler alone.
        handlers[typeof(T)] = Delegate.Combine(existing, handler);
    }

    public static void Unregister<T>(Action<T> handler)
    {
        Delegate existing;
        if (handlers.TryGetValue(typeof(T), out existing))
        {
            // Removing the last handler leaves null, which FireEvent checks for.
            handlers[typeof(T)] = Delegate.Remove(existing, handler);
        }
    }

    public static void FireEvent<T>(T evt)
    {
        Delegate handler;
        if (handlers.TryGetValue(typeof(T), out handler) && handler != null)
        {
            ((Action<T>)handler)(evt);
        }
    }
}
