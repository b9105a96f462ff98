// Stand-in for UnityEngine's renderers, materials, textures, sprites, particles and CanvasGroup (no Unity here): fields only, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Renderers, materials, textures, sprites, text, particles and canvas groups here only keep
    /// the values game code sets and reads back, with nothing drawn or emitted. The logic beyond
    /// that is the per-renderer material copy and projecting a screen point onto a rect's plane.
    /// </summary>
    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D()
        {
        }
    }

    public class Sprite : Object
    {
        public Sprite()
        {
        }

        /// <summary>
        /// In this stub the texture, rect and pivot are ignored and a blank sprite comes back,
        /// unlike Unity, which builds the sprite from that region of the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite();
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        // The renderer whose `material` getter made this copy (so it is not copied again).
        [NonSerialized]
        internal Renderer instanceOwner;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, Texture> kv in source.textures)
            {
                textures[kv.Key] = kv.Value;
            }
        }

        public Texture mainTexture
        {
            get
            {
                Texture t;
                return textures.TryGetValue("_MainTex", out t) ? t : null;
            }
            set { textures["_MainTex"] = value; }
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }
    }

    public class Renderer : Component
    {
        private Material materialField;

        public bool enabled { get; set; } = true;

        // As in Unity: the getter gives this renderer its own copy of the assigned material (made once);
        // a renderer with none gets a blank one.
        public Material material
        {
            get
            {
                if (materialField == null)
                {
                    materialField = new Material { name = "Default-Material (Instance)", instanceOwner = this };
                }
                else if (!ReferenceEquals(materialField.instanceOwner, this))
                {
                    Material copy = new Material(materialField);
                    copy.name = materialField.name + " (Instance)";
                    copy.instanceOwner = this;
                    materialField = copy;
                }
                return materialField;
            }
            set { materialField = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";

        public int fontSize { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public class ParticleSystem : Component
    {
        private bool loopField = true;

        // Writes go through to the particle system, as in Unity.
        public struct MainModule
        {
            internal ParticleSystem system;

            public bool loop
            {
                get { return system.loopField; }
                set { system.loopField = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule { system = this }; }
        }

        /// <summary>
        /// Play and Stop do nothing in this stub, while Unity starts and stops emission; only
        /// main.loop is kept.
        /// </summary>
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public class CanvasGroup : Behaviour
    {
        private float alphaField = 1f;

        public float alpha
        {
            get { return alphaField; }
            set { alphaField = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }

    public static class RectTransformUtility
    {
        // The screen point through the camera onto the plane at the rect's depth; without a camera, the point itself.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            if (cam == null || rect == null)
            {
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect == null ? 0f : rect.position.z);
                return true;
            }
            Transform ct = cam.transform;
            Vector3 forward = ct.forward;
            Vector3 toRect = rect.position - ct.position;
            float depth = toRect.x * forward.x + toRect.y * forward.y + toRect.z * forward.z;
            worldPoint = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, depth));
            return true;
        }
    }
}
