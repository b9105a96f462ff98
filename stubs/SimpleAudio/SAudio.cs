// Stand-in for the SimpleAudio plugin (no sound here): SAudio plays nothing but keeps the music and effects asked for.
using System.Collections.Generic;
using UnityEngine;

namespace SimpleAudio
{
    // Only `using`-ed by src; a namespace needs a type to exist in another assembly.
    internal static class NamespaceAnchor
    {
    }
}

public class SAudio
{
    static SAudio instance;

    // Host/tests: what was asked for.
    public string CurrentBgm { get; private set; }
    public string LastEffect { get; private set; }
    public readonly List<string> Effects = new List<string>();

    static SAudio()
    {
        EngineHost.OnReset += () => instance = null;
    }

    public static SAudio Instance()
    {
        if (instance == null)
        {
            instance = new SAudio();
        }
        return instance;
    }

    public void PlayEffect(string name, float pitch = 1, int channel = -1)
    {
        LastEffect = name;
        Effects.Add(name);
    }

    public void StopEffect()
    {
    }

    public void PlayBgm(string name)
    {
        CurrentBgm = name;
    }

    public void StopBgm()
    {
        CurrentBgm = null;
    }
}
