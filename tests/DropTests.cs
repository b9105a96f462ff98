using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The supply plane and its drops in battle: the drop falls, lands and is collected by shooting it; the rewards and the
/// power-up timers.
/// </summary>
public class DropTests : BattleTest
{
    static string Ammo
    {
        get { return Host.Text(Hud + "GroupReload/Text"); }
    }

    /// <summary>Plays a battle whose three supply drops (picked when Play is tapped) come from the seed.</summary>
    void PlayWithDrops(int seed)
    {
        Boot();
        StartBattle(seed);
        Play();
    }

    /// <summary>Presses G and runs until the plane's crate has landed and is tagged as a target.</summary>
    static GameObject CallThePlane(string crate = "Prop_03", string tag = "DropItem")
    {
        Host.Key(KeyCode.G);
        GameObject drop = null;
        Assert.True(Host.RunUntil(() => (drop = GameObject.Find(crate + "(Clone)")) != null && drop.transform.position.y == 0 && drop.tag == tag, 6));
        return drop;
    }

    /// <summary>Aims at the street before the crate (so that no zombie behind it comes under the crosshair), then up onto
    /// it, and holds the finger down until it is gone.</summary>
    static void ShootDown(GameObject drop)
    {
        Vector3 at = drop.transform.position + new Vector3(0, 0.5f, 0);
        Assert.True(AimAt(() => at + new Vector3(0, -0.45f, 1.5f)));
        Assert.True(AimAt(() => at, () => drop == null, 3));
        Host.TouchUp();
    }

