using System.Linq;
using Assets;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>
/// The special zombies of the wave tables (balloon and dragonfly riders, bomb zombies, minis, throwers, giants, aura
/// carriers), what they throw at the player, and knock-downs.
/// </summary>
public class SpecialZombieTests : BattleTest
{
    /// <summary>Starts a battle at this player level (the level picks the scene, and so the wave table), the waves drawn
    /// from the seed.</summary>
    void PlayAt(int level, int seed = 1, System.Action<GameDataManager> change = null)
    {
        StartWith(data =>
        {
            data.Level = level;
            change?.Invoke(data);
        });
        // Level 5's first menu shows the weapon-switch tutorial page first.
        if (Host.Find("Canvas/Teaching/Teaching5") != null)
        {
            Assert.True(Host.Click("Canvas/Teaching/Teaching5/img_continue"));
        }
        StartBattle(seed);
        Play();
    }

    static Transform Flyer(string type)
    {
        return Revealed().FirstOrDefault(z => z.GetComponent<BalloonControl>() != null && z.GetComponent<BalloonControl>().GetZombieType() == type);
    }

    [Fact]
    public void TheKindsOfTheWaveTablesComeAsThePlayersLevelAllows()
    {
        // The first scene's table has a balloon rider and a bomb zombie; at level 1 they come as plain walkers.
        Boot();
        StartBattle(2);
        Assert.Contains(Zombies(1), z => z.GetComponent<ZombieData>().ZombieId == "113");
        Assert.All(Zombies(), z => Assert.Equal(typeof(SZombie), z.GetComponent<SZombie>().GetType()));
        // At level 8 the second scene's table brings minis and throwers.
        StartWith(data => data.Level = 8);
        StartBattle(2);
        Assert.Contains(Zombies(), z => z.name.EndsWith("_small"));
        Assert.Contains(Zombies(), z => z.name.EndsWith("_throwBomb"));
        // At level 40: balloon riders, bomb zombies, minis (half the hp, fast), bottle and blood throwers, and giants by
        // chance besides the boss.
        StartWith(data => data.Level = 40);
        StartBattle(20);
        Assert.Contains(Zombies(), z => z.GetComponent<BalloonControl>() != null);
        Assert.Contains(Zombies(), z => z.GetComponent<SZombieBomb>() != null);
        Transform mini = Zombies().First(z => z.name.EndsWith("_small"));
        Assert.StartsWith("SA_Zombie_Prisoner_s", mini.name);
        Assert.Equal(20 * 40 / 2, mini.GetComponent<ZombieData>().MaxHp);
        Assert.NotNull(mini.Find("speed_up"));
        Assert.Contains(Zombies(), z => z.name.EndsWith("_throwBomb"));
        Assert.Contains(Zombies(), z => z.name.EndsWith("_throwBlood"));
        Assert.Contains(Zombies(1, 2), z => z.name.EndsWith("_big") && z.GetComponent<ZombieData>().ZombieId.StartsWith("30"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ABalloonRiderDropsFromTheSkyFliesAtTwiceItsSpeedAndFallsWhenItsBalloonPops()
    {
        PlayAt(2, 4);
        Transform balloon = Flyer("Balloon");
        SZombieFly rider = balloon.GetComponentInChildren<SZombieFly>();
        ZombieData data = rider.GetComponent<ZombieData>();
        // It comes down 20 m (to 6.7 m above the street) within 1.5 s, then flies to the line at twice the walkers' pace.
        Assert.True(balloon.position.y > 26);
        Assert.True(Host.RunUntil(() => balloon.GetComponent<NavMeshAgent>().enabled, 1.6f));
        Assert.Equal(6.7f, balloon.position.y, 2);
        Assert.Equal(data.Speed, balloon.GetComponent<NavMeshAgent>().speed);
        float z = balloon.position.z;
        EngineHost.Run(1);
        Assert.InRange(balloon.position.z - z, data.Speed - 0.2f, data.Speed + 0.2f);
        // A pistol round pops its 10 hp balloon: the rider drops out dead (a coin for the kill), the balloon leaves its wave.
        int coins = Data.Coins;
        Shoot(new[] { balloon }, SZombieMuscle.MuscleType.Hips);
        Assert.True(rider.IsDead);
        Assert.NotEqual(balloon, rider.transform.parent);
        Assert.False(balloon.Find("balloon/balloon1").gameObject.activeSelf);
        Assert.DoesNotContain(balloon, Zombies());
        Assert.True(Host.RunUntil(() => balloon == null, 2.1f));
        Assert.True(Host.RunUntil(() => Data.Coins == coins + 1, 5));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ADragonflyRiderFliesThreeTimesAsFastAndItsRotorTakesNoHits()
    {
        PlayAt(2, 2);
        SZombieFly rider = Flyer("ZhuQingTing").GetComponentInChildren<SZombieFly>();
        Transform flyer = rider.transform.parent;
        Assert.True(Host.RunUntil(() => flyer.GetComponent<NavMeshAgent>().enabled, 1.6f));
        Assert.Equal(3 * rider.GetComponent<ZombieData>().Speed, flyer.GetComponent<NavMeshAgent>().speed, 3);
        Shoot(new[] { flyer }, SZombieMuscle.MuscleType.Hips);
        Assert.Equal(flyer, rider.transform.parent);
        Assert.Contains(flyer, Zombies());
        // Sped up (as a haste aura does), a body shot slows it for a second, then it flies on at its doubled pace.
        EngineHost.Run(1.1f);
        rider.SpeedUp(true);
        Shoot(new[] { rider.transform });
        Assert.Equal(0.1f, flyer.GetComponent<NavMeshAgent>().speed);
        EngineHost.Run(1.1f);
        Assert.Equal(6 * rider.GetComponent<ZombieData>().Speed, flyer.GetComponent<NavMeshAgent>().speed, 3);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ABombZombiesDeathBlastKillsTheZombiesAroundIt()
    {
        PlayAt(4, 2);
        Transform bomb = null;
        Assert.True(Host.RunUntil(() => (bomb = Revealed().FirstOrDefault(z => z.GetComponent<SZombieBomb>() != null)) != null, 10));
        Assert.NotNull(bomb.Find("SA_Character/Hips_jnt/Spine_jnt/GasBottle"));
        // Shot as another zombie walks by it: the blast (500 + 100 x level) kills that one too.
        Transform other = null;
        Assert.True(Host.RunUntil(() =>
        {
            other = Revealed().FirstOrDefault(z => z != bomb && z.GetComponent<SZombie>() != null && Vector3.Distance(z.position, bomb.position) < 1.5f);
            return other != null;
        }, 30));
        Assert.True(Host.RunUntil(() =>
        {
            Shoot(new[] { bomb }, SZombieMuscle.MuscleType.Head);
            return bomb.GetComponent<SZombie>().IsDead;
        }, 1));
        Assert.False(bomb.Find("SA_Character/ragdollRoot/Hips_jnt/Spine_jnt/GasBottle").gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("effects_gas_03(Clone)"));
        Assert.True(Host.RunUntil(() => other.GetComponent<SZombie>().IsDead, 0.2f));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ABombZombieShotDeadAsItRisesStaysWhereItFell()
    {
        PlayAt(4, 7);
        Transform bomb = null;
        // This one rises at half pace: its third spawn clip takes 4.4 s.
        Assert.True(Host.RunUntil(() => (bomb = Revealed().FirstOrDefault(z => z.GetComponent<SZombieBomb>() != null)) != null, 10));
        Assert.Equal("Spawn_2", bomb.GetComponent<Animator>().CurrentState);
        Assert.Equal(0.5f, bomb.GetComponent<Animator>().speed);
        Assert.True(Host.RunUntil(() =>
        {
            Shoot(new[] { bomb }, SZombieMuscle.MuscleType.Head);
            return bomb.GetComponent<SZombie>().IsDead;
        }, 1));
        // The rise ends before the corpse goes (4.5 s after the kill); its agent stays off all the while.
        NavMeshAgent agent = bomb.GetComponent<NavMeshAgent>();
        Assert.True(Host.RunUntil(() => bomb == null || agent.enabled, 5));
        Assert.True(bomb == null);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Runs, shooting down all but the throwers as they come, until the item (thrown at the player) is gone;
    /// the lives it took on that frame.</summary>
    static int LivesTakenBy(GameObject item)
    {
        int before = 0;
        Assert.True(Host.RunUntil(() =>
        {
            Shoot(Revealed().Where(z => !z.name.Contains("_throw")));
            if (item == null)
            {
                return true;
            }
            before = HUD.instance.Life;
            return false;
        }, 10));
        return before - HUD.instance.Life;
    }

    static GameObject Thrown(string name, float seconds)
    {
        GameObject item = null;
        Assert.True(Host.RunUntil(() =>
        {
            Shoot(Revealed().Where(z => !z.name.Contains("_throw")));
            return (item = GameObject.Find(name + "(Clone)")) != null;
        }, seconds));
        return item;
    }

    [Fact]
    public void AThrownBottleOrBloodCostsALifeAtTheLineAndABottleShotDownOnTheWayGassesTheZombiesNearIt()
    {
        PlayAt(12, 2);
        // A bottle thrower and a blood thrower throw at the player; over the line each takes a life, the bottle cracks
        // the screen, the blood splashes it.
        GameObject bottle = Thrown("GasBottleRigidBody", 20);
        GameObject blood = Thrown("BloodBullet", 5);
        Assert.Equal(1, LivesTakenBy(bottle));
        Assert.Equal(Color.white, Host.Find(Hud + "GroupBroKenScreen/Image").GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(1, LivesTakenBy(blood));
        Assert.Equal(Color.white, Host.Find(Hud + "GroupSplashScreen/Image").GetComponent<UnityEngine.UI.Image>().color);
        // The next bottle, shot as it leaves the hand, blows up there: its gas kills the thrower.
        bottle = Thrown("GasBottleRigidBody", 15);
        Transform thrower = Revealed().OrderBy(z => Vector3.Distance(z.position, bottle.transform.position)).First();
        Assert.Contains("_throwBomb", thrower.name);
        bottle.GetComponent<ZombieThrowItemControl>().Hurt();
        Assert.True(Host.RunUntil(() => thrower.GetComponent<SZombie>().IsDead, 0.2f));
        Assert.NotNull(GameObject.Find("effects_gas"));
        Assert.Empty(EngineHost.Errors);
    }

    static string Look(Transform zombie)
    {
        return zombie.Find("Head").GetComponent<Renderer>().material.name.Split(' ')[0];
    }

    /// <summary>Runs the seconds; whether the zombie stayed where it was.</summary>
    static bool StaysFor(Transform zombie, float seconds)
    {
        Vector3 at = zombie.position;
        EngineHost.Run(seconds);
        return zombie.position == at;
    }

    /// <summary>Plays level 100 (a plain wave table drawn, 2000 hp zombies) with the gun in hand, and shoots the first
    /// zombie, once it walks, a round every 0.3 s until it shows the look of the gun's status effect.</summary>
    Transform ShootUntil(string gun, string look)
    {
        PlayAt(100, 8, data =>
        {
            data.SecondaryIsUnlock = true;
            data.SecondaryWeaponId = gun;
            data.CurSelectWeaponType = WeaponCategory.SecondaryWeapons;
        });
        Transform zombie = Revealed()[0];
        Assert.True(Host.RunUntil(() => zombie.GetComponent<NavMeshAgent>().speed > 0, 7));
        int shots = 0;
        Assert.True(Host.RunUntil(() =>
        {
            Shoot(new[] { zombie });
            shots++;
            EngineHost.Run(0.3f);
            return Look(zombie) == look;
        }, 10));
        // Each round has a one in ten chance (with this seed not the first).
        Assert.InRange(shots, 2, 30);
        return zombie;
    }

    [Fact]
    public void AFrostRoundMayFreezeAZombieStillForTwoSeconds()
    {
        Transform zombie = ShootUntil("1007", "freezeMat");
        Assert.NotNull(zombie.Find("effects_IceMuzzle"));
        Assert.True(StaysFor(zombie, 1.6f));
        Assert.False(StaysFor(zombie, 0.5f));
        Assert.Equal("Default-Material", Look(zombie));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ABlackHawkRoundMaySetAZombieOnFireHurtingItEveryHalfSecondForFour()
    {
        Transform zombie = ShootUntil("1026", "burnMat");
        ZombieData data = zombie.GetComponent<ZombieData>();
        // A tenth of the round's 34, every 0.5 s (about eight times; the first 0.5 s after the hit, 0.3 s run already).
        int hp = data.Hp;
        EngineHost.Run(0.15f);
        Assert.Equal(hp, data.Hp);
        EngineHost.Run(0.1f);
        Assert.Equal(hp - 3, data.Hp);
        EngineHost.Run(3.6f);
        Assert.InRange(data.Hp, hp - 3 * 8, hp - 3 * 7);
        Assert.Equal("Default-Material", Look(zombie));
        Assert.False(StaysFor(zombie, 0.5f));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AStunHoldsAZombieSevenSecondsEvenOneStillRising()
    {
        PlayAt(100, 74);
        // The stun grenade (picked up) hits a zombie as it rises: it stays where it is for 7 s, then walks on.
        WeaponManager.Instance.AddSpecialWeapon("1093");
        Transform zombie = Revealed()[0];
        Assert.True(Host.RunUntil(() => zombie.GetComponentInChildren<SZombieMuscle>() != null, 0.1f));
        Assert.StartsWith("Spawn_", zombie.GetComponent<Animator>().CurrentState);
        Shoot(new[] { zombie });
        float stunned = Time.time;
        Assert.Equal("yunxuanMat", Look(zombie));
        Assert.NotNull(zombie.Find("effects_star"));
        Assert.True(StaysFor(zombie, stunned + 6.9f - Time.time));
        Assert.False(StaysFor(zombie, 0.5f));
        Assert.Null(zombie.Find("effects_star"));
        Assert.Equal("Default-Material", Look(zombie));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Whether the zombie has risen and walks (the frame after its rise ends).</summary>
    static bool Risen(Transform zombie)
    {
        return zombie.GetComponent<Animator>().CurrentState == "Zombie_Walk" && Pace(zombie) > 0;
    }

    static float Pace(Transform zombie)
    {
        return zombie.GetComponent<NavMeshAgent>().speed / zombie.GetComponent<ZombieData>().Speed;
    }

    /// <summary>Shoots the zombie in the head until it is dead; whether the other zombie still showed the buff up to
    /// the killing shot.</summary>
    static bool KillWhileBuffed(Transform zombie, Transform other, string buff)
    {
        bool buffed = true;
        Assert.True(Host.RunUntil(() =>
        {
            buffed &= other.Find(buff) != null;
            Shoot(new[] { zombie }, SZombieMuscle.MuscleType.Head);
            return zombie.GetComponent<SZombie>().IsDead;
        }, 2));
        EngineHost.Step();
        return buffed;
    }

    /// <summary>Lifts the zombie's left foot 20 m (out of any aura), and runs 0.1 s.</summary>
    static void FootOut(Transform zombie)
    {
        zombie.GetComponentsInChildren<SZombieMuscle>().First(m => m.name == "Foot_Left_jnt").transform.position += new Vector3(0, 20, 0);
        EngineHost.Run(0.1f);
    }

    [Fact]
    public void FromLevelFiveAurasMakeTheZombiesInsideTwiceAsFastOrInvincibleUntilTheirCarrierDies()
    {
        PlayAt(5, 2);
        Transform shield = Zombies(1).Single(z => z.Find("invincible") != null);
        Transform haste = Zombies(1).Single(z => z.Find("speedUp") != null);
        // Near the haste carrier (a bomb zombie here) a zombie walks twice as fast, as the carrier does; shot dead, the
        // carrier takes the aura with it.
        Transform fast = null;
        Assert.True(Host.RunUntil(() => Risen(haste) && (fast = Revealed().FirstOrDefault(z => z != haste && z.Find("effects_Buff_Speed_02") != null && Risen(z))) != null, 15));
        Assert.Equal(1, Pace(haste));
        Assert.Equal(1, Pace(fast));
        // A foot out of the aura, the rest of it still in: still fast.
        FootOut(fast);
        Assert.Equal(1, Pace(fast));
        Assert.True(KillWhileBuffed(haste, fast, "effects_Buff_Speed_02"));
        Assert.Null(fast.Find("effects_Buff_Speed_02"));
        Assert.Equal(0.5f, Pace(fast));
        // Near the shield carrier no shot hurts; the carrier is hurt as any zombie, and its death ends the aura.
        Transform guarded = Revealed().First(z => z.Find("effects_Buff_invincible_02") != null);
        FootOut(guarded);
        Assert.NotNull(guarded.Find("effects_Buff_invincible_02"));
        ZombieData data = guarded.GetComponent<ZombieData>();
        int hp = data.Hp;
        Shoot(new[] { guarded });
        Assert.Equal(hp, data.Hp);
        Assert.True(KillWhileBuffed(shield, guarded, "effects_Buff_invincible_02"));
        Assert.Null(guarded.Find("effects_Buff_invincible_02"));
        Shoot(new[] { guarded });
        Assert.True(data.Hp < hp);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void OverSixtyPercentOfItsHpWithinTwoSecondsKnocksAZombieDownAndOneOffTheStreetDies()
    {
        Boot();
        Play();
        Assert.True(Host.RunUntil(() => Revealed().Count(Risen) >= 2, 10));
        Transform[] zombies = Revealed().Where(Risen).ToArray();
        // Level 1, 20 hp. A leg shot takes 12, 60%: the zombie only staggers, at half pace for two seconds.
        Shoot(new[] { zombies[0] }, SZombieMuscle.MuscleType.Leg);
        Assert.Equal(0.25f, Pace(zombies[0]));
        Assert.False(StaysFor(zombies[0], 1.9f));
        EngineHost.Run(0.2f);
        Assert.Equal(0.5f, Pace(zombies[0]));
        // A body shot takes 14: down it goes; it gets up two seconds later and walks on after five.
        Shoot(new[] { zombies[1] });
        Assert.True(zombies[1].GetComponent<NavMeshAgent>().isStopped);
        Assert.True(StaysFor(zombies[1], 2.05f));
        Assert.StartsWith("GetUp.", zombies[1].GetComponent<Animator>().CurrentState);
        Assert.True(StaysFor(zombies[1], 2.9f));
        Assert.False(StaysFor(zombies[1], 0.3f));
        // Pushed off the street (as a blast may throw it), a zombie dies within a second.
        zombies[0].position += new Vector3(20, 0, 0);
        Assert.True(Host.RunUntil(() => zombies[0].GetComponent<SZombie>().IsDead, 1));
        Assert.Empty(EngineHost.Errors);
    }
}
