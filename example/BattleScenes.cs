using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The battle scenes Scenes_NN and the prefabs a battle loads (anchors, zombie panel, police tape, zombies, weapons, drops).
/// </summary>
public static class BattleScenes
{
    public const int SceneCount = 6;

    // The zombie models the actor table names (datas/Actors "Prefab"); the first ten walk the waves, the rest are giants.
    static readonly string[] Avatars = { "Shopkeeper", "Farmer", "Hobo", "Clown", "Tourist", "Trucker", "Mechanic", "Runner", "Robber", "Prisoner",
        "Businessman", "FootballPlayer", "Grandma", "Pilot", "Pimp", "Santa", "Soldier", "Streetman" };

    static readonly string[] AimTextures = { "shouqiang", "chongfengqiang", "touzhenlei", "huojiandan", "juji", "juji2", "sandanqiang",
        "teshuqiang_1", "teshuqiang_2", "teshuqiang_3", "zuolun", "jisha", "jianmie" };

    public static void Register()
    {
        for (int i = 1; i <= SceneCount; i++)
        {
            EngineHost.Scenes["Scenes_" + i.ToString("00")] = BuildBattleScene;
        }
    }

    // The battle camera stands behind the police tape (z 0), 4 m up, and looks down the street (-z), where the zombies
    // come from; at rest the aim line meets the street 20 m ahead, and a grenade leaves the hand above it.
    static void BuildBattleScene()
    {
        GameObject cam = At(new GameObject("Main Camera", typeof(Camera), typeof(GameControl)), 4.5f, 4, 0);
        cam.tag = "MainCamera";
        cam.transform.eulerAngles = new Vector3(10, 180, 0);
        GameObject fence = At(new GameObject("Prop_Fence_01", typeof(FenceItemControl)), 5.37f, -0.19f, -21.35f);
        Node(fence, "zhuzi").SetActive(false);
        // The street to the end of a shot's flight (200 ahead), where bullets that miss come down.
        At(new GameObject("Ground"), 4.5f, -0.5f, -100).AddComponent<BoxCollider>().size = new Vector3(60, 1, 220);
    }

    /// <summary>Adds this part's prefab stand-ins to Prefabs.Builders, by Resources path.</summary>
    public static void RegisterPrefabs()
    {
        for (int i = 1; i <= SceneCount; i++)
        {
            string name = "Infos_" + i.ToString("00");
            Prefabs.Builders["sceneprefabs/anchorinfos/" + name] = () => Anchors(name);
        }
        Prefabs.Builders["effects/rawarts/common/zombiePanel"] = ZombiePanel;
        Prefabs.Builders["effects/rawarts/common/SA_Prop_PoliceTape_04"] = () => new GameObject("SA_Prop_PoliceTape_04", typeof(PoliceTapeControl));
        foreach (string avatar in Avatars)
        {
            string name = "SA_Zombie_" + avatar;
            Prefabs.Builders["avatars/" + name] = () => Zombie(name);
            Prefabs.Builders["avatars/" + name + "_s"] = () => Zombie(name + "_s");
        }
        Prefabs.Builders["effects/rawarts/common/effects_HeadShot_01"] = () => With(new GameObject("effects_HeadShot_01"), "effect");
        Prefabs.Builders["effects/rawarts/common/effects_HeadShot_02"] = () => With(new GameObject("effects_HeadShot_02"), "effect");
        Prefabs.Builders["effects/rawarts/common/effects_HeadShot_03"] = HeadPieces;
        Prefabs.Builders["effects/rawarts/zombie/effects_Buff_Speed_02"] = () => With(new GameObject("effects_Buff_Speed_02"), "effect/zhu_02");
        Prefabs.Builders["effects/rawarts/zombie/effects_Buff_Speed_01"] = () => Aura("effects_Buff_Speed_01", typeof(SpeedUpControl));
        Prefabs.Builders["effects/rawarts/zombie/effects_Buff_invincible_01"] = () => Aura("effects_Buff_invincible_01", typeof(InvincibleControl));
        Prefabs.Builders["test/hpPanel"] = () => With(new GameObject("hpPanel"), typeof(SpriteRenderer), "img_hp", "img_bg");
        Prefabs.Builders["prefabs/HurtItem"] = () => new GameObject("HurtItem", typeof(HurtImage), typeof(TextMesh));
        Prefabs.Builders["props/Prop_01"] = () => Root("Prop_01").AddComponent<CoinPrefabControl>().gameObject;
        Prefabs.Builders["props/Prop_02"] = () => Root("Prop_02").AddComponent<DiamondPrefabControl>().gameObject;
        Prefabs.Builders["props/CoinNoRigidbody"] = () => Root("CoinNoRigidbody").AddComponent<CoinPrefabControl>().gameObject;
        // The supply drops, crates to be shot (the bomb crate also a thrown item).
        Prefabs.Builders["props/Prop_03"] = () => Crate(new GameObject("Prop_03", typeof(DropItemControl)));
        Prefabs.Builders["props/Prop_04"] = () => Crate(With(new GameObject("Prop_04", typeof(DropItemControl), typeof(ZombieThrowItemControl)), "midPoint"));
        RegisterWeapons();
        SpecialZombies.RegisterPrefabs();
    }

