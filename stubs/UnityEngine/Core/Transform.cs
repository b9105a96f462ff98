// Stand-in for UnityEngine.Transform and RectTransform (no Unity here): hierarchy, sibling order and the
// local/world pose composed through the parents (Y up, left-handed, Euler order Z then X then Y, as in Unity).
using System;
using System.Collections;
using System.Collections.Generic;
using NQ = System.Numerics.Quaternion;
using NV = System.Numerics.Vector3;
using NM = System.Numerics.Matrix4x4;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionField = Vector3.zero;
        internal NQ localRotationField = NQ.Identity;
        internal Vector3 localScaleField = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value, true); }
        }

        internal Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentField != null)
                {
                    t = t.parentField;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(children).GetEnumerator();
        }

        // Relative path ("a/b/c"), inactive children included.
        public Transform Find(string n)
        {
            if (n == null)
            {
                return null;
            }
            string[] parts = n.Split('/');
            return FindPath(this, parts, 0);
        }

        private static Transform FindPath(Transform t, string[] parts, int i)
        {
            if (i == parts.Length)
            {
                return t;
            }
            if (parts[i].Length == 0)
            {
                return FindPath(t, parts, i + 1);
            }
            foreach (Transform c in t.children)
            {
                if (c.owner.GetObjectName() == parts[i])
                {
                    Transform found = FindPath(c, parts, i + 1);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, null) || p.isDestroyed)
            {
                p = null;
            }
            if (ReferenceEquals(p, parentField))
            {
                return;
            }
            for (Transform a = p; a != null; a = a.parentField)
            {
                if (ReferenceEquals(a, this))
                {
                    throw new UnityException("Can't parent a transform under itself");
                }
            }
            Vector3 worldPos = position;
            NQ worldRot = rotationQ;
            Vector3 worldScale = lossyScale;
            bool wasActive = owner.activeInHierarchy;

            if (parentField != null)
            {
                parentField.children.Remove(this);
            }
            parentField = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            EngineHost.RootOrderChanged(owner);

            if (worldPositionStays)
            {
                position = worldPos;
                rotationQ = worldRot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScaleField = new Vector3(SafeDiv(worldScale.x, ps.x), SafeDiv(worldScale.y, ps.y), SafeDiv(worldScale.z, ps.z));
            }
            bool nowActive = owner.activeInHierarchy;
            if (wasActive != nowActive)
            {
                Lifecycle.HierarchyActiveChanged(owner, nowActive);
            }
        }

        private static float SafeDiv(float a, float b)
        {
            return Math.Abs(b) < 1e-8f ? a : a / b;
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here; in Unity, SetSiblingIndex on a root reorders
            // the scene's root objects.
            if (parentField == null)
            {
                return;
            }
            List<Transform> list = parentField.children;
            list.Remove(this);
            if (index < 0)
            {
                index = 0;
            }
            if (index > list.Count)
            {
                index = list.Count;
            }
            list.Insert(index, this);
        }

        // ---- pose ----

        public Vector3 localPosition
        {
            get { return localPositionField; }
            set { localPositionField = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleField; }
            set { localScaleField = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return ToEuler(localRotationField); }
            set { localRotationField = FromEuler(value); }
        }

        internal NQ localRotationQ
        {
            get { return localRotationField; }
            set { localRotationField = NQ.Normalize(value); }
        }

        internal NQ rotationQ
        {
            get
            {
                NQ q = localRotationField;
                for (Transform p = parentField; p != null; p = p.parentField)
                {
                    q = p.localRotationField * q;
                }
                return q;
            }
            set
            {
                NQ q = NQ.Normalize(value);
                if (parentField != null)
                {
                    q = NQ.Inverse(parentField.rotationQ) * q;
                }
                localRotationField = NQ.Normalize(q);
            }
        }

        public Vector3 eulerAngles
        {
            get { return ToEuler(rotationQ); }
            set { rotationQ = FromEuler(value); }
        }

        public Vector3 position
        {
            get
            {
                if (parentField == null)
                {
                    return localPositionField;
                }
                return parentField.TransformPoint(localPositionField);
            }
            set
            {
                localPositionField = parentField == null ? value : parentField.InverseTransformPoint(value);
            }
        }

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScaleField;
                for (Transform p = parentField; p != null; p = p.parentField)
                {
                    s = Vector3.Scale(s, p.localScaleField);
                }
                return s;
            }
        }

        public Vector3 forward
        {
            get { return FromN(NV.Transform(NV.UnitZ, rotationQ)); }
            set { rotationQ = LookRotation(ToN(value)); }
        }

        public Vector3 right
        {
            get { return FromN(NV.Transform(NV.UnitX, rotationQ)); }
        }

        internal NM LocalMatrix
        {
            get
            {
                return NM.CreateScale(ToN(localScaleField)) * NM.CreateFromQuaternion(localRotationField) * NM.CreateTranslation(ToN(localPositionField));
            }
        }

        internal NM LocalToWorld
        {
            get
            {
                NM m = LocalMatrix;
                for (Transform p = parentField; p != null; p = p.parentField)
                {
                    m = m * p.LocalMatrix;
                }
                return m;
            }
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            return FromN(NV.Transform(ToN(p), LocalToWorld));
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            NM inv;
            if (!NM.Invert(LocalToWorld, out inv))
            {
                return p - position;
            }
            return FromN(NV.Transform(ToN(p), inv));
        }

        // ---- helpers ----

        internal static NV ToN(Vector3 v)
        {
            return new NV(v.x, v.y, v.z);
        }

        internal static Vector3 FromN(NV v)
        {
            return new Vector3(v.X, v.Y, v.Z);
        }

        // Unity's Euler order: rotate about Z, then X, then Y.
        internal static NQ FromEuler(Vector3 e)
        {
            NQ qx = NQ.CreateFromAxisAngle(NV.UnitX, e.x * Mathf.Deg2Rad);
            NQ qy = NQ.CreateFromAxisAngle(NV.UnitY, e.y * Mathf.Deg2Rad);
            NQ qz = NQ.CreateFromAxisAngle(NV.UnitZ, e.z * Mathf.Deg2Rad);
            return NQ.Normalize(qy * qx * qz);
        }

        internal static Vector3 ToEuler(NQ q)
        {
            NV f = NV.Transform(NV.UnitZ, q);
            NV u = NV.Transform(NV.UnitY, q);
            NV r = NV.Transform(NV.UnitX, q);
            float sx = Mathf.Clamp(-f.Y, -1f, 1f);
            float x = (float)Math.Asin(sx);
            float y;
            float z;
            if (Math.Abs(sx) > 0.9999f)
            {
                z = 0f;
                y = (float)Math.Atan2(-r.Z, r.X);
            }
            else
            {
                y = (float)Math.Atan2(f.X, f.Z);
                z = (float)Math.Atan2(r.Y, u.Y);
            }
            return new Vector3(Wrap(x * Mathf.Rad2Deg), Wrap(y * Mathf.Rad2Deg), Wrap(z * Mathf.Rad2Deg));
        }

        private static float Wrap(float deg)
        {
            deg %= 360f;
            if (deg < 0f)
            {
                deg += 360f;
            }
            if (deg > 359.9995f)
            {
                deg = 0f;
            }
            return deg;
        }

        // The rotation whose forward is `forward` and whose up leans toward world up.
        internal static NQ LookRotation(NV forward)
        {
            if (forward.LengthSquared() < 1e-12f)
            {
                return NQ.Identity;
            }
            NV f = NV.Normalize(forward);
            NV r = NV.Cross(NV.UnitY, f);
            if (r.LengthSquared() < 1e-10f)
            {
                r = NV.Cross(NV.UnitZ, f);
            }
            r = NV.Normalize(r);
            NV u = NV.Cross(f, r);
            // Row-vector matrix: its rows are the rotated x, y and z axes.
            NM m = new NM(r.X, r.Y, r.Z, 0f, u.X, u.Y, u.Z, 0f, f.X, f.Y, f.Z, 0f, 0f, 0f, 0f, 1f);
            return NQ.Normalize(NQ.CreateFromRotationMatrix(m));
        }

        // Used by GameObject.MakeRectTransform: take the place of `old` in the hierarchy.
        internal void TakeOver(Transform old)
        {
            localPositionField = old.localPositionField;
            localRotationField = old.localRotationField;
            localScaleField = old.localScaleField;
            parentField = old.parentField;
            if (parentField != null)
            {
                int i = parentField.children.IndexOf(old);
                parentField.children[i] = this;
            }
            foreach (Transform c in old.children)
            {
                c.parentField = this;
                children.Add(c);
            }
            old.children.Clear();
        }
    }

    public sealed class RectTransform : Transform
    {
        private Vector2 sizeDeltaField = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        internal Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        // Anchors are not modelled: the anchored position is the local position.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPositionField.x, localPositionField.y); }
            set { localPositionField = new Vector3(value.x, value.y, localPositionField.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPositionField; }
            set { localPositionField = value; }
        }

        public Vector2 sizeDelta
        {
            get { return sizeDeltaField; }
            set { sizeDeltaField = value; }
        }

        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDeltaField.x, -pivot.y * sizeDeltaField.y, sizeDeltaField.x, sizeDeltaField.y); }
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
