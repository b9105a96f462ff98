using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the objects of the scene and prefab stand-ins by path, as a scene file would hold them.
/// </summary>
public static class SceneKit
{
    /// <summary>The object at a "/"-separated path under root, made (with RectTransforms) where missing.</summary>
    public static GameObject Node(GameObject root, string path)
    {
        Transform cur = root.transform;
        foreach (string part in path.Split('/'))
        {
            Transform next = cur.Find(part);
            if (next == null)
            {
                next = new GameObject(part, typeof(RectTransform)).transform;
                next.SetParent(cur, false);
            }
            cur = next;
        }
        return cur.gameObject;
    }

    /// <summary>The component T on the object at path, added where missing.</summary>
    public static T Add<T>(GameObject root, string path) where T : Component
    {
        GameObject go = path == "" ? root : Node(root, path);
        T component = go.GetComponent<T>();
        return component != null ? component : go.AddComponent<T>();
    }

    public static GameObject Root(string name)
    {
        return new GameObject(name, typeof(RectTransform));
    }

    public static void Texts(GameObject root, string prefix, params string[] paths)
    {
        foreach (string path in paths)
        {
            Add<Text>(root, prefix + path);
        }
    }

    public static void Images(GameObject root, string prefix, params string[] paths)
    {
        foreach (string path in paths)
        {
            Add<Image>(root, prefix + path);
        }
    }

    public static void Off(GameObject root, params string[] paths)
    {
        foreach (string path in paths)
        {
            Node(root, path).SetActive(false);
        }
    }

    /// <summary>A Button wired in the scene to its handler.</summary>
    public static void Wire(GameObject root, string path, UnityAction call)
    {
        Add<Button>(root, path).onClick.AddPersistentListener(call);
    }
}
