using System;
using System.IO;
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

    // The battle camera stands behind the police tape (z 0) and looks down the street (-z), where the zombies come from.
    static void BuildBattleScene()
    {
        GameObject cam = Go(null, "Main Camera", 4.5f, 2.5f, 0);
        cam.tag = "MainCamera";
        cam.transform.eulerAngles = new Vector3(10, 180, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<GameControl>();
        GameObject fence = Go(null, "Prop_Fence_01", 5.37f, -0.19f, -21.35f);
        fence.AddComponent<FenceItemControl>();
        Go(fence, "zhuzi").SetActive(false);
        Go(null, "Ground", 4.5f, -0.5f, -20).AddComponent<BoxCollider>().size = new Vector3(40, 1, 60);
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
        Prefabs.Builders["props/Prop_03"] = () => Go(null, "Prop_03", typeof(DropItemControl));
        Prefabs.Builders["props/Prop_04"] = () => With(Go(null, "Prop_04", typeof(DropItemControl), typeof(ZombieThrowItemControl)), "midPoint");
        RegisterWeapons();
    }

    // Every gun of the weapon table (the loadout, the drops and the special weapons), the aim line and the crosshair.
    static void RegisterWeapons()
    {
        JsonData weapons = JsonMapper.ToObject(File.ReadAllText(Path.Combine(EngineHost.ResourcesFolder, "datas", "Weapons.json")));
        foreach (JsonData weapon in weapons)
        {
            if (weapon.ContainsKey("PrefabName"))
            {
                string name = weapon["PrefabName"].ToString();
                Prefabs.Builders["weapons/" + name] = () => Gun(name);
            }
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
        GameObject hips = Go(Go(root, "SA_Character"), "Hips_jnt", 0, 1, 0, typeof(Rigidbody), typeof(BoxCollider));
        foreach (string side in new[] { "Left", "Right" })
        {
            GameObject lower = Go(Go(hips, "UpperLeg_" + side + "_jnt"), "LowerLeg_" + side + "_jnt");
            Go(lower, "Foot_" + side + "_jnt", 0, -0.9f, 0, typeof(Rigidbody), typeof(BoxCollider));
        }
        GameObject spine = Go(hips, "Spine_jnt", 0, 0.3f, 0, typeof(Rigidbody), typeof(BoxCollider));
        GameObject neck = Go(Go(Go(spine, "Spine_jnt 1"), "Chest_jnt"), "Neck_jnt", 0, 0.3f, 0);
        Go(neck, "Head_jnt", 0, 0.2f, 0, typeof(Rigidbody), typeof(BoxCollider));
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

    static GameObject Gun(string id)
    {
        GameObject root = Go(null, id, typeof(Animator));
        Go(Go(Go(root, "Armature"), "weapon"), "Components", typeof(Animation));
        return root;
    }

    static GameObject AimLine()
    {
        GameObject root = Go(null, "TakeAimHelpLine");
        Go(root, "Line", typeof(BoxCollider)).GetComponent<BoxCollider>().isTrigger = true;
        return root;
    }

    static GameObject AimNode()
    {
        GameObject root = SceneKit.Root("AimNode");
        GameObject aim = Go(root, "Aim", typeof(SpriteRenderer), typeof(Animator), typeof(HUD).Assembly.GetType("AimHelper"));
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
