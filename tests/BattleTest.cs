using System.Collections.Generic;
using System.Linq;
using Assets;
using UnityEngine;
using Xunit;

/// <summary>
/// Base of the battle tests: starts a battle from the menu's Play button and reaches the zombies of the waves.
/// </summary>
public abstract class BattleTest : GameTest
{
    protected const string Hud = "Canvas/HUD/";

    protected static GameDataManager Data
    {
        get { return GameDataManager.Instance; }
    }

    /// <summary>Taps Play and runs until the HUD is open and the first zombies are out.</summary>
    protected static void StartBattle()
    {
        // The waves are drawn from a fixed seed.
        Random.InitState(1);
        Assert.True(Host.Click("Canvas/MenuPanel/BtnPlay"));
        Assert.True(Host.RunUntil(() => Host.Find("Canvas/HUD") != null && Weapon.CurUseWeapon != null && Revealed().Count > 0, 5));
    }

    /// <summary>Starts the battle; the first level's tutorial pages (the game stands still on them), shown in the first
    /// battle only, are tapped away.</summary>
    protected static void Play()
    {
        if (GameObject.Find("zombiePanel") == null)
        {
            StartBattle();
        }
        if (Data.Level == 1 && (!Data.TeachData["teach3"] || Host.Find("Canvas/Teaching/Teaching3") != null))
        {
            Assert.True(Host.RunUntil(() => Host.Find("Canvas/Teaching/Teaching3") != null, 3));
            Assert.True(Host.Click("Canvas/Teaching/Teaching3/img_continue"));
            Assert.True(Host.Click("Canvas/Teaching/Teaching4/img_continue"));
        }
    }

    /// <summary>Runs until MainScene is loaded again and its menu has started (as Boot does).</summary>
    protected static void BackInTheMenu()
    {
        Assert.True(Host.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainScene", 10));
        EngineHost.Run(0.5f);
        Assert.NotNull(Host.Find("Canvas/MenuPanel/BtnPlay"));
    }

    /// <summary>The zombies still in the waves, hidden ones too.</summary>
    protected static List<Transform> Zombies(params int[] waves)
    {
        List<Transform> list = new List<Transform>();
        foreach (int wave in waves.Length == 0 ? new[] { 1, 2, 3 } : waves)
        {
            list.AddRange(GameObject.Find("zombiePanel/Wave" + wave).transform.Cast<Transform>());
        }
        return list;
    }

    protected static List<Transform> Revealed(params int[] waves)
    {
        return Zombies(waves).Where(z => z.gameObject.activeSelf).ToList();
    }

    /// <summary>Shoots the revealed zombies in the body, as a bullet hitting their spine would (or in the part given).</summary>
    protected static void Shoot(IEnumerable<Transform> zombies, SZombieMuscle.MuscleType part = SZombieMuscle.MuscleType.Spine)
    {
        foreach (Transform zombie in zombies.ToList())
        {
            SZombieMuscle muscle = zombie.GetComponentsInChildren<SZombieMuscle>().FirstOrDefault(m => m.Info.Type == part);
            if (muscle != null)
            {
                muscle.Hurt(Weapon.CurUseWeapon);
            }
        }
    }

    /// <summary>Plays the level and shoots every zombie down as it comes, the first ones in the head, until the win
    /// panel opens.</summary>
    protected static void WinLevel()
    {
        Play();
        Assert.True(Host.RunUntil(() =>
        {
            Shoot(Revealed(), Data.Coins == 0 ? SZombieMuscle.MuscleType.Head : SZombieMuscle.MuscleType.Spine);
            return Zombies().Count == 0;
        }, 120));
        Assert.True(Host.RunUntil(() => Host.Find("Canvas/WinPanel") != null, 6));
    }

    protected static string Lang(string id)
    {
        return LanguageManager.Instance.GetStringForId(id);
    }
}
