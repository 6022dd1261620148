/*
 * Keeps a named list of handlers for each event; a dispatch calls each handler on that name in the
 * order it was added, passing the optional data. One shared instance is created on first use.
 * Handlers added twice run twice, and each remove takes away one copy.
 */
using System;
using System.Collections.Generic;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// Named events. A dispatch runs over a copy of the listeners, since handlers add and remove
    /// listeners while it runs.
    /// </summary>
    public class EventManager
    {
        private static EventManager _instance;
        private readonly Dictionary<string, List<Action<object>>> listeners = new Dictionary<string, List<Action<object>>>();

        public static EventManager GetInstance
        {
            get
            {
                if (_instance == null)
                    _instance = new EventManager();
                return _instance;
            }
        }

        public void AddEventListener(string name, Action<object> handler)
        {
            // The list is created on the first add for a name and is never deleted, even once it
            // is empty.
            if (!listeners.ContainsKey(name))
            {
                listeners[name] = new List<Action<object>>();
            }
            listeners[name].Add(handler);
        }

        public void RemoveEventListener(string name, Action<object> handler)
        {
            // Removing from a name that was never registered does nothing.
            if (listeners.ContainsKey(name))
            {
                listeners[name].Remove(handler);
            }
        }

        public void DispatchEvent(string name, object data = null)
        {
            // An event nobody listens to is dropped without error, and data defaults to null.
            if (!listeners.ContainsKey(name))
            {
                return;
            }
            foreach (Action<object> handler in listeners[name].ToArray())
            {
                handler(data);
            }
        }
    }
}