    // Every gun of the weapon table (the loadout, the drops and the special weapons) and its projectile, the aim line,
    // the crosshair, the shots that fly without a target, the blasts, the bottles zombies throw.
    static void RegisterWeapons()
    {
        JsonData weapons = JsonMapper.ToObject(File.ReadAllText(Path.Combine(EngineHost.ResourcesFolder, "datas", "Weapons.json")));
        foreach (JsonData weapon in weapons)
        {
            string id = weapon["ID"].ToString();
            if (weapon.ContainsKey("PrefabName"))
            {
                string name = weapon["PrefabName"].ToString();
                float reload = weapon.ContainsKey("ReloadDuration") ? (float)(double)weapon["ReloadDuration"] : 1;
                Prefabs.Builders["weapons/" + name] = () => Gun(id, name, reload);
            }
            if (weapon.ContainsKey("BulletName"))
            {
                string path = weapon["BulletName"].ToString();
                Prefabs.Builders[path] = () => Projectile(id, path.Substring(path.LastIndexOf('/') + 1));
            }
        }
        // The shots carry a Rigidbody: a trigger meets the static street only through one (as in Unity).
        Prefabs.Builders["weapons/WeaponHelper/FalseBullet"] = () => Trigger(new GameObject("FalseBullet", Game("Assets.FalseBulletColliderListen"), typeof(Rigidbody)), 0.2f, 0.2f, 1);
        // The pellets' spread: every body part inside takes a hit.
        Prefabs.Builders["weapons/WeaponHelper/ShotgunBox"] = () => Trigger(new GameObject("ShotgunBox", Game("Assets.ShotgunBulletColliderListen"), typeof(Rigidbody)), 2, 2, 2);
        Prefabs.Builders["effects/hits/Explode"] = () => Blast("Explode", 2.5f);
        Prefabs.Builders["effects/hits/GroundBlast"] = () => Blast("GroundBlast", 2.5f);
        Prefabs.Builders["effects/rawarts/common/effects_gas_03"] = () => Blast("effects_gas_03", 2.5f);
        // The flamethrower sets zombies on fire: the burn's flame and hit effects.
        Prefabs.Builders["effects/rawarts/pp/effects_FireMuzzle"] = () => With(new GameObject("effects_FireMuzzle"), typeof(ParticleSystem), "FireMuzzle");
        Prefabs.Builders["effects/rawarts/pp/effects_FireHit"] = () => With(new GameObject("effects_FireHit"), typeof(ParticleSystem), "YellowFireImpactV2");
        foreach (string bottle in new[] { "GasBottleRigidBody", "BloodBullet" })
        {
            Prefabs.Builders["projectiles/" + bottle] = () => With(Blast(bottle, 0.3f, typeof(ZombieThrowItemControl)), "midPoint");
        }
        Prefabs.Builders["weapons/WeaponHelper/TakeAimHelpLine"] = AimLine;
        Prefabs.Builders["weapons/Aims/AimNode"] = AimNode;
        foreach (string texture in AimTextures)
        {
            EngineHost.AssetTypes["weapons/Aims/" + texture] = typeof(Texture2D);
        }
    }

