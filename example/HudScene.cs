using UnityEngine;

/// <summary>
/// The battle HUD in MainScene's Canvas (inactive until a level starts) and its win, lose and pause panels.
/// </summary>
public static class HudScene
{
    public static void Build(GameObject canvas)
    {
    }

    /// <summary>Adds this part's prefab stand-ins to Prefabs.Builders, by Resources path.</summary>
    public static void RegisterPrefabs()
    {
    }
}
