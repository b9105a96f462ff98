// Stand-in for UnityEngine.Events (no Unity here): UnityEvent with runtime and persistent (scene-wired) listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal readonly List<UnityAction> persistent = new List<UnityAction>();
        internal readonly List<UnityAction> runtime = new List<UnityAction>();

        // Removes the listeners added by code; the scene's own wiring (persistent) stays, as in Unity.
        public void RemoveAllListeners()
        {
            runtime.Clear();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            runtime.Add(call);
        }

        // Host: a listener wired in the scene/prefab (an inspector entry); RemoveAllListeners keeps it.
        public void AddPersistentListener(UnityAction call)
        {
            persistent.Add(call);
        }

        // Runs the persistent listeners, then the runtime ones; an exception in one is recorded in
        // EngineHost.Errors (and stderr) and the rest still run.
        public void Invoke()
        {
            List<UnityAction> calls = new List<UnityAction>(persistent);
            calls.AddRange(runtime);
            foreach (UnityAction call in calls)
            {
                try
                {
                    call();
                }
                catch (Exception e)
                {
                    EngineHost.RecordException(e, "UnityEvent listener " + call.Method.Name);
                }
            }
        }
    }
}