    // Goal anchors 105..110 just before the tape (108 is the near bound), spawn anchors 201..204 down the street (201 the far bound).
    static GameObject Anchors(string name)
    {
        GameObject root = new GameObject(name);
        for (int i = 0; i < 6; i++)
        {
            At(Node(root, "AnchorPoints/" + (105 + i)), 2 * i, 0, -7);
        }
        for (int i = 0; i < 4; i++)
        {
            At(Node(root, "AnchorPoints/" + (201 + i)), 1 + 3 * i, 0, -35);
        }
        return root;
    }

    static GameObject ZombiePanel()
    {
        return With(new GameObject("zombiePanel", typeof(WaveControl)), "Wave1", "Wave2", "Wave3");
    }

    // A zombie's hit zone: a bone with its own body and box.
    static readonly Type[] Bone = { typeof(Rigidbody), typeof(BoxCollider) };

    // The joints the code walks, a rigidbody and collider on each hit zone; the controller rises from a
    // spawn clip into the walk.
    static GameObject Zombie(string name)
    {
        GameObject root = new GameObject(name);
        Animator anim = root.AddComponent<Animator>();
        anim.SetClip("Spawn_0", 3.3f, "Zombie_Walk");
        anim.SetClip("Spawn_1", 0.5f, "Zombie_Walk");
        anim.SetClip("Spawn_2", 2.2f, "Zombie_Walk");
        anim.SetClip("Zombie_Walk", 1f, null, true);
        anim.runtimeAnimatorController.name = "Zombies_5.0";
        Node(root, "Head", typeof(MeshRenderer));
        // Hit boxes about a body's size: the feet at 0..0.2, the legs up to 0.85, the hips to 1.15, the trunk to 1.6, the
        // head at 1.65..1.95.
        GameObject hips = Box(At(Node(root, "SA_Character/Hips_jnt", Bone), 0, 1, 0), 0.45f, 0.3f, 0.3f);
        foreach (string side in new[] { "Left", "Right" })
        {
            GameObject upper = Leg(At(Node(hips, "UpperLeg_" + side + "_jnt", Bone), side == "Left" ? 0.12f : -0.12f, -0.15f, 0));
            GameObject lower = Leg(At(Node(upper, "LowerLeg_" + side + "_jnt", Bone), 0, -0.35f, 0));
            Box(At(Node(lower, "Foot_" + side + "_jnt", Bone), 0, -0.4f, 0), 0.2f, 0.2f, 0.3f);
        }
        GameObject spine = Box(At(Node(hips, "Spine_jnt", Bone), 0, 0.3f, 0), 0.5f, 0.45f, 0.3f);
        spine.GetComponent<BoxCollider>().center = new Vector3(0, 0.075f, 0);
        GameObject neck = At(Node(spine, "Spine_jnt 1/Chest_jnt/Neck_jnt"), 0, 0.3f, 0);
        Box(At(Node(neck, "Head_jnt", Bone), 0, 0.2f, 0), 0.3f, 0.3f, 0.3f);
        return root;
    }

    // The head pieces a head shot blows off.
    static GameObject HeadPieces()
    {
        return With(new GameObject("effects_HeadShot_03"), typeof(BoxCollider), "effect/Head_01", "effect/Head_02", "effect/Head_03", "effect/Head_04");
    }

    // A buff aura: its effect/zhen (scaled up by the code) is the trigger that buffs the zombies inside.
    static GameObject Aura(string name, Type control)
    {
        GameObject root = new GameObject(name);
        GameObject zhen = Node(root, "effect/zhen", control, typeof(SphereCollider));
        zhen.GetComponent<SphereCollider>().isTrigger = true;
        With(zhen, "zhu_02", "lizi", "glow", "glow_3");
        return root;
    }

