using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the objects of the scene and prefab stand-ins by path, as a scene file would hold them.
/// </summary>
public static class SceneKit
{
    /// <summary>The object at a "/"-separated path under root, made where missing: with a RectTransform under a
    /// RectTransform (UI), a plain Transform elsewhere; a new last object gets the components.</summary>
    public static GameObject Node(GameObject root, string path, params Type[] components)
    {
        string[] parts = path.Split('/');
        Transform cur = root.transform;
        for (int i = 0; i < parts.Length; i++)
        {
            Transform next = cur.Find(parts[i]);
            if (next == null)
            {
                Type[] types = i == parts.Length - 1 ? components : new Type[0];
                next = new GameObject(parts[i], cur is RectTransform ? types.Append(typeof(RectTransform)).ToArray() : types).transform;
                next.SetParent(cur, false);
            }
            cur = next;
        }
        return cur.gameObject;
    }

    /// <summary>Places the object at its local position.</summary>
    public static GameObject At(GameObject go, float x, float y, float z)
    {
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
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

    public static void Nodes(GameObject root, string prefix, params string[] paths)
    {
        foreach (string path in paths)
        {
            Node(root, prefix + path);
        }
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
