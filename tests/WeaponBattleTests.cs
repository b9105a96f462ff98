using System;
using System.Linq;
using Assets;
using UnityEngine;
using Xunit;

/// <summary>
/// The guns in battle, played through the touch screen: aim by dragging, hold to fire, reload, switch weapons,
/// one-shot and true-bullet weapons.
/// </summary>
public class WeaponBattleTests : BattleTest
{
    static Weapon Gun
    {
        get { return Weapon.CurUseWeapon; }
    }

    static string Ammo
    {
        get { return Host.Text(Hud + "GroupReload/Text"); }
    }

    static Transform Part(Transform zombie, string name)
    {
        return zombie.GetComponentsInChildren<Transform>().First(t => t.name == name);
    }

    /// <summary>The revealed zombie nearest the line.</summary>
    static Transform Nearest()
    {
        return Revealed().OrderBy(z => -z.position.z).First();
    }

    static bool IsDead(Transform zombie)
    {
        return zombie.GetComponent<SZombie>().IsDead;
    }

    /// <summary>Plays a battle from a save with these changes; the waves and the supply drops (whose guns the battle
    /// preloads) are drawn from the seed.</summary>
    void PlayWith(Action<GameDataManager> change, int seed = 1)
    {
        StartWith(change);
        StartBattle(seed);
        Play();
    }

    /// <summary>Lowers the crosshair onto a part from above (up over the street ahead, across above the zombie, down), so
    /// that it is the first part the aim line touches.</summary>
    static void AimDownOnto(Transform part)
    {
        Assert.True(AimAt(() => new Vector3(4.5f, 5, -30)));
        Assert.True(AimAt(() => part.position + new Vector3(0, 1.5f, 0)));
        Assert.True(AimAt(() => part.position));
    }

