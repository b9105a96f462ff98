using UnityEngine;

/// <summary>
/// The main menu's part of MainScene's Canvas (MenuPanel and its panels) and the prefabs the menu loads.
/// </summary>
public static class MenuScene
{
    public static void Build(GameObject canvas)
    {
    }

    /// <summary>Adds this part's prefab stand-ins to Prefabs.Builders, by Resources path.</summary>
    public static void RegisterPrefabs()
    {
    }
}
