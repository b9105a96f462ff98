using UnityEngine;

/// <summary>
/// The weapon slots, the weapon list, the upgrade panel and the coin/diamond counters in MainScene's Canvas.
/// </summary>
public static class WeaponListScene
{
    public static void Build(GameObject canvas)
    {
    }

    /// <summary>Adds this part's prefab stand-ins to Prefabs.Builders, by Resources path.</summary>
    public static void RegisterPrefabs()
    {
    }
}