    [Fact]
    public void DraggingTurnsTheGunAndTheCameraWithinTheirLimitsAtTheSensitivitySetAndTheCrosshairReddensOnAZombie()
    {
        Boot();
        Assert.True(Host.Click("Canvas/MenuPanel/BtnSetting"));
        Assert.True(Host.Slide("Canvas/PanelSetting/SliderTouchMoveFactor", 100));
        Assert.True(Host.Click("Canvas/PanelSetting/ImageBG/BtnClose"));
        Play();
        Transform gun = Gun.transform, cam = Camera.main.transform;
        SpriteRenderer crosshair = Gun.aimControl.aimPoint.Find("Aim").GetComponent<SpriteRenderer>();
        // 100 pixels to the right at sensitivity 1: the gun turns 0.3 x 0.05 x 100 = 1.5 degrees, the camera half that.
        Host.TouchDown(600, 360);
        Host.Drag(700, 360);
        Assert.Equal(1.5f, gun.localEulerAngles.y, 2);
        Assert.Equal(180.75f, cam.eulerAngles.y, 2);
        Assert.Equal(new Color(255, 255, 255), crosshair.color);
        // Dragging on, the camera stops 10 degrees to the side and the gun 20.
        Host.TouchUp();
        Host.TouchDown(20, 360);
        Host.Drag(1260, 360);
        Assert.InRange(cam.eulerAngles.y, 190, 190.1f);
        Assert.InRange(gun.localEulerAngles.y, 20, 20.2f);
        // On a zombie the crosshair turns red.
        Transform zombie = Nearest();
        Assert.True(AimAt(() => Part(zombie, "Spine_jnt").position));
        EngineHost.Step();
        Assert.Equal(new Color(255, 0, 0), crosshair.color);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void HoldingOnAHeadKillsWithOneDoubleHitForDoubleCoinsAndTheHeadKillCoin()
    {
        Boot();
        Play();
        Transform zombie = Nearest();
        AimDownOnto(Part(zombie, "Head_jnt"));
        Assert.True(Host.RunUntil(() => IsDead(zombie), 1));
        // The pistol's 12 doubled: 24 of its 20 hp, the number shown in red.
        TextMesh hit = GameObject.Find("HurtItem(Clone)").GetComponent<TextMesh>();
        Assert.Equal("24", hit.text);
        Assert.Equal(new Color(255, 0, 0), hit.color);
        // The number and the zombie's hp bar turn to the camera.
        EngineHost.Step();
        Vector3 view = Camera.main.transform.forward;
        Assert.InRange(Vector3.Distance(view, hit.transform.forward), 0, 0.02f);
        Assert.InRange(Vector3.Distance(view, zombie.Find("hpPanel(Clone)").forward), 0, 0.02f);
        // The head bursts (this seed), its pieces landing on the street around the zombie within 1.5 s.
        Transform pieces = GameObject.Find("effects_HeadShot_03(Clone)").transform.Find("effect");
        EngineHost.Run(1.5f);
        foreach (Transform piece in pieces.Cast<Transform>().Where(p => p.gameObject.activeSelf))
        {
            Assert.InRange(Vector3.Distance(new Vector3(piece.position.x, 0, piece.position.z), new Vector3(zombie.position.x, 0, zombie.position.z)), 0, 7.1f);
            Assert.InRange(piece.position.y, 0, 0.1f);
        }
        Assert.Equal("11/12", Ammo);
        Assert.Equal("X1", Host.Text(Hud + "GroupHeadShot/Image/TextCoin"));
        // The dropped coins (1 at level 1, doubled) and the head-kill coin (2 x combo 1) fly to the counter; this seed
        // also draws a drop of 2 diamonds (1 kill in 10 drops some).
        Assert.True(Host.RunUntil(() => Data.Coins == 4 && Data.Diamond == 2, 5));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BodyHitsComeAtTheGunsIntervalUntilTheHpIsGone()
    {
        Boot();
        Play();
        Transform zombie = Nearest();
        ZombieData data = zombie.GetComponent<ZombieData>();
        int hp = data.Hp;
        float[] hits = new float[2];
        Action watch = () =>
        {
            if (data.Hp != hp)
            {
                hits[hp == 20 ? 0 : 1] = Time.time;
                hp = data.Hp;
            }
        };
        EngineHost.FrameHooks.Add(watch);
        // From the side onto the hips.
        Assert.True(AimAt(() => Part(zombie, "Hips_jnt").position + new Vector3(-1.5f, 0, 0)));
        Assert.True(AimAt(() => Part(zombie, "Hips_jnt").position));
        Assert.True(Host.RunUntil(() => IsDead(zombie), 1));
        EngineHost.FrameHooks.Remove(watch);
        // 12 x 1.2 a hit, 0.2 s apart (the next frame after); two of the zombie's 20 hp.
        Assert.InRange(hits[1] - hits[0], 0.2f, 0.24f);
        TextMesh hit = GameObject.Find("HurtItem(Clone)").GetComponent<TextMesh>();
        Assert.Equal("14", hit.text);
        Assert.Equal(new Color(255, 255, 255), hit.color);
        Assert.Equal("10/12", Ammo);
        Assert.True(Host.RunUntil(() => Data.Coins == 1, 5));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Holds the finger on the sky (nothing under the aim line) for the seconds.</summary>
    static void HoldOnTheSky(float seconds)
    {
        Assert.True(AimAt(() => new Vector3(4.5f, 8, -30)));
        EngineHost.Run(seconds);
    }

    [Fact]
    public void AutoFireShootsWithoutATargetAndReloadsRefillAtTheEndOfTheClip()
    {
        Boot();
        Play();
        HoldOnTheSky(0.5f);
        Assert.Equal("12/12", Ammo);
        Host.TouchUp();
        Assert.True(Host.Click(Hud + "BtnAUTOFire"));
        Assert.NotNull(Host.Find(Hud + "BtnAUTOFire/BtnAUTOFire"));
        // Held with auto-fire on, the pistol fires into the street every 0.2 s (and a frame); the last round starts the
        // reload.
        HoldOnTheSky(0);
        Assert.True(Host.RunUntil(() => GameObject.Find("FalseBullet(Clone)") != null && Ammo == "11/12", 1));
        float start = Time.time;
        Assert.True(Host.RunUntil(() => Ammo == "0/12", 3));
        Assert.InRange(Time.time - start, 11 * 0.2f, 11 * 0.24f);
        Animator hand = Gun.GetComponent<Animator>();
        Assert.Equal("Reload", hand.CurrentState);
        Host.TouchUp();
        // The refill comes at 90% of the 1.5 s clip.
        start = Time.time;
        Assert.True(Host.RunUntil(() => Ammo == "12/12", 2));
        Assert.InRange(Time.time - start, 1.3f, 1.4f);
        Assert.True(Host.RunUntil(() => hand.CurrentState != "Reload", 0.2f));
        // The reload button: refused with a full magazine, taken after a shot.
        Assert.True(Host.Click(Hud + "BtnReloadWeapon"));
        Assert.NotEqual("Reload", hand.CurrentState);
        HoldOnTheSky(0.1f);
        Host.TouchUp();
        Assert.Equal("11/12", Ammo);
        Assert.True(Host.Click(Hud + "BtnReloadWeapon"));
        Assert.Equal("0/12", Ammo);
        Assert.True(Host.RunUntil(() => Ammo == "12/12", 1.5f));
        // Refused too while the infinite-ammo pick-up runs.
        HoldOnTheSky(0.1f);
        Host.TouchUp();
        HUD.instance.OpenInfinityAmmo();
        Assert.True(Host.Click(Hud + "BtnReloadWeapon"));
        Assert.Equal("11/12", Ammo);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ARoundByRoundGunAddsOneRoundAStep()
    {
        PlayWith(data =>
        {
            data.Level = 10;
            data.SecondaryIsUnlock = true;
            data.CurSelectWeaponType = WeaponCategory.SecondaryWeapons;
        });
        Assert.Equal(Data.SecondaryWeaponId, Gun.Id);
        Assert.Equal("6/6", Ammo);
        Assert.True(Host.Click(Hud + "BtnAUTOFire"));
        HoldOnTheSky(0);
        Assert.True(Host.RunUntil(() => Ammo == "4/6", 2));
        Host.TouchUp();
        // The shells go in one at a time, one a 0.8 s step, keeping those left; full, the gun is drawn again.
        Assert.True(Host.Click(Hud + "BtnReloadWeapon"));
        Assert.Equal("4/6", Ammo);
        float start = Time.time;
        Assert.True(Host.RunUntil(() => Ammo == "5/6", 1));
        Assert.InRange(Time.time - start, 0.75f, 0.85f);
        Assert.True(Host.RunUntil(() => Ammo == "6/6", 1));
        Assert.InRange(Time.time - start, 1.55f, 1.65f);
        Assert.Equal("Draw", Gun.GetComponent<Animator>().CurrentState);
        EngineHost.Run(4);
        Assert.Equal("6/6", Ammo);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheSlotButtonsSwitchGunsAndEachKeepsItsAmmo()
    {
        PlayWith(data =>
        {
            data.Level = 10;
            data.SecondaryIsUnlock = true;
        });
        Assert.Equal(Data.PistolId, Gun.Id);
        Assert.True(Host.Click(Hud + "BtnAUTOFire"));
        HoldOnTheSky(0);
        Host.TouchUp();
        string ammo = Ammo;
        Assert.NotEqual("12/12", ammo);
        Assert.True(Host.Click("Canvas/SlotButtons/BtnSlot0"));
        Assert.Equal(Data.MainWeaponId, Gun.Id);
        Assert.Equal("30/30", Ammo);
        Assert.True(Host.Click("Canvas/SlotButtons/BtnSlot2"));
        Assert.Equal(Data.SecondaryWeaponId, Gun.Id);
        Assert.Equal("6/6", Ammo);
        Assert.True(Host.Click("Canvas/SlotButtons/BtnSlot1"));
        Assert.Equal(Data.PistolId, Gun.Id);
        Assert.Equal(ammo, Ammo);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void LockedSlotsAreIgnoredTheDropButtonGoesBackToTheSlotsGunAndKeyBCyclesTheTestGuns()
    {
        Boot();
        Play();
        // Below level 5 the main slot is locked, below level 10 the secondary one.
        Assert.True(Host.Click("Canvas/SlotButtons/BtnSlot0"));
        Assert.True(Host.Click("Canvas/SlotButtons/BtnSlot2"));
        Assert.Equal(Data.PistolId, Gun.Id);
        // A flamethrower picked up (as a supply drop gives it) takes the hand; its drop button brings the slot's gun back.
        WeaponManager.Instance.AddSpecialWeapon("1081");
        Assert.Equal("1081", Gun.Id);
        Assert.Equal("100/100", Ammo);
        Assert.True(Host.Click(Hud + "BtnTempWeaponSlot"));
        Assert.Equal(Data.PistolId, Gun.Id);
        // Key B (a test key) cycles 1052, 1011, ...; a gun the battle did not preload is loaded on the spot, with an
        // error logged.
        Host.Key(KeyCode.B);
        Assert.Equal("1052", Gun.Id);
        EngineHost.Run(0.5f);
        Host.Key(KeyCode.B);
        Assert.Equal("1011", Gun.Id);
        Assert.Equal(new[] { "Error: Weapon ChangeWeapon Fail: not pre load weapon" }, EngineHost.Errors);
    }

    [Fact]
    public void TheGatlingComesAfterItsRewardAdSpinsUpForASecondAndUsesNoRounds()
    {
        Boot();
        Play();
        // With no ad ready the game stops on the no-video message until it is closed.
        Assert.True(Host.Click(Hud + "BtnSuperFire"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(Lang("1088"), Host.Text("Canvas/PanelMessage/MessageBox/ImageBG/TextContent"));
        Assert.True(Host.Click("Canvas/PanelMessage/MessageBox/ImageBG/BtnClose"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(Data.PistolId, Gun.Id);
        AndroidJavaObject.RewardAdReady = true;
        Assert.True(Host.Click(Hud + "BtnSuperFire"));
        Assert.True(Host.Click("Canvas/PanelMessage/MessageBox/ImageBG/BtnOK"));
        Assert.Equal(9, AndroidJavaObject.LastVideoAdId);
        AndroidFunc.Instance.VideoRewardEnd("9");
        AndroidFunc.Instance.VideoReward("9");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("1052", Gun.Id);
        Assert.Equal("999/999", Ammo);
        // Held on a zombie it spins up for a second before the first shot; no round is used.
        Transform zombie = Nearest();
        Assert.True(AimAt(() => Part(zombie, "Spine_jnt").position));
        Assert.True(Host.RunUntil(() => Gun.GetComponent<Animator>().CurrentState == "Spin Up", 2));
        float start = Time.time;
        Assert.True(AimAt(() => Part(zombie, "Spine_jnt").position, () => IsDead(zombie), 2));
        Assert.InRange(Time.time - start, 1, 1.4f);
        Assert.Equal("999/999", Ammo);
        // After the drop button the gatling is one tap away, with no ad.
        Host.TouchUp();
        Assert.True(Host.Click(Hud + "BtnTempWeaponSlot"));
        Assert.Equal(Data.PistolId, Gun.Id);
        Assert.True(Host.Click(Hud + "BtnSuperFire"));
        Assert.Equal("1052", Gun.Id);
        Assert.Single(AndroidJavaObject.Calls, c => c.StartsWith("ShowVideoAd"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AGrenadeFromTheBattleSlotIsThrownOnReleaseBlowsUpWhereItLandsAndThePistolComesBack()
    {
        PlayWith(data =>
        {
            data.CurSpecialWeaponId = "1091";
            data.CurSpecialWeaponNum = 2;
        }, 11);
        Assert.Equal("X2", Host.Text(Hud + "BtnThrowSlot/TextRemain"));
        Assert.True(Host.Click(Hud + "BtnThrowSlot"));
        Assert.Equal("1091", Gun.Id);
        Assert.Equal("1/1", Ammo);
        // The crosshair on the feet of a zombie near the line; let go, the grenade is thrown.
        Assert.True(Host.RunUntil(() => Nearest().position.z > -15, 20));
        Transform zombie = Nearest();
        Assert.True(AimAt(() => Part(zombie, "Foot_Left_jnt").position));
        EngineHost.Run(1.5f);
        Assert.False(IsDead(zombie));
        Host.TouchUp();
        Assert.Equal("0/1", Ammo);
        Assert.True(Host.RunUntil(() => GameObject.Find("1091(Clone)") != null, 1));
        Assert.True(Host.RunUntil(() => IsDead(zombie), 2));
        Assert.True(Host.RunUntil(() => Gun.Id == Data.PistolId, 2));
        Assert.Equal("12/12", Ammo);
        Assert.Equal(1, Data.CurSpecialWeaponNum);
        Assert.Equal("X1", Host.Text(Hud + "BtnThrowSlot/TextRemain"));
        // The 1062 (as a supply drop gives it) fires its shell at once on release, then hands the pistol back.
        WeaponManager.Instance.AddSpecialWeapon("1062");
        Assert.Equal("1062", Gun.Id);
        EngineHost.Run(1.6f);
        Host.TouchDown(640, 360);
        Host.TouchUp();
        Assert.NotNull(GameObject.Find("1062(Clone)"));
        Assert.True(Host.RunUntil(() => Gun.Id == Data.PistolId, 0.6f));
        Assert.Equal(1, Data.CurSpecialWeaponNum);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AStickyBombComesToRestOnTheStreetAndGoesOffUnderAZombie()
    {
        PlayWith(data => { }, 5);
        // Picked up (as a supply drop gives it) and let go of, it lies on the street 16 m ahead, armed.
        WeaponManager.Instance.AddSpecialWeapon("1092");
        EngineHost.Run(1.6f);
        Host.TouchDown(640, 360);
        Host.TouchUp();
        Assert.True(Host.RunUntil(() => GameObject.Find("1092(Clone)") != null, 1));
        Bullet bomb = GameObject.Find("1092(Clone)").GetComponent<Bullet>();
        Assert.True(Host.RunUntil(() => bomb.IsStop, 1));
        Vector3 at = bomb.transform.position;
        Assert.True(Host.RunUntil(() => Gun.Id == Data.PistolId, 1));
        Assert.Equal(at, bomb.transform.position);
        // The first zombie to walk into it sets it off.
        Assert.True(Host.RunUntil(() => bomb == null, 20));
        Assert.InRange(Vector3.Distance(at, GameObject.Find("Explode(Clone)").transform.position), 0, 1);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ARocketFliesToTheZombieAndBlowsUpThere()
    {
        PlayWith(data =>
        {
            data.Level = 10;
            data.SecondaryIsUnlock = true;
            data.SecondaryWeaponId = "1071";
            data.CurSelectWeaponType = WeaponCategory.SecondaryWeapons;
        }, 7);
        Transform zombie = Nearest();
        ZombieData data = zombie.GetComponent<ZombieData>();
        // The rocket leaves the launcher's barrel, half a metre right of the aim line and below it: the crosshair goes
        // on the zombie's left shoulder.
        Assert.True(AimAt(() => Part(zombie, "Spine_jnt").position - Gun.transform.right * 0.5f + new Vector3(0, 0.3f, 0)));
        Assert.True(Host.RunUntil(() => GameObject.Find("1071(Clone)") != null, 2));
        float start = Time.time;
        Assert.Equal("5/6", Ammo);
        // It takes about a second to fly the 30 metres; then its blast hurts the zombie (150 x 1.2 of its 200 hp).
        Transform rocket = GameObject.Find("1071(Clone)").transform;
        Assert.True(Host.RunUntil(() => rocket == null, 2));
        Assert.InRange(Time.time - start, 0.8f, 1.2f);
        Assert.NotNull(GameObject.Find("Explode(Clone)"));
        Assert.True(Host.RunUntil(() => data.Hp == 20, 0.1f));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AShotgunShotHitsWithItsPelletsToo()
    {
        PlayWith(data =>
        {
            data.Level = 10;
            data.SecondaryIsUnlock = true;
            data.CurSelectWeaponType = WeaponCategory.SecondaryWeapons;
        }, 7);
        Transform zombie = Nearest();
        ZombieData data = zombie.GetComponent<ZombieData>();
        Assert.True(AimAt(() => Part(zombie, "Spine_jnt").position));
        Assert.True(Host.RunUntil(() => Ammo == "5/6", 2));
        Host.TouchUp();
        // Besides the shot in the spine (40 x 1.2) the spread hurts the zombie twice more, at the parts inside it first
        // (40 x 1 for a leg up to x 2 for the head).
        EngineHost.Run(0.2f);
        Assert.InRange(data.Hp, 200 - 48 - 80 - 80, 200 - 48 - 40 - 40);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheFlamethrowerBurnsTheZombiesInReachWhileHeldUntilItsFuelIsGone()
    {
        // A save that holds no special weapon id at all.
        StartWith(data => data.CurSpecialWeaponId = null);
        Play();
        // Picked up (as a supply drop gives it), it reaches about ten metres.
        WeaponManager.Instance.AddSpecialWeapon("1081");
        GameObject flame = Gun.transform.Find("Armature/weapon/Components/Collder").gameObject;
        Assert.True(Host.RunUntil(() => Nearest().position.z > -10, 20));
        Transform zombie = Nearest();
        Assert.True(AimAt(() => Part(zombie, "Spine_jnt").position));
        Assert.True(Host.RunUntil(() => flame.activeSelf, 1));
        Assert.True(Host.RunUntil(() => IsDead(zombie), 0.2f));
        Assert.NotNull(zombie.Find("effects_FireMuzzle"));
        // Each burst takes 5 of its 100 units; empty, it hands the pistol back.
        Assert.True(Host.RunUntil(() => Ammo == "0/100", 3));
        Assert.True(Host.RunUntil(() => Gun.Id == Data.PistolId, 0.6f));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ShootingABottleAZombieThrewBlowsItUpInTheAir()
    {
        Boot();
        Play();
        // A zombie throws a gas bottle toward the line (as a bottle thrower does).
        Transform thrower = Nearest();
        GameObject bottle = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("projectiles/GasBottleRigidBody"));
        bottle.transform.position = new Vector3(thrower.localPosition.x, 2, thrower.localPosition.z);
        bottle.GetComponent<ZombieThrowItemControl>().ThrowToPlayer();
        Assert.True(AimAt(() => bottle.transform.position, 5));
        Assert.True(Host.RunUntil(() => bottle == null, 0.5f));
        Assert.NotNull(GameObject.Find("effects_gas"));
        Assert.Empty(EngineHost.Errors);
    }
}
