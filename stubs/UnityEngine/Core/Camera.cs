// Stand-in for UnityEngine.Camera (no Unity here): Camera.main and a simple perspective projection (vertical FOV, Screen aspect).
using System;
using NQ = System.Numerics.Quaternion;
using NV = System.Numerics.Vector3;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        // The first active, enabled camera on an object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.LiveObjects())
                {
                    if (go.tagField != "MainCamera" || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Component c in go.components)
                    {
                        Camera cam = c as Camera;
                        if (cam != null && cam.enabled && !cam.isDestroyed)
                        {
                            return cam;
                        }
                    }
                }
                return null;
            }
        }

        private float TanHalf
        {
            get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
        }

        // x, y in 0..1 across the view, z = distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            NV local = NV.Transform(Transform.ToN(position - t.position), NQ.Inverse(t.rotationQ));
            float z = local.Z;
            float d = Math.Abs(z) < 1e-6f ? 1e-6f : z;
            float x = 0.5f + local.X / (d * TanHalf * aspect) * 0.5f;
            float y = 0.5f + local.Y / (d * TanHalf) * 0.5f;
            return new Vector3(x, y, z);
        }

        private Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float z = position.z;
            NV local = new NV((position.x - 0.5f) * 2f * TanHalf * aspect * z, (position.y - 0.5f) * 2f * TanHalf * z, z);
            Transform t = transform;
            return t.position + Transform.FromN(NV.Transform(local, t.rotationQ));
        }

        // z of the screen point = distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }
    }
}