    // A kinematic rigidbody makes the gun one body with the aim line Init hangs on it, so the line's trigger contacts
    // reach the gun's ColliderTest. The Reload clip (which the code gives its OnReloadEnd event) returns to Idle; a
    // round-by-round gun's adds a round at the end of each step (WeaponHelper) and closes with Reload Close.
    static GameObject Gun(string id, string name, float reload)
    {
        bool byRound = Weapon.MULTIPLE_RELOAD_IDS.Contains(id);
        GameObject root = new GameObject(name, byRound ? new[] { typeof(Animator), typeof(Rigidbody), Game("WeaponHelper") } : new[] { typeof(Animator), typeof(Rigidbody) });
        root.GetComponent<Rigidbody>().isKinematic = true;
        Animator anim = root.GetComponent<Animator>();
        GameObject components = Node(root, "Armature/weapon/Components", typeof(Animation));
        if (byRound)
        {
            List<float> steps = Weapon.TryFindValueWithDic(Weapon.MULTIPLY_RELOAD_TIMES, id, null);
            AnimationClip clip = anim.SetClip("Reload", steps.Sum(), "Reload Close");
            clip.AddEvent(new AnimationEvent { time = 0, functionName = "BeginAddOneAmmo" });
            for (int i = 1; i <= steps.Count; i++)
            {
                clip.AddEvent(new AnimationEvent { time = steps.Take(i).Sum(), functionName = "AddOneAmmo" });
            }
            anim.SetClip("Reload Close", 0.5f, "Idle");
        }
        else
        {
            anim.SetClip("Reload", reload, "Idle");
        }
        if (id == "1081")
        {
            Node(components, "effects_1081_02/effect/FlamethrowerCartoonyFire", typeof(ParticleSystem));
            // The flame's reach, off until the trigger is held.
            Trigger(At(Node(components, "Collder", Game("Assets.FireBulletColliderListen")), 0, 0, 6), 1.5f, 1.5f, 10).SetActive(false);
        }
        return root;
    }

    // A projectile: its trigger box (its depth bounds a step of the flight) and the part a ground hit hides; a
    // wait-boom charge also has a solid body below that comes to rest on the ground first.
    static GameObject Projectile(string id, string name)
    {
        GameObject root = Trigger(new GameObject(name, typeof(Rigidbody)), 0.3f, 0.3f, 1);
        if (id == "1062" || id == "1071")
        {
            root.AddComponent<MeshRenderer>();
        }
        else
        {
            Node(root, id == "1091" || id == "1093" ? "GameObject" : "effect", typeof(MeshRenderer));
        }
        if (Weapon.WAIT_BOOM_BULLET_IDS.Contains(id))
        {
            Box(At(Node(root, "charge", Game("Assets.BulletWaitColliderListen"), typeof(BoxCollider), typeof(Rigidbody)), 0, -0.5f, 0), 0.3f, 0.3f, 0.3f);
        }
        return root;
    }

    // A trigger sphere: a blast's reach, a thrown bottle.
    static GameObject Blast(string name, float radius, params Type[] components)
    {
        GameObject root = new GameObject(name, components);
        SphereCollider sphere = root.AddComponent<SphereCollider>();
        sphere.radius = radius;
        sphere.isTrigger = true;
        return root;
    }

    static GameObject Trigger(GameObject go, float x, float y, float z)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(x, y, z);
        box.isTrigger = true;
        return go;
    }

    // A supply crate's 1 m box, its pivot on the ground.
    static GameObject Crate(GameObject go)
    {
        go.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        return go;
    }

    // A leg bone's box, hanging 0.35 below the joint.
    static GameObject Leg(GameObject go)
    {
        Box(go, 0.18f, 0.35f, 0.18f).GetComponent<BoxCollider>().center = new Vector3(0, -0.175f, 0);
        return go;
    }

    static GameObject Box(GameObject go, float x, float y, float z)
    {
        go.GetComponent<BoxCollider>().size = new Vector3(x, y, z);
        return go;
    }

    // A game type the example cannot name (internal to the game's assembly).
    static Type Game(string name)
    {
        return typeof(HUD).Assembly.GetType(name, true);
    }

    static GameObject AimLine()
    {
        GameObject root = new GameObject("TakeAimHelpLine");
        Trigger(Node(root, "Line"), 1, 1, 1);
        return root;
    }

    static GameObject AimNode()
    {
        GameObject root = Root("AimNode");
        GameObject aim = Node(root, "Aim", typeof(SpriteRenderer), typeof(Animator), Game("AimHelper"));
        Node(Node(aim, "KillEffect", typeof(Animation)), "Image", typeof(SpriteRenderer));
        return root;
    }

    // The root with an object at each "/"-separated path under it.
    static GameObject With(GameObject root, params string[] paths)
    {
        Nodes(root, "", paths);
        return root;
    }

    // The root with an object at each path, the component on each.
    static GameObject With(GameObject root, Type component, params string[] paths)
    {
        foreach (string path in paths)
        {
            Node(root, path, component);
        }
        return root;
    }
}
