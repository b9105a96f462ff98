// Stand-in for Unity's message dispatch (no Unity here): Awake/OnEnable/OnDisable/Start/Update/... found by
// reflection on the most-derived type, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class MessageTable
    {
        public MethodInfo Awake;
        public MethodInfo OnEnable;
        public MethodInfo OnDisable;
        public MethodInfo Start;
        public MethodInfo Update;
        public MethodInfo FixedUpdate;
        public MethodInfo LateUpdate;
        public MethodInfo OnDestroy;
    }

    internal static class Lifecycle
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, MessageTable> tables = new Dictionary<Type, MessageTable>();

        // Per-component lifecycle state.
        private sealed class State
        {
            public bool awoken;
            public bool enableCalled;
            public bool started;
        }

        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Component, State> states =
            new System.Runtime.CompilerServices.ConditionalWeakTable<Component, State>();

        private static State Of(Component c)
        {
            return states.GetValue(c, k => new State());
        }

        internal static bool IsStarted(Component c)
        {
            return Of(c).started;
        }

        internal static bool IsAwoken(Component c)
        {
            return Of(c).awoken;
        }

        // A method by name on the most-derived type, any visibility, searching up the base classes.
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        internal static MessageTable Table(Type type)
        {
            MessageTable t;
            if (!tables.TryGetValue(type, out t))
            {
                t = new MessageTable();
                if (typeof(MonoBehaviour).IsAssignableFrom(type))
                {
                    t.Awake = FindMethod(type, "Awake", 0);
                    t.OnEnable = FindMethod(type, "OnEnable", 0);
                    t.OnDisable = FindMethod(type, "OnDisable", 0);
                    t.Start = FindMethod(type, "Start", 0);
                    t.Update = FindMethod(type, "Update", 0);
                    t.FixedUpdate = FindMethod(type, "FixedUpdate", 0);
                    t.LateUpdate = FindMethod(type, "LateUpdate", 0);
                    t.OnDestroy = FindMethod(type, "OnDestroy", 0);
                }
                tables[type] = t;
            }
            return t;
        }

        internal static object Call(Object target, MethodInfo m, object[] args = null)
        {
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                EngineHost.RecordException(e, m.DeclaringType.Name + "." + m.Name + " on '" + SafeName(target) + "'");
                return null;
            }
        }

        internal static string SafeName(Object o)
        {
            try
            {
                return o.name;
            }
            catch
            {
                return "?";
            }
        }

        private static bool IsEnabled(Component c)
        {
            Behaviour b = c as Behaviour;
            return b == null || b.EnabledRaw;
        }

        private static bool CanRun(Component c)
        {
            GameObject go = c.owner;
            return !c.isDestroyed && !ReferenceEquals(go, null) && go.IsLive && !go.activationDeferred && go.activeInHierarchy;
        }

        // The component's object is (now) active in the hierarchy: Awake once, then OnEnable if enabled.
        internal static void Activate(Component c)
        {
            if (!CanRun(c))
            {
                return;
            }
            State s = Of(c);
            if (!s.awoken)
            {
                s.awoken = true;
                Call(c, Table(c.GetType()).Awake);
                if (!CanRun(c))
                {
                    return;
                }
            }
            if (IsEnabled(c) && !s.enableCalled)
            {
                s.enableCalled = true;
                try
                {
                    c.OnEngineEnable();
                }
                catch (Exception e)
                {
                    EngineHost.RecordException(e, c.GetType().Name + " enable");
                }
                Call(c, Table(c.GetType()).OnEnable);
            }
        }

        internal static void Deactivate(Component c)
        {
            State s = Of(c);
            if (!s.enableCalled)
            {
                return;
            }
            s.enableCalled = false;
            try
            {
                c.OnEngineDisable();
            }
            catch (Exception e)
            {
                EngineHost.RecordException(e, c.GetType().Name + " disable");
            }
            Call(c, Table(c.GetType()).OnDisable);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.EnabledRaw)
            {
                Activate(b);
            }
            else
            {
                Deactivate(b);
            }
        }

        // `go` became active or inactive in the hierarchy: walk it and the children it carries along.
        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (!go.IsLive || go.activationDeferred)
            {
                return;
            }
            if (nowActive)
            {
                ActivateTree(go);
            }
            else
            {
                DeactivateTree(go);
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                Activate(c);
            }
            foreach (Transform child in go.transformField.children.ToArray())
            {
                if (child.owner.activeSelfField)
                {
                    ActivateTree(child.owner);
                }
            }
        }

        private static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Deactivate(c);
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Coroutines.StopAll(mb);
                }
            }
            foreach (Transform child in go.transformField.children.ToArray())
            {
                if (child.owner.activeSelfField)
                {
                    DeactivateTree(child.owner);
                }
            }
        }

        internal static void RunStart(MonoBehaviour mb)
        {
            State s = Of(mb);
            if (s.started || !s.awoken || !mb.isActiveAndEnabled || mb.isDestroyed || !mb.owner.IsLive)
            {
                return;
            }
            s.started = true;
            IEnumerator e = Call(mb, Table(mb.GetType()).Start) as IEnumerator;
            if (e != null)
            {
                mb.StartCoroutine(e);
            }
        }

        // Destroy for real: OnDisable, OnDestroy (if it was awake), then gone.
        internal static void DestroyComponent(Component c)
        {
            if (c.isDestroyed)
            {
                return;
            }
            Deactivate(c);
            if (Of(c).awoken)
            {
                Call(c, Table(c.GetType()).OnDestroy);
            }
            try
            {
                c.OnEngineDestroy();
            }
            catch (Exception e)
            {
                EngineHost.RecordException(e, c.GetType().Name + " destroy");
            }
            c.isDestroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Coroutines.StopAll(mb);
                Invokes.CancelAll(mb);
            }
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.isDestroyed)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    Deactivate(c);
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is Transform))
                    {
                        DestroyComponent(c);
                    }
                }
            }
            Transform p = go.transformField.parentField;
            if (!ReferenceEquals(p, null))
            {
                p.children.Remove(go.transformField);
                go.transformField.parentField = null;
            }
            foreach (GameObject g in tree)
            {
                g.transformField.isDestroyed = true;
                g.isDestroyed = true;
            }
            EngineHost.ObjectsDestroyed();
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform c in go.transformField.children)
            {
                Collect(c.owner, into);
            }
        }

        /// <summary>
        /// A message that no component receives passes silently in this stub, unlike Unity's
        /// GameObject.SendMessage, which by default (SendMessageOptions.RequireReceiver) logs an
        /// error when nothing handles it.
        /// </summary>
        internal static void SendMessage(GameObject go, string methodName, bool withArg, object arg)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.isDestroyed)
                {
                    continue;
                }
                MethodInfo m = FindMethod(c.GetType(), methodName, withArg ? 1 : 0);
                if (m == null && withArg)
                {
                    m = FindMethod(c.GetType(), methodName, 0);
                    if (m != null)
                    {
                        Call(c, m);
                    }
                    continue;
                }
                if (m != null)
                {
                    Call(c, m, withArg ? new object[] { arg } : null);
                }
            }
        }
    }

    internal static class Coroutines
    {
        internal enum WaitKind
        {
            NextFrame,
            Seconds,
            FixedUpdate,
            EndOfFrame,
            Until,
            OtherCoroutine,
            Operation,
        }

        private static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.stack.Push(routine);
            all.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in all)
            {
                if (ReferenceEquals(c.owner, owner))
                {
                    c.done = true;
                }
            }
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        private static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.owner.isDestroyed)
                {
                    c.done = true;
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    EngineHost.RecordException(e, "coroutine " + top.GetType().Name + " on '" + Lifecycle.SafeName(c.owner) + "'");
                    c.done = true;
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                c.yieldFrame = EngineHost.FrameCount;
                if (y is IEnumerator)
                {
                    c.stack.Push((IEnumerator)y);
                    continue;
                }
                if (y is WaitForSeconds)
                {
                    c.wait = WaitKind.Seconds;
                    c.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
                    return;
                }
                if (y is WaitForFixedUpdate)
                {
                    c.wait = WaitKind.FixedUpdate;
                    return;
                }
                if (y is WaitForEndOfFrame)
                {
                    c.wait = WaitKind.EndOfFrame;
                    // Yielded during this frame's end-of-frame pass: wait for the next one.
                    if (EngineHost.InEndOfFrame)
                    {
                        c.yieldFrame = EngineHost.FrameCount + 1;
                    }
                    return;
                }
                if (y is WaitUntil)
                {
                    c.predicate = ((WaitUntil)y).predicate;
                    if (Check(c))
                    {
                        continue;
                    }
                    c.wait = WaitKind.Until;
                    return;
                }
                if (y is Coroutine)
                {
                    Coroutine other = (Coroutine)y;
                    if (other.done)
                    {
                        continue;
                    }
                    c.waitCoroutine = other;
                    c.wait = WaitKind.OtherCoroutine;
                    return;
                }
                if (y is AsyncOperation)
                {
                    AsyncOperation op = (AsyncOperation)y;
                    if (op.isDone)
                    {
                        continue;
                    }
                    c.waitOperation = op;
                    c.wait = WaitKind.Operation;
                    return;
                }
                c.wait = WaitKind.NextFrame;
                return;
            }
        }

        private static bool Check(Coroutine c)
        {
            try
            {
                return c.predicate == null || c.predicate();
            }
            catch (Exception e)
            {
                EngineHost.RecordException(e, "WaitUntil predicate on '" + Lifecycle.SafeName(c.owner) + "'");
                c.done = true;
                return false;
            }
        }

        private static bool Ready(Coroutine c, WaitKind phase)
        {
            int frame = EngineHost.FrameCount;
            switch (c.wait)
            {
                case WaitKind.NextFrame:
                    return phase == WaitKind.NextFrame && frame > c.yieldFrame;
                case WaitKind.Seconds:
                    return phase == WaitKind.NextFrame && frame > c.yieldFrame && Time.time >= c.resumeTime;
                case WaitKind.FixedUpdate:
                    return phase == WaitKind.FixedUpdate && frame > c.yieldFrame;
                case WaitKind.EndOfFrame:
                    return phase == WaitKind.EndOfFrame && frame >= c.yieldFrame;
                case WaitKind.Until:
                    return phase == WaitKind.NextFrame && frame > c.yieldFrame && Check(c);
                case WaitKind.OtherCoroutine:
                    return c.waitCoroutine.done;
                case WaitKind.Operation:
                    return c.waitOperation.isDone;
            }
            return false;
        }

        // One pass of the given phase (NextFrame = after Update, FixedUpdate, EndOfFrame).
        internal static void Run(WaitKind phase)
        {
            foreach (Coroutine c in all.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (c.owner.isDestroyed)
                {
                    c.done = true;
                    continue;
                }
                if (Ready(c, phase) && !c.done)
                {
                    c.waitCoroutine = null;
                    c.waitOperation = null;
                    c.predicate = null;
                    Advance(c);
                }
            }
            all.RemoveAll(x => x.done);
        }

        internal static void Reset()
        {
            foreach (Coroutine c in all)
            {
                c.done = true;
            }
            all.Clear();
        }
    }

    internal static class Invokes
    {
        private sealed class Entry
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public bool done;
        }

        private static readonly List<Entry> all = new List<Entry>();

        internal static void Add(MonoBehaviour target, string method, float delay)
        {
            all.Add(new Entry { target = target, method = method, time = Time.time + delay });
        }

        internal static void CancelAll(MonoBehaviour target)
        {
            foreach (Entry e in all)
            {
                if (ReferenceEquals(e.target, target))
                {
                    e.done = true;
                }
            }
        }

        internal static void Run()
        {
            foreach (Entry e in all.ToArray())
            {
                if (e.done || e.target.isDestroyed || Time.time < e.time)
                {
                    continue;
                }
                e.done = true;
                MethodInfo m = Lifecycle.FindMethod(e.target.GetType(), e.method, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
                    continue;
                }
                Lifecycle.Call(e.target, m);
            }
            all.RemoveAll(x => x.done || x.target.isDestroyed);
        }

        internal static void Reset()
        {
            all.Clear();
        }
    }
}
