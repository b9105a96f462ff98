// Stand-in for UnityEngine.Component and Behaviour (no Unity here): component access and the enabled switch.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public Transform transform
        {
            get { return owner == null ? null : owner.transform; }
        }

        public GameObject gameObject
        {
            get { return owner; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        internal override string GetObjectName()
        {
            return ReferenceEquals(owner, null) ? base.GetObjectName() : owner.name;
        }

        internal override void SetObjectName(string value)
        {
            if (ReferenceEquals(owner, null))
            {
                base.SetObjectName(value);
            }
            else
            {
                owner.name = value;
            }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        // Hooks for other stand-in components (not MonoBehaviour messages): the object got active/inactive in the
        // hierarchy (for Behaviours: and enabled), was destroyed, or was just cloned from `source` by Instantiate.
        internal virtual void OnEngineEnable()
        {
        }

        internal virtual void OnEngineDisable()
        {
        }

        internal virtual void OnEngineDestroy()
        {
        }

        internal virtual void OnEngineCloned(Component source)
        {
        }
    }

    public class Behaviour : Component
    {
        private bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value)
                {
                    return;
                }
                enabledField = value;
                if (!ReferenceEquals(owner, null) && !isDestroyed)
                {
                    Lifecycle.EnabledChanged(this);
                }
            }
        }

        // Raw field, for the cloner (no callbacks).
        internal bool EnabledRaw
        {
            get { return enabledField; }
            set { enabledField = value; }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledField && !ReferenceEquals(owner, null) && owner.activeInHierarchy; }
        }
    }
}
