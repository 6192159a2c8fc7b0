// Stand-in for Unity's events (UnityEngine.Events): UnityAction and UnityEvent. See README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.RemoveAll(c => c.Equals(call));
        public void RemoveAllListeners() => calls.Clear();

        // Listeners run in the order they were added, over a copy (so they may change the list);
        // one that throws is logged and the rest still run.
        public void Invoke()
        {
            foreach (var call in calls.ToArray())
            {
                try { call(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
