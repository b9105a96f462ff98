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

    /// <summary>Clicks the active Button at path, as the player would; false if there is none.</summary>
    public static bool Click(string path)
    {
        GameObject go = GameObject.Find(path);
        Button button = go == null ? null : go.GetComponent<Button>();
        if (button == null || !button.interactable)
        {
            return false;
        }
        button.onClick.Invoke();
        EngineHost.Step();
        return true;
    }

    /// <summary>The text of the active Text at path, or null.</summary>
    public static string Text(string path)
    {
        GameObject go = GameObject.Find(path);
        Text text = go == null ? null : go.GetComponent<Text>();
        return text == null ? null : text.text;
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
            case "text":
                output.WriteLine(Text(arg) ?? "no active text at " + arg);
                break;
            case "status":
                output.WriteLine(Status());
                break;
            case "quit":
                return false;
            default:
                output.WriteLine("commands: click PATH, wait SECONDS, text PATH, status, quit");
                break;
        }
        return true;
    }
}
