// Stand-in for Unity's Instantiate (no Unity here): deep copy of a hierarchy, its components and their serialized
// fields, with references into the copied hierarchy pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal sealed class Cloner
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Assembly StubAssembly = typeof(Object).Assembly;

        private readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        private readonly Dictionary<object, object> plainCopies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

        internal static Object Clone(Object original)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Cloner cloner = new Cloner();
            GameObject go = original as GameObject;
            if (go != null)
            {
                return cloner.CloneHierarchy(go);
            }
            Component comp = original as Component;
            if (comp != null)
            {
                cloner.CloneHierarchy(comp.owner);
                return cloner.map[comp];
            }
            return cloner.CloneAsset(original);
        }

        private Object CloneAsset(Object original)
        {
            Type type = original.GetType();
            Object copy = (Object)Activator.CreateInstance(type, true);
            CopyFields(original, copy, type, true);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private GameObject CloneHierarchy(GameObject source)
        {
            bool live = EngineHost.AssetDepth == 0;
            List<GameObject> tree = new List<GameObject>();
            List<Component> sources = new List<Component>();
            GameObject root;
            EngineHost.AssetDepth++;
            try
            {
                root = CreateMirror(source, null, tree, sources);
                foreach (Component src in sources)
                {
                    Component dst = (Component)map[src];
                    Behaviour sb = src as Behaviour;
                    if (sb != null)
                    {
                        ((Behaviour)dst).EnabledRaw = sb.EnabledRaw;
                    }
                    if (!(src is Transform))
                    {
                        CopyFields(src, dst, src.GetType(), false);
                    }
                }
            }
            finally
            {
                EngineHost.AssetDepth--;
            }

            // The copy sits at the root with the original's world pose.
            Transform st = source.transformField;
            Transform rt = root.transformField;
            rt.localPositionField = st.position;
            rt.localRotationField = st.rotationQ;
            rt.localScaleField = st.lossyScale;
            root.SetObjectName(source.GetObjectName() + "(Clone)");

            foreach (Component src in sources)
            {
                Component dst = (Component)map[src];
                try
                {
                    dst.OnEngineCloned(src);
                }
                catch (Exception e)
                {
                    EngineHost.RecordException(e, "cloning " + src.GetType().Name);
                }
            }
            if (live)
            {
                EngineHost.GoLive(tree);
            }
            return root;
        }

        private GameObject CreateMirror(GameObject src, Transform parent, List<GameObject> tree, List<Component> sources)
        {
            Transform st = src.transformField;
            RectTransform srt = st as RectTransform;
            GameObject dst = srt != null ? new GameObject(src.GetObjectName(), typeof(RectTransform)) : new GameObject(src.GetObjectName());
            tree.Add(dst);
            map[src] = dst;
            dst.activeSelfField = src.activeSelfField;
            dst.tagField = src.tagField;
            Transform dt = dst.transformField;
            map[st] = dt;
            sources.Add(st);
            dt.localPositionField = st.localPositionField;
            dt.localRotationField = st.localRotationField;
            dt.localScaleField = st.localScaleField;
            if (srt != null)
            {
                RectTransform drt = (RectTransform)dt;
                drt.sizeDelta = srt.sizeDelta;
                drt.pivot = srt.pivot;
            }
            if (parent != null)
            {
                dt.parentField = parent;
                parent.children.Add(dt);
            }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.isDestroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.AttachComponent(copy);
                map[c] = copy;
                sources.Add(c);
            }
            foreach (Transform child in st.children)
            {
                CreateMirror(child.owner, dt, tree, sources);
            }
            return dst;
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform);
        }

        // allFields: the stand-ins' own types keep everything not [NonSerialized]; the game's types keep what Unity
        // serializes (public or [SerializeField], not readonly, of a serializable type).
        private void CopyFields(object src, object dst, Type type, bool allFields)
        {
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                bool all = allFields || t.Assembly == StubAssembly;
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (!all)
                    {
                        if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !IsSerializable(f.FieldType))
                        {
                            continue;
                        }
                    }
                    object value = f.GetValue(src);
                    f.SetValue(dst, CloneValue(value, all));
                }
            }
        }

        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer)
            {
                return false;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0]);
            }
            if (t.IsGenericType)
            {
                return false;
            }
            return t.Assembly == StubAssembly || t.IsDefined(typeof(SerializableAttribute), false);
        }

        private object CloneValue(object value, bool all)
        {
            if (value == null)
            {
                return null;
            }
            Object uo = value as Object;
            if (uo != null)
            {
                Object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            Type t = value.GetType();
            if (t.IsValueType || t == typeof(string))
            {
                return value;
            }
            Delegate del = value as Delegate;
            if (del != null)
            {
                return CloneDelegate(del);
            }
            object existing;
            // Unlike Unity's serializer, which gives each field its own copy of a plain
            // serializable object, an object reached twice, or through a cycle, is copied once
            // here and the copies share it.
            if (plainCopies.TryGetValue(value, out existing))
            {
                return existing;
            }
            if (t.IsArray)
            {
                Array src = (Array)value;
                if (src.Rank != 1)
                {
                    return value;
                }
                Array copy = Array.CreateInstance(t.GetElementType(), src.Length);
                plainCopies[value] = copy;
                for (int i = 0; i < src.Length; i++)
                {
                    copy.SetValue(CloneValue(src.GetValue(i), all), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList copy = (IList)Activator.CreateInstance(t);
                plainCopies[value] = copy;
                foreach (object item in src)
                {
                    copy.Add(CloneValue(item, all));
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary src = (IDictionary)value;
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                plainCopies[value] = copy;
                foreach (DictionaryEntry e in src)
                {
                    copy[CloneValue(e.Key, all)] = CloneValue(e.Value, all);
                }
                return copy;
            }
            bool fromStubs = t.Assembly == StubAssembly;
            if (!t.IsGenericType && (fromStubs || t.IsDefined(typeof(SerializableAttribute), false)))
            {
                object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true)
                    : RuntimeHelpers.GetUninitializedObject(t);
                plainCopies[value] = copy;
                CopyFields(value, copy, t, fromStubs);
                return copy;
            }
            return value;
        }

        private Delegate CloneDelegate(Delegate del)
        {
            Delegate result = null;
            foreach (Delegate d in del.GetInvocationList())
            {
                Delegate part = d;
                Object target = d.Target as Object;
                Object mapped;
                if (target != null && map.TryGetValue(target, out mapped))
                {
                    part = Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
                }
                result = Delegate.Combine(result, part);
            }
            return result;
        }
    }
}
