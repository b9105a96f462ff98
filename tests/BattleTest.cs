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

    /// <summary>Taps Play and runs until the HUD is open and the first zombies are out.</summary>
    protected static void StartBattle(int seed = 1)
    {
        // The supply drops and the waves are drawn from a fixed seed.
        Random.InitState(seed);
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
            SZombieMuscle muscle = zombie.GetComponentsInChildren<SZombieMuscle>().FirstOrDefault(m => m.Info != null && m.Info.Type == part);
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

    /// <summary>With the finger held down, drags (at most 40 pixels a frame) until the aim line runs through the point,
    /// as a player drags the crosshair onto a target; false if it is not there within the seconds.</summary>
    protected static bool AimAt(System.Func<Vector3> point, float seconds = 3)
    {
        return AimAt(point, null, seconds);
    }

    /// <summary>Keeps the aim line on the point (as a player follows a walking zombie) until the condition holds.</summary>
    protected static bool AimAt(System.Func<Vector3> point, System.Func<bool> until, float seconds)
    {
        if (!Input.GetMouseButton(0))
        {
            Host.TouchDown(Screen.width / 2, Screen.height / 2);
        }
        // Degrees the line turns for a pixel of drag: the gun by 0.3 and the camera by 0.15 of the scaled drag (the
        // camera alone by 0.5 when the camera aims).
        float k = (Data.IsFixedPerspective || Weapon.CurUseWeapon.IsSnipe || Weapon.CurUseWeapon.Id == "1081" ? 0.5f : 0.45f) * 0.05f * Data.Sensitivity;
        return Host.RunUntil(() =>
        {
            Transform line = Weapon.CurUseWeapon.transform.Find("TakeAimHelpLine/Line");
            Vector3 forward = line.forward;
            Vector3 to = point() - (line.position - forward * 100);
            float yaw = ((Angle(to.x, to.z) - Angle(forward.x, forward.z)) % 360 + 540) % 360 - 180;
            float pitch = Angle(forward.y, Flat(forward)) - Angle(to.y, Flat(to));
            // Close enough when the line passes within 5 cm of the point.
            bool on = (to - forward * (to.x * forward.x + to.y * forward.y + to.z * forward.z)).magnitude < 0.05f;
            if (until == null ? on : until())
            {
                return true;
            }
            Vector3 at = Input.mousePosition + new Vector3(System.Math.Clamp(yaw / k, -40, 40), System.Math.Clamp(-pitch / k, -40, 40), 0);
            if (at.x < 0 || at.x > Screen.width || at.y < 0 || at.y > Screen.height)
            {
                // At the screen's edge the finger is lifted and put down again in the middle.
                Host.TouchUp();
                Host.TouchDown(Screen.width / 2, Screen.height / 2);
            }
            else
            {
                Host.Drag(at.x, at.y);
            }
            return false;
        }, seconds);
    }

    static float Angle(float y, float x)
    {
        return (float)(System.Math.Atan2(y, x) * 180 / System.Math.PI);
    }

    static float Flat(Vector3 v)
    {
        return (float)System.Math.Sqrt(v.x * v.x + v.z * v.z);
    }
}
