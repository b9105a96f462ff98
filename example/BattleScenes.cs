using UnityEngine;

/// <summary>
/// The battle scenes Scenes_NN and the prefabs a battle loads (anchors, zombie panel, police tape, zombies, weapons, drops).
/// </summary>
public static class BattleScenes
{
    public static void Register()
    {
    }

    /// <summary>Adds this part's prefab stand-ins to Prefabs.Builders, by Resources path.</summary>
    public static void RegisterPrefabs()
    {
    }
}
