using UnityEngine;
using UnityEngine.AI;
using static SceneKit;

/// <summary>
/// The prefabs of the special zombies and status effects: the balloon and dragonfly a flying zombie hangs under, the
/// bomb zombie's bottle, the ice effects of a freeze. (The auras, the thrown bottles and the gas blast are with the
/// battle prefabs; buff and stun visuals and the effect materials are blank placeholders.)
/// </summary>
public static class SpecialZombies
{
    public static void RegisterPrefabs()
    {
        Prefabs.Builders["units/10001/10001"] = () => Flyer("10001", true);
        Prefabs.Builders["units/10006/10006"] = () => Flyer("10006", false);
        // Carried on the bomb zombie's back; the zombie's code leaves its body out of the hit zones.
        Prefabs.Builders["projectiles/GasBottle"] = () => new GameObject("GasBottle", typeof(Rigidbody), typeof(BoxCollider));
        Prefabs.Builders["effects/rawarts/pp/effects_IceMuzzle"] = () => Particles("effects_IceMuzzle", "PlasmaMuzzleFlashBlue");
        Prefabs.Builders["effects/rawarts/pp/effects_IceHit"] = () => Particles("effects_IceHit", "BluePlasmaImpact");
    }

    // The zombie hangs from the wrapper's origin; the balloon (or the rotor) above its head is what a shot at it hits;
    // the balloon's visual is hidden when it pops.
    static GameObject Flyer(string name, bool balloon)
    {
        GameObject root = new GameObject(name, typeof(BalloonControl), typeof(NavMeshAgent), typeof(BoxCollider));
        BoxCollider box = root.GetComponent<BoxCollider>();
        box.center = new Vector3(0, 2.8f, 0);
        box.size = new Vector3(1.2f, 1.4f, 1.2f);
        if (balloon)
        {
            Node(root, "balloon/balloon1");
        }
        return root;
    }

    static GameObject Particles(string name, string system)
    {
        GameObject root = new GameObject(name);
        Node(root, system, typeof(ParticleSystem));
        return root;
    }
}
