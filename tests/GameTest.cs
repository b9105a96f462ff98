using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh, as a new run of the player would: the game's static state
/// (singletons, caches) back to its initial values, the engine stand-in reset, and its own
/// persistentDataPath. The steps all tests share: a save to start from, what the screen shows, the ad's answer.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected const string Box = "Canvas/PanelMessage/MessageBox";

    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected static GameDataManager Data
    {
        get { return GameDataManager.Instance; }
    }

    protected GameTest()
    {
        Directory.CreateDirectory(DataPath);
        ResetGameStatics();
    }

    /// <summary>Starts the game at the Loading scene and runs it until the menu is open.</summary>
    protected void Boot()
    {
        Host.Boot(DataPath);
    }

    /// <summary>Quits and starts again on the same save files.</summary>
    protected void Restart()
    {
        EngineHost.Reset();
        ResetGameStatics();
        Boot();
    }

    /// <summary>Starts on a save changed by `change`, as a returning player.</summary>
    protected void StartWith(Action<GameDataManager> change)
    {
        Assert.Empty(EngineHost.Errors);
        Restart();
        change(Data);
        Data.SaveData();
        Assert.Empty(EngineHost.Errors);
        Restart();
    }

    protected static bool Active(string path)
    {
        return Host.Find(path) != null;
    }

    protected static string Lang(string id)
    {
        return LanguageManager.Instance.GetStringForId(id);
    }

    /// <summary>The "no video" box is open; its close hides it.</summary>
    protected static void NoVideoBoxCloses()
    {
        Assert.Equal(Lang("1088"), Host.Text(Box + "/ImageBG/TextContent"));
        Assert.True(Host.Click(Box + "/ImageBG/BtnClose"));
        Assert.False(Active(Box));
    }

    /// <summary>Answers the game's last ShowVideoAd as the Java side does when the player watched it to the end.</summary>
    protected static void WatchAd(int id)
    {
        Assert.Equal(id, AndroidJavaObject.LastVideoAdId);
        AndroidFunc.Instance.VideoRewardEnd(id.ToString());
        EngineHost.Step();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.Delete(DataPath, true);
    }

    static void ResetGameStatics()
    {
        foreach (Type type in typeof(GameDataManager).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters)
            {
                continue;
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    field.SetValue(null, null);
                }
            }
            if (type.TypeInitializer != null)
            {
                // Reflection's Invoke of a type initializer does nothing once it has run; a call from IL runs it again.
                DynamicMethod rerun = new DynamicMethod("Rerun" + type.Name, null, Type.EmptyTypes, type.Module, true);
                ILGenerator il = rerun.GetILGenerator();
                il.Emit(OpCodes.Call, type.TypeInitializer);
                il.Emit(OpCodes.Ret);
                ((Action)rerun.CreateDelegate(typeof(Action)))();
            }
        }
    }
}
