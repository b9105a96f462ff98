using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh, as a new run of the player would: the game's static state
/// (singletons, caches) back to its initial values, the engine stand-in reset, and its own
/// persistentDataPath.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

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
                type.TypeInitializer.Invoke(null, null);
            }
        }
    }
}
