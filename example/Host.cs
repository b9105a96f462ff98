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

    static Vector3 touch = new Vector3(Screen.width / 2, Screen.height / 2, 0);

    /// <summary>Puts a finger down at (x, y) (screen pixels, from the bottom left) and runs one frame.</summary>
    public static void TouchDown(float x, float y)
    {
        touch = new Vector3(x, y, 0);
        EngineHost.SetMouse(touch, true);
        EngineHost.Step();
    }

    /// <summary>Slides the finger held down to (x, y), 20 pixels a frame.</summary>
    public static void Drag(float x, float y)
    {
        Vector3 from = touch;
        int frames = Math.Max(1, (int)Math.Ceiling(Vector3.Distance(from, new Vector3(x, y, 0)) / 20));
        for (int i = 1; i <= frames; i++)
        {
            touch = Vector3.Lerp(from, new Vector3(x, y, 0), (float)i / frames);
            EngineHost.SetMouse(touch, true);
            EngineHost.Step();
        }
    }

    /// <summary>Lifts the finger and runs one frame.</summary>
    public static void TouchUp()
    {
        EngineHost.SetMouse(touch, false);
        EngineHost.Step();
    }

    /// <summary>Presses the key for one frame, then lets it go.</summary>
    public static void Key(KeyCode key)
    {
        EngineHost.SetKey(key, true);
        EngineHost.Step();
        EngineHost.SetKey(key, false);
        EngineHost.Step();
    }

    /// <summary>What the battle screen shows of the aim: the crosshair's colour and place, the ammo, where the heads of
    /// the zombies in the waves are on the screen, and where the crosshair takes a supply crate.</summary>
    public static string Look()
    {
        if (Weapon.CurUseWeapon == null || Camera.main == null)
        {
            return "no battle";
        }
        Transform aim = Weapon.CurUseWeapon.aimControl.aimPoint;
        Color color = aim.Find("Aim").GetComponent<SpriteRenderer>().color;
        string look = "crosshair " + (color.g > 0 ? "white" : color.r > 0 ? "red" : "black") + " at " +
            Pixels(OnScreen(aim.position)) + ", ammo " + Text("Canvas/HUD/GroupReload/Text").Replace("\n", " ") + ", zombies:";
        // The dead and the arrived leave their wave for zombiePanel itself.
        foreach (Transform wave in GameObject.Find("zombiePanel").transform)
        {
            if (!wave.name.StartsWith("Wave"))
            {
                continue;
            }
            foreach (Transform zombie in wave)
            {
                look += zombie.gameObject.activeSelf ? " " + Pixels(OnScreen(zombie.position + new Vector3(0, 1.8f, 0))) : "";
            }
        }
        // A supply crate the plane dropped: where the crosshair puts the aim line (which starts off the camera) through
        // the middle of the crate's box.
        Transform line = Weapon.CurUseWeapon.transform.Find("TakeAimHelpLine/Line");
        foreach (string crate in new[] { "Prop_03(Clone)", "Prop_04(Clone)" })
        {
            GameObject drop = GameObject.Find(crate);
            if (drop != null)
            {
                Vector3 middle = drop.transform.position + drop.GetComponent<BoxCollider>().center;
                Vector3 to = middle - line.position, f = line.forward;
                Vector3 onLine = line.position + f * (to.x * f.x + to.y * f.y + to.z * f.z);
                look += ", crate at " + Pixels(OnScreen(aim.position) + OnScreen(middle) - OnScreen(onLine));
            }
        }
        return look;
    }

    static Vector3 OnScreen(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToViewportPoint(world);
        return new Vector3(p.x * Screen.width, p.y * Screen.height, 0);
    }

    static string Pixels(Vector3 screen)
    {
        return "(" + (int)screen.x + "," + (int)screen.y + ")";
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
            case "down":
            case "drag":
                string[] xy = arg.Split(' ');
                if (parts[0] == "down")
                {
                    TouchDown(float.Parse(xy[0]), float.Parse(xy[1]));
                }
                else
                {
                    Drag(float.Parse(xy[0]), float.Parse(xy[1]));
                }
                output.WriteLine(Look());
                break;
            case "up":
                TouchUp();
                output.WriteLine(Look());
                break;
            case "look":
                output.WriteLine(Look());
                break;
            case "key":
                Key((KeyCode)Enum.Parse(typeof(KeyCode), arg));
                break;
            case "status":
                output.WriteLine(Status());
                break;
            case "quit":
                return false;
            default:
                output.WriteLine("commands: click PATH, slide PATH VALUE, wait SECONDS, text PATH, status, quit (a path segment #n is the n-th child); " +
                    "in battle: down X Y (touch), drag X Y (move the touch), up, look (aim, ammo, zombies on screen), key NAME");
                break;
        }
        return true;
    }
}
