// Stand-in for UnityEngine.Events (UnityAction delegates, UnityEvent), written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// An event with no argument. Its listeners are runtime listeners: they are not serialized,
    /// so a clone made by Instantiate starts with none.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> listeners;

        private List<UnityAction> Listeners => listeners ??= new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            Listeners.Add(call);
        }

        /// <summary>Calls every listener in the order they were added.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in Listeners.ToArray())
            {
                call();
            }
        }
    }

    /// <summary>An event with one argument; listeners are runtime listeners as in <see cref="UnityEvent"/>.</summary>
    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] private List<UnityAction<T0>> listeners;

        private List<UnityAction<T0>> Listeners => listeners ??= new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            Listeners.Add(call);
        }

        /// <summary>Calls every listener in the order they were added.</summary>
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
