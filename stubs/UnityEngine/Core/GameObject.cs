// Stand-in for UnityEngine.GameObject (no Unity here): active state, tag, components, Find by path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformField;
        internal bool activeSelfField = true;
        internal string tagField = "Untagged";

        // A prefab template loaded by Resources (or a clone being built): no callbacks, not in the scene.
        internal bool isAsset;

        // Created while a scene or a clone is being built: Awake/OnEnable wait until the build is finished.
        internal bool activationDeferred;

        internal bool dontDestroyOnLoad;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, null)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            SetObjectName(name);
            bool rect = false;
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (t == typeof(RectTransform))
                    {
                        rect = true;
                    }
                }
            }
            Transform tr = rect ? new RectTransform() : new Transform();
            tr.owner = this;
            transformField = tr;
            this.components.Add(tr);
            EngineHost.RegisterNewGameObject(this);
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (t != typeof(RectTransform) && t != typeof(Transform))
                    {
                        AddComponent(t);
                    }
                }
            }
        }

        public Transform transform
        {
            get { return transformField; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return tagField; }
            // Any string is accepted as a tag here, and null becomes "Untagged"; Unity throws when
            // the tag is not defined in its tag list.
            set { tagField = value ?? "Untagged"; }
        }

        public bool activeSelf
        {
            get { return activeSelfField; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfField)
                {
                    return false;
                }
                Transform p = transformField.parentField;
                return p == null || p.owner.activeInHierarchy;
            }
        }

        // Live in the scene: not an asset and not destroyed.
        internal bool IsLive
        {
            get { return !isAsset && !isDestroyed; }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelfField = value;
            bool nowActive = activeInHierarchy;
            if (wasActive != nowActive)
            {
                Lifecycle.HierarchyActiveChanged(this, nowActive);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            if (type == typeof(Transform))
            {
                return transformField;
            }
            if (type == typeof(RectTransform))
            {
                return MakeRectTransform();
            }
            // RequireComponent and DisallowMultipleComponent attributes are not honoured here.
            // Unity adds the required components and refuses a second instance of a component that
            // disallows multiples.
            Component c = (Component)Activator.CreateInstance(type, true);
            AttachComponent(c);
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c.owner = this;
            components.Add(c);
            EngineHost.RegisterComponent(c);
            if (IsLive && !activationDeferred && activeInHierarchy)
            {
                Lifecycle.Activate(c);
            }
        }

        // Swaps the plain Transform for a RectTransform (what Unity does when a UI component is added).
        internal RectTransform MakeRectTransform()
        {
            RectTransform existing = transformField as RectTransform;
            if (existing != null)
            {
                return existing;
            }
            Transform old = transformField;
            RectTransform rt = new RectTransform();
            rt.owner = this;
            rt.TakeOver(old);
            components[components.IndexOf(old)] = rt;
            transformField = rt;
            old.isDestroyed = true;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        internal T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return default(T);
            }
            T own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (Transform child in transformField.children)
            {
                T found = child.owner.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        private void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T)
                {
                    result.Add((T)(object)c);
                }
            }
            foreach (Transform child in transformField.children)
            {
                child.owner.CollectInChildren(result, includeInactive);
            }
        }

        public void SendMessage(string methodName)
        {
            Lifecycle.SendMessage(this, methodName, false, null);
        }

        public void SendMessage(string methodName, object value)
        {
            Lifecycle.SendMessage(this, methodName, true, value);
        }

        // Active objects only; "a/b" matches an object named b under one named a (the end of its path);
        // a leading "/" anchors the path at a root.
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool absolute = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (MatchesPathEnd(go.transformField, parts, absolute))
                {
                    return go;
                }
            }
            return null;
        }

        private static bool MatchesPathEnd(Transform t, string[] parts, bool absolute)
        {
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.owner.GetObjectName() != parts[i])
                {
                    return false;
                }
                t = t.parentField;
            }
            return !absolute || t == null;
        }
    }
}
