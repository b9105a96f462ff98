using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part of the Unity player: sets up the engine stand-in, starts the game at the
/// Loading scene and feeds the player's input. The example program and the tests both use it.
/// </summary>
public static class Host
{
    public static void Boot(string dataPath)
    {
        EngineHost.Reset();
        EngineHost.PersistentDataPath = dataPath;
        Scenes.Register();
        EngineHost.PrefabFactory = Prefabs.Build;
        MenuScene.RegisterPrefabs();
        WeaponListScene.RegisterPrefabs();
        HudScene.RegisterPrefabs();
        BattleScenes.RegisterPrefabs();
        EngineHost.LoadScene("Loading");
        RunUntil(() => SceneManager.GetActiveScene().name == "MainScene", 10);
        EngineHost.Run(0.5f);
    }

    /// <summary>Runs frames until the condition holds or the seconds are over; true if it held.</summary>
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds; t += EngineHost.FrameTime)
        {
            if (condition())
            {
                return true;
            }
            EngineHost.Step();
        }
        return condition();
    }

    /// <summary>Taps the Button at path, as the player would, and runs one frame; false if there is none or it
    /// takes no tap (inactive, not interactable).</summary>
    public static bool Click(string path)
    {
        GameObject go = Find(path);
        Button button = go == null ? null : go.GetComponent<Button>();
        if (button == null || !button.Click())
        {
            return false;
        }
        EngineHost.Step();
        return true;
    }

    /// <summary>Drags the active Slider at path to value, as the player would, and runs one frame.</summary>
    public static bool Slide(string path, float value)
    {
        GameObject go = Find(path);
        Slider slider = go == null ? null : go.GetComponent<Slider>();
        if (slider == null || !slider.isActiveAndEnabled || !slider.interactable)
        {
            return false;
        }
        slider.value = value;
        EngineHost.Step();
        return true;
    }

    /// <summary>The text of the active Text at path, or null.</summary>
    public static string Text(string path)
    {
        GameObject go = Find(path);
        Text text = go == null ? null : go.GetComponent<Text>();
        return text == null ? null : text.text;
    }

    /// <summary>The active object at path (GameObject.Find); a segment "#n" stands for the n-th child, for rows
    /// that share one name (e.g. "Content/#1/Gun").</summary>
    public static GameObject Find(string path)
    {
        int hash = path.IndexOf("/#", StringComparison.Ordinal);
        if (hash < 0)
        {
            return GameObject.Find(path);
        }
        GameObject parent = GameObject.Find(path.Substring(0, hash));
        string[] rest = path.Substring(hash + 2).Split(new[] { '/' }, 2);
        int index = int.Parse(rest[0]);
        if (parent == null || index >= parent.transform.childCount)
        {
            return null;
        }
        Transform child = parent.transform.GetChild(index);
        child = rest.Length > 1 ? child.Find(rest[1]) : child;
        return child != null && child.gameObject.activeInHierarchy ? child.gameObject : null;
    }

    public static string Status()
    {
        return "scene " + SceneManager.GetActiveScene().name +
            ", level " + GameDataManager.Instance.Level +
            ", coins " + GameDataManager.Instance.Coins +
            ", diamonds " + GameDataManager.Instance.Diamond;
    }

    /// <summary>Runs one player command; false when the player quits.</summary>
    public static bool Command(string line, TextWriter output)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "":
                break;
            case "click":
                output.WriteLine(Click(arg) ? "clicked " + arg : "no active button at " + arg);
                break;
            case "wait":
                EngineHost.Run(float.Parse(arg));
                break;
            case "slide":
                string[] slide = arg.Split(' ');
                string sliderPath = string.Join(" ", slide, 0, slide.Length - 1);
                output.WriteLine(Slide(sliderPath, float.Parse(slide[slide.Length - 1])) ? "slid " + sliderPath : "no active slider at " + sliderPath);
                break;
            case "text":
                output.WriteLine(Text(arg) ?? "no active text at " + arg);
                break;
            case "status":
                output.WriteLine(Status());
                break;
            case "quit":
                return false;
            default:
                output.WriteLine("commands: click PATH, slide PATH VALUE, wait SECONDS, text PATH, status, quit (a path segment #n is the n-th child)");
                break;
        }
        return true;
    }
}