    [Fact]
    public void KeyGCallsThePlaneWhoseCrateFallsLandsAndWhenShotGivesTheNextPickedWeaponOnce()
    {
        // This seed picks 1091 (grenade), 1081 (flamethrower), 1093.
        PlayWithDrops(1);
        Host.Key(KeyCode.G);
        Transform plane = GameObject.Find("Plane").transform;
        GameObject drop = null;
        Assert.True(Host.RunUntil(() => (drop = GameObject.Find("Prop_03(Clone)")) != null, 3));
        // Dropped from the plane high over the street; not a target while it falls.
        Assert.InRange(drop.transform.position.y, 14, 15);
        Assert.Equal("Untagged", drop.tag);
        Assert.True(Host.RunUntil(() => drop.tag == "DropItem", 4));
        Assert.InRange(drop.transform.position.y, 0, 1);
        Assert.True(Host.RunUntil(() => plane == null, 3));
        // Shot, it flies off and the grenade goes into the battle slot, once, for no round.
        ShootDown(drop);
        Assert.Equal("1091", Data.CurSpecialWeaponId);
        Assert.Equal("X1", Host.Text(Hud + "BtnThrowSlot/TextRemain"));
        Assert.Equal("12/12", Ammo);
        // The next drop, a gun other than the slot's, is taken in hand at once.
        ShootDown(CallThePlane());
        Assert.Equal("1081", Weapon.CurUseWeapon.Id);
        Assert.Equal(1, Data.CurSpecialWeaponNum);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Runs a collected crate's flight off the screen, the weapon's GetItem coming again every third frame for
    /// the first `hits`; the frames it takes, once it has paid once.</summary>
    static int Flight(GameObject drop, int hits)
    {
        DropItemControl item = drop.GetComponent<DropItemControl>();
        int paid = 0, frames = 0;
        for (; drop != null && frames < 300; frames++)
        {
            if (frames < 3 * hits && frames % 3 == 0)
            {
                item.GetItem(id => paid++);
            }
            EngineHost.Step();
        }
        Assert.Equal(1, paid);
        return frames;
    }

    [Fact]
    public void MoreHitsOnACollectedCrateNeitherPayAgainNorRestartItsFlight()
    {
        PlayWithDrops(1);
        Assert.Equal(Flight(CallThePlane(), 1), Flight(CallThePlane(), 3));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheBombCrateBlowsUpWhenShotAndTheLifeCrateGivesALife()
    {
        // This seed picks 10000 (bomb), 20000 (life), 1093.
        PlayWithDrops(21);
        // The bomb crate is a thrown-item target: a shot (a round used) blows it up into a gas cloud.
        ShootDown(CallThePlane("Prop_04", "ZombieThrowItem"));
        Assert.NotNull(GameObject.Find("effects_gas"));
        Assert.Equal("11/12", Ammo);
        // A zombie reaches the line; the others are shot down, then the life crate is called and shot.
        Assert.True(Host.RunUntil(() => HUD.instance.Life == 4, 60));
        Shoot(Revealed());
        ShootDown(CallThePlane());
        Assert.Equal(5, HUD.instance.Life);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheBossWaveCanCallThePlane()
    {
        PlayWithDrops(1);
        Assert.True(Host.RunUntil(() =>
        {
            Shoot(Revealed(1, 2));
            return Zombies(1, 2).Count == 0;
        }, 90));
        Assert.True(Host.RunUntil(() => Host.Find(Hud + "BossWarning") != null, 1));
        Assert.Null(GameObject.Find("Plane"));
        // With this seed the boss wave's one-in-two draw, 2 to 5 s after the zombies come, calls the plane.
        Assert.True(Host.RunUntil(() => GameObject.Find("Plane") != null, 8));
        Assert.True(Host.RunUntil(() => GameObject.Find("Prop_03(Clone)") != null && GameObject.Find("Prop_03(Clone)").tag == "DropItem", 6));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Moves the start of a power-up's timer the seconds back, as that much time passing would.</summary>
    static void Age(string timer, int seconds)
    {
        FieldInfo start = typeof(HUD).GetField(timer + "Time", BindingFlags.NonPublic | BindingFlags.Instance);
        start.SetValue(HUD.instance, (DateTime)start.GetValue(HUD.instance) - TimeSpan.FromSeconds(seconds));
        EngineHost.Step();
    }

    static float Bar(string timer)
    {
        return Host.Find(Hud + "BuffTimerGroup/" + timer + "Group/PB" + timer).GetComponent<UnityEngine.UI.Image>().fillAmount;
    }

    static void FireAtTheSky(float seconds)
    {
        Assert.True(AimAt(() => new Vector3(4.5f, 8, -30)));
        EngineHost.Run(seconds);
        Host.TouchUp();
    }

    [Fact]
    public void InfiniteAmmoRapidReloadAndTheFenceLastUntilTheirSixtySecondTimerBarsAreFull()
    {
        // This seed picks 10001 (infinite ammo), 10002 (rapid reload), 1095 (fence).
        PlayWithDrops(157);
        Transform fence = GameObject.Find("Prop_Fence_01").transform;
        ShootDown(CallThePlane());
        // "Infinite ammo" in the default language.
        Assert.Equal("无限\n弹药", Ammo);
        ShootDown(CallThePlane());
        ShootDown(CallThePlane());
        Assert.True(Host.RunUntil(() => fence.localPosition.y == 1.33f, 1));
        Assert.True(fence.Find("zhuzi").gameObject.activeSelf);
        Assert.True(Host.Click(Hud + "BtnAUTOFire"));
        FireAtTheSky(1);
        Assert.Equal("无限\n弹药", Ammo);
        // Half way the bars are half full; at 60 s infinite ammo ends, no round having been used.
        foreach (string timer in new[] { "InfinityAmmo", "RapidReload", "Fence" })
        {
            Age(timer, 30);
            Assert.InRange(Bar(timer), 0.5f, 0.55f);
        }
        Age("InfinityAmmo", 30);
        Assert.Null(Host.Find(Hud + "BuffTimerGroup/InfinityAmmoGroup"));
        Assert.Equal("12/12", Ammo);
        // Rapid reload: the clip is refilled in half the time (0.675 s, not 1.35 s).
        FireAtTheSky(0.1f);
        Assert.True(Host.Click(Hud + "BtnReloadWeapon"));
        float start = Time.time;
        Assert.True(Host.RunUntil(() => Ammo == "12/12", 1));
        Assert.InRange(Time.time - start, 0.6f, 0.75f);
        // At 60 s the rapid reload ends and the fence goes down again.
        Age("RapidReload", 30);
        Age("Fence", 30);
        Assert.Null(Host.Find(Hud + "BuffTimerGroup/RapidReloadGroup"));
        Assert.Null(Host.Find(Hud + "BuffTimerGroup/FenceGroup"));
        Assert.False(Weapon.CurUseWeapon.IsFastReload);
        Assert.True(Host.RunUntil(() => !fence.Find("zhuzi").gameObject.activeSelf, 1));
        Assert.Equal(-0.19f, fence.localPosition.y, 3);
        Assert.Empty(EngineHost.Errors);
    }
}
