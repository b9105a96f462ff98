using System.Collections.Generic;
using System.Linq;
using Assets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A battle from the menu's Play button: the level is set up, the waves come, zombies walk to the line, the level
/// is lost or won.
/// </summary>
public class BattleTests : BattleTest
{
    [Fact]
    public void PlayStartsTheLevelOfTheSceneWithTheFirstWeaponAndTheHudOpen()
    {
        Boot();
        Play();
        Assert.Equal("Scenes_01", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Camera.main.GetComponent<GameControl>().Level);
        Assert.NotNull(GameObject.Find("PoliceTape"));
        Assert.Null(GameObject.Find("zombieInfos/AnchorPoints"));
        Assert.Null(Host.Find("Canvas/MenuPanel"));
        Assert.Equal("1", Host.Text(Hud + "HUDTitle/ImgLevelGroup/TextCurrentLevel"));
        Assert.Equal("2", Host.Text(Hud + "HUDTitle/ImgLevelGroup/ImgNextLevel/TextLastLevel"));
        Assert.Null(Host.Find(Hud + "HUDTitle/ImgLevelGroup/ImgLastLevel"));
        Assert.Equal(1f, Host.Find(Hud + "GroupLife/Life/Image").GetComponent<Image>().fillAmount);
        Assert.Equal(Data.PistolId, Weapon.CurUseWeapon.Id);
        Assert.NotNull(Host.Find("Main Camera/GameCamera/weapon_" + Data.PistolId));
        // Every wave holds one of the level's templates (four zombies); wave 3 leads with a giant.
        Assert.All(new[] { 1, 2, 3 }, wave => Assert.True(Zombies(wave).Count >= 4));
        Assert.Contains("_big_boss", Zombies(3)[0].name);
        Assert.All(Zombies(1, 2), z => Assert.Contains(z.GetComponent<ZombieData>().ZombieId, new[] { "111", "112", "113" }));
        Assert.Equal(Lang("1050") + "100%", Host.Text(Hud + "GroupEnemyRemain/TextRemain"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void WavesComeAFewAtATimeThenTheBossWaveWhoseGiantCostsTwoLives()
    {
        Boot();
        Play();
        int total = Zombies().Count;
        // Waves 1 and 2 are shot down as they come; never more than the cap of 5 (level 1) walk at once, and wave 3
        // waits for the boss warning.
        Assert.True(Host.RunUntil(() =>
        {
            Assert.InRange(Revealed().Count, 0, 5);
            Assert.Null(Host.Find(Hud + "BossWarning"));
            Assert.Empty(Revealed(3));
            Shoot(Revealed(1, 2));
            return Zombies(1, 2).Count == 0;
        }, 90));
        Assert.True(Host.RunUntil(() => Host.Find(Hud + "BossWarning") != null, 1));
        EngineHost.Run(0.2f);
        Assert.Equal(Lang("1050") + (100 * Zombies(3).Count / total) + "%", Host.Text(Hud + "GroupEnemyRemain/TextRemain"));
        Assert.True(Host.RunUntil(() => Revealed(3).Count > 0, 3));
        // All but the giant fall; the giant reaches the line.
        Assert.True(Host.RunUntil(() =>
        {
            Shoot(Revealed(3).Where(z => !z.name.Contains("_big")));
            return HUD.instance.Life < 5;
        }, 90));
        Assert.Equal(3, HUD.instance.Life);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ZombiesRiseWalkToTheLineAndEachOneThereCostsALife()
    {
        Boot();
        StartBattle();
        int total = Zombies().Count;
        Transform zombie = Revealed()[0];
        Animator anim = zombie.GetComponent<Animator>();
        Assert.StartsWith("Spawn_", anim.CurrentState);
        Play();
        float startZ = zombie.position.z;
        Assert.True(Host.RunUntil(() => anim.CurrentState == "Zombie_Walk", 7));
        Assert.True(Host.RunUntil(() => zombie.position.z > startZ + 5, 10));
        // At the line it leaves its wave (and is gone a frame later), each arrival so far costing one life.
        Assert.True(Host.RunUntil(() => !Zombies().Contains(zombie), 60));
        Assert.InRange(zombie.position.z, -8f, -6.9f);
        Assert.False(zombie.GetComponent<SZombie>().IsDead);
        Assert.Equal(5 - (total - Zombies().Count), HUD.instance.Life);
        Assert.Equal("damage", GameObject.Find("PoliceTape").GetComponent<PoliceTapeControl>().State);
        EngineHost.Step();
        Assert.True(zombie == null);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AtZeroLivesTheLosePanelOpensTimeStopsAndPickedUpCoinsCountOnce()
    {
        Boot();
        Play();
        // One zombie is shot down; its coin flies to the counter.
        Assert.True(Host.RunUntil(() => Revealed().Any(z => z.GetComponentInChildren<SZombieMuscle>() != null), 10));
        SZombie first = Revealed().First(z => z.GetComponentInChildren<SZombieMuscle>() != null).GetComponent<SZombie>();
        Assert.True(Host.RunUntil(() =>
        {
            Shoot(new[] { first.transform });
            return first.IsDead;
        }, 5));
        Assert.True(Host.RunUntil(() => HUD.instance.Life == 1, 90));
        int coins = Data.Coins;
        int diamonds = Data.Diamond;
        Assert.True(coins >= 1);
        Assert.True(Host.RunUntil(() => Host.Find("Canvas/LosePanel") != null, 60));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(Lang("1061"), Host.Text("Canvas/LosePanel/Image/Text"));
        Assert.Equal(Lang("1062"), Host.Text("Canvas/LosePanel/BtnContinue/Text"));
        Assert.Equal(Lang("1063"), Host.Text("Canvas/LosePanel/Retry/Text"));
        Assert.Equal("1", Host.Text("Canvas/LosePanel/ImgLevelGroup/TextCurrentLevel"));
        Assert.Equal(new[] { coins, diamonds }, new[] { Data.Coins, Data.Diamond });
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void KillingEveryZombieWinsFiveSecondsLaterAndSavesTheNextLevel()
    {
        Boot();
        Play();
        Assert.True(Host.RunUntil(() =>
        {
            Shoot(Revealed());
            return Zombies().Count == 0;
        }, 120));
        float cleared = Time.time;
        Assert.True(Host.RunUntil(() => Host.Find("Canvas/WinPanel") != null, 6));
        Assert.InRange(Time.time - cleared, 4.95f, 5.25f);
        Assert.Equal(5, HUD.instance.Life);
        Assert.Equal(2, Data.Level);
        // Every pickup was paid into the wallet once, as it arrived.
        Assert.Equal(Data.Coins.ToString(), Host.Text("Canvas/WinPanel/GroupRecordShow/TotalGroup/TextTotalCoinCount"));
        Assert.Equal(Data.Diamond.ToString(), Host.Text("Canvas/WinPanel/GroupRecordShow/TotalGroup/TextTotalDiamondCount"));
        Assert.True(Data.Coins >= 12);
        int coins = Data.Coins;
        Assert.Empty(EngineHost.Errors);
        Restart();
        Assert.Equal(2, Data.Level);
        Assert.Equal(coins, Data.Coins);
    }

    [Fact]
    public void ABattleSceneAboveFiveSpawnsTheZombiesOfOneRandomTemplateLevel()
    {
        StartWith(data => data.Level = 26);
        Play();
        Assert.Equal("Scenes_06", SceneManager.GetActiveScene().name);
        Assert.Equal(6, Camera.main.GetComponent<GameControl>().Level);
        // The template level is the middle digit of the actor ids (111..152); giants (30x) are left out.
        List<string> ids = Zombies().SelectMany(z => z.GetComponentsInChildren<ZombieData>(true)).Select(d => d.ZombieId).Where(id => !id.StartsWith("30")).ToList();
        Assert.NotEmpty(ids);
        Assert.Single(ids.Select(id => id[1]).Distinct());
        Assert.Empty(EngineHost.Errors);
    }
}
