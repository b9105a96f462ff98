using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;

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
        GameObject cam = Go(null, "Main Camera", 4.5f, 4, 0);
        cam.tag = "MainCamera";
        cam.transform.eulerAngles = new Vector3(10, 180, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<GameControl>();
        GameObject fence = Go(null, "Prop_Fence_01", 5.37f, -0.19f, -21.35f);
        fence.AddComponent<FenceItemControl>();
        Go(fence, "zhuzi").SetActive(false);
        // The street to the end of a shot's flight (200 ahead), where bullets that miss come down.
        Go(null, "Ground", 4.5f, -0.5f, -100).AddComponent<BoxCollider>().size = new Vector3(60, 1, 220);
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
        Prefabs.Builders["effects/rawarts/common/SA_Prop_PoliceTape_04"] = () => Go(null, "SA_Prop_PoliceTape_04", typeof(PoliceTapeControl));
        foreach (string avatar in Avatars)
        {
            string name = "SA_Zombie_" + avatar;
            Prefabs.Builders["avatars/" + name] = () => Zombie(name);
            Prefabs.Builders["avatars/" + name + "_s"] = () => Zombie(name + "_s");
        }
        Prefabs.Builders["effects/rawarts/common/effects_HeadShot_01"] = () => Effect("effects_HeadShot_01", "effect");
        Prefabs.Builders["effects/rawarts/common/effects_HeadShot_02"] = () => Effect("effects_HeadShot_02", "effect");
        Prefabs.Builders["effects/rawarts/common/effects_HeadShot_03"] = HeadPieces;
        Prefabs.Builders["effects/rawarts/zombie/effects_Buff_Speed_02"] = () => Effect("effects_Buff_Speed_02", "effect/zhu_02");
        Prefabs.Builders["effects/rawarts/zombie/effects_Buff_Speed_01"] = () => Aura("effects_Buff_Speed_01", typeof(SpeedUpControl));
        Prefabs.Builders["effects/rawarts/zombie/effects_Buff_invincible_01"] = () => Aura("effects_Buff_invincible_01", typeof(InvincibleControl));
        Prefabs.Builders["test/hpPanel"] = () => With(With(Go(null, "hpPanel"), "img_hp", typeof(SpriteRenderer)), "img_bg", typeof(SpriteRenderer));
        Prefabs.Builders["prefabs/HurtItem"] = () => Go(null, "HurtItem", typeof(HurtImage), typeof(TextMesh));
        Prefabs.Builders["props/Prop_01"] = () => SceneKit.Root("Prop_01").AddComponent<CoinPrefabControl>().gameObject;
        Prefabs.Builders["props/Prop_02"] = () => SceneKit.Root("Prop_02").AddComponent<DiamondPrefabControl>().gameObject;
        Prefabs.Builders["props/CoinNoRigidbody"] = () => SceneKit.Root("CoinNoRigidbody").AddComponent<CoinPrefabControl>().gameObject;
        // The supply drops, crates to be shot (the bomb crate also a thrown item).
        Prefabs.Builders["props/Prop_03"] = () => Crate(Go(null, "Prop_03", typeof(DropItemControl)));
        Prefabs.Builders["props/Prop_04"] = () => Crate(With(Go(null, "Prop_04", typeof(DropItemControl), typeof(ZombieThrowItemControl)), "midPoint"));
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
        Prefabs.Builders["weapons/WeaponHelper/FalseBullet"] = () => Trigger(Go(null, "FalseBullet", Game("Assets.FalseBulletColliderListen"), typeof(Rigidbody)), 0.2f, 0.2f, 1);
        // The pellets' spread: every body part inside takes a hit.
        Prefabs.Builders["weapons/WeaponHelper/ShotgunBox"] = () => Trigger(Go(null, "ShotgunBox", Game("Assets.ShotgunBulletColliderListen"), typeof(Rigidbody)), 2, 2, 2);
        Prefabs.Builders["effects/hits/Explode"] = () => Blast("Explode", 2.5f);
        Prefabs.Builders["effects/hits/GroundBlast"] = () => Blast("GroundBlast", 2.5f);
        Prefabs.Builders["effects/rawarts/common/effects_gas_03"] = () => Blast("effects_gas_03", 2.5f);
        // The flamethrower sets zombies on fire: the burn's flame and hit effects.
        Prefabs.Builders["effects/rawarts/pp/effects_FireMuzzle"] = () => With(Go(null, "effects_FireMuzzle"), "FireMuzzle", typeof(ParticleSystem));
        Prefabs.Builders["effects/rawarts/pp/effects_FireHit"] = () => With(Go(null, "effects_FireHit"), "YellowFireImpactV2", typeof(ParticleSystem));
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
        GameObject root = Go(null, name);
        GameObject points = Go(root, "AnchorPoints");
        for (int i = 0; i < 6; i++)
        {
            Go(points, (105 + i).ToString(), 2 * i, 0, -7);
        }
        for (int i = 0; i < 4; i++)
        {
            Go(points, (201 + i).ToString(), 1 + 3 * i, 0, -35);
        }
        return root;
    }

    static GameObject ZombiePanel()
    {
        GameObject root = Go(null, "zombiePanel", typeof(WaveControl));
        for (int i = 1; i <= 3; i++)
        {
            Go(root, "Wave" + i);
        }
        return root;
    }

    // The joints the code walks, a rigidbody and collider on each hit zone; the controller rises from a
    // spawn clip into the walk.
    static GameObject Zombie(string name)
    {
        GameObject root = Go(null, name);
        Animator anim = root.AddComponent<Animator>();
        anim.SetClip("Spawn_0", 3.3f, "Zombie_Walk");
        anim.SetClip("Spawn_1", 0.5f, "Zombie_Walk");
        anim.SetClip("Spawn_2", 2.2f, "Zombie_Walk");
        anim.SetClip("Zombie_Walk", 1f, null, true);
        anim.runtimeAnimatorController.name = "Zombies_5.0";
        Go(root, "Head", typeof(MeshRenderer));
        // Hit boxes about a body's size: the feet at 0..0.2, the legs up to 0.85, the hips to 1.15, the trunk to 1.6, the
        // head at 1.65..1.95.
        GameObject hips = Box(Go(Go(root, "SA_Character"), "Hips_jnt", 0, 1, 0, typeof(Rigidbody), typeof(BoxCollider)), 0.45f, 0.3f, 0.3f);
        foreach (string side in new[] { "Left", "Right" })
        {
            GameObject upper = Leg(Go(hips, "UpperLeg_" + side + "_jnt", side == "Left" ? 0.12f : -0.12f, -0.15f, 0, typeof(Rigidbody), typeof(BoxCollider)));
            GameObject lower = Leg(Go(upper, "LowerLeg_" + side + "_jnt", 0, -0.35f, 0, typeof(Rigidbody), typeof(BoxCollider)));
            Box(Go(lower, "Foot_" + side + "_jnt", 0, -0.4f, 0, typeof(Rigidbody), typeof(BoxCollider)), 0.2f, 0.2f, 0.3f);
        }
        GameObject spine = Box(Go(hips, "Spine_jnt", 0, 0.3f, 0, typeof(Rigidbody), typeof(BoxCollider)), 0.5f, 0.45f, 0.3f);
        spine.GetComponent<BoxCollider>().center = new Vector3(0, 0.075f, 0);
        GameObject neck = Go(Go(Go(spine, "Spine_jnt 1"), "Chest_jnt"), "Neck_jnt", 0, 0.3f, 0);
        Box(Go(neck, "Head_jnt", 0, 0.2f, 0, typeof(Rigidbody), typeof(BoxCollider)), 0.3f, 0.3f, 0.3f);
        return root;
    }

    // The head pieces a head shot blows off.
    static GameObject HeadPieces()
    {
        GameObject root = Go(null, "effects_HeadShot_03");
        GameObject effect = Go(root, "effect");
        for (int i = 1; i <= 4; i++)
        {
            Go(effect, "Head_0" + i, typeof(BoxCollider));
        }
        return root;
    }

    // A buff aura: its effect/zhen (scaled up by the code) is the trigger that buffs the zombies inside.
    static GameObject Aura(string name, Type control)
    {
        GameObject root = Go(null, name);
        GameObject zhen = Go(Go(root, "effect"), "zhen", control, typeof(SphereCollider));
        zhen.GetComponent<SphereCollider>().isTrigger = true;
        foreach (string part in new[] { "zhu_02", "lizi", "glow", "glow_3" })
        {
            Go(zhen, part);
        }
        return root;
    }

    // A kinematic rigidbody makes the gun one body with the aim line Init hangs on it, so the line's trigger contacts
    // reach the gun's ColliderTest. The Reload clip (which the code gives its OnReloadEnd event) returns to Idle; a
    // round-by-round gun's adds a round at the end of each step (WeaponHelper) and closes with Reload Close.
    static GameObject Gun(string id, string name, float reload)
    {
        bool byRound = Weapon.MULTIPLE_RELOAD_IDS.Contains(id);
        GameObject root = Go(null, name, byRound ? new[] { typeof(Animator), typeof(Rigidbody), Game("WeaponHelper") } : new[] { typeof(Animator), typeof(Rigidbody) });
        root.GetComponent<Rigidbody>().isKinematic = true;
        Animator anim = root.GetComponent<Animator>();
        GameObject components = Go(Go(Go(root, "Armature"), "weapon"), "Components", typeof(Animation));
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
            Go(Go(Go(components, "effects_1081_02"), "effect"), "FlamethrowerCartoonyFire", typeof(ParticleSystem));
            // The flame's reach, off until the trigger is held.
            Trigger(Go(components, "Collder", 0, 0, 6, Game("Assets.FireBulletColliderListen")), 1.5f, 1.5f, 10).SetActive(false);
        }
        return root;
    }

    // A projectile: its trigger box (its depth bounds a step of the flight) and the part a ground hit hides; a
    // wait-boom charge also has a solid body below that comes to rest on the ground first.
    static GameObject Projectile(string id, string name)
    {
        GameObject root = Trigger(Go(null, name, typeof(Rigidbody)), 0.3f, 0.3f, 1);
        if (id == "1062" || id == "1071")
        {
            root.AddComponent<MeshRenderer>();
        }
        else
        {
            Go(root, id == "1091" || id == "1093" ? "GameObject" : "effect", typeof(MeshRenderer));
        }
        if (Weapon.WAIT_BOOM_BULLET_IDS.Contains(id))
        {
            Box(Go(root, "charge", 0, -0.5f, 0, Game("Assets.BulletWaitColliderListen"), typeof(BoxCollider), typeof(Rigidbody)), 0.3f, 0.3f, 0.3f);
        }
        return root;
    }

    // A trigger sphere: a blast's reach, a thrown bottle.
    static GameObject Blast(string name, float radius, params Type[] components)
    {
        GameObject root = Go(null, name, components);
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
        GameObject root = Go(null, "TakeAimHelpLine");
        Trigger(Go(root, "Line"), 1, 1, 1);
        return root;
    }

    static GameObject AimNode()
    {
        GameObject root = SceneKit.Root("AimNode");
        GameObject aim = Go(root, "Aim", typeof(SpriteRenderer), typeof(Animator), Game("AimHelper"));
        Go(Go(aim, "KillEffect", typeof(Animation)), "Image", typeof(SpriteRenderer));
        return root;
    }

    // A root with the objects of a "/"-separated path under it.
    static GameObject Effect(string name, string path)
    {
        GameObject root = Go(null, name);
        GameObject cur = root;
        foreach (string part in path.Split('/'))
        {
            cur = Go(cur, part);
        }
        return root;
    }

    static GameObject With(GameObject root, string child, params Type[] components)
    {
        Go(root, child, components);
        return root;
    }

    static GameObject Go(GameObject parent, string name, params Type[] components)
    {
        return Go(parent, name, 0, 0, 0, components);
    }

    static GameObject Go(GameObject parent, string name, float x, float y, float z, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }
}
