using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefab stand-ins the scripts load by Resources path: the objects and components the code
/// looks up in them, nothing else. Paths nobody describes here load as blank placeholders.
/// </summary>
public static class Prefabs
{
    public static readonly Dictionary<string, Func<GameObject>> Builders = new Dictionary<string, Func<GameObject>>();

    public static GameObject Build(string path)
    {
        Func<GameObject> build;
        return Builders.TryGetValue(path, out build) ? build() : null;
    }
}
