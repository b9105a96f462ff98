using UnityEngine;
using Xunit;

/// <summary>
/// The battle's pause: the back button (or Q) stops time under the pause panel; Stay plays on, Quit leaves for the menu.
/// </summary>
public class PauseTests : BattleTest
{
    const string Panel = Hud + "BackPanel/ImageBG/";

    [Fact]
    public void BackOrQStopsTimeStayResumesAndQuitClearsTheTrialDropsTheGunsAndReturnsToTheMenu()
    {
        Boot();
        // As the menu's trial offer leaves it: 1033 (main) may be tried.
        WeaponManager.Instance.TryWeaponId = "1033";
        WeaponManager.Instance.TryWeaponType = WeaponCategory.MainWeapons;
        WeaponManager.Instance.CanTryWeapon = true;
        Play();
        Assert.True(Host.Click(Hud + "BtnBack"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(HUD.instance.IsPause);
        Assert.Equal(new[] { Lang("1075"), Lang("1076"), Lang("1077"), Lang("1078") },
            new[] { Host.Text(Panel + "TextTitle"), Host.Text(Panel + "TextDesc"), Host.Text(Panel + "BtnStay/Text"), Host.Text(Panel + "BtnQuit/Text") });
        float paused = Time.time;
        EngineHost.Run(1);
        Assert.Equal(paused, Time.time);

        Assert.True(Host.Click(Panel + "BtnStay"));
        Assert.Null(Host.Find(Hud + "BackPanel"));
        Assert.False(HUD.instance.IsPause);
        EngineHost.Run(1);
        Assert.True(Time.time > paused + 0.9f);

        EngineHost.SetKey(KeyCode.Q, true);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.Q, false);
        Assert.NotNull(Host.Find(Hud + "BackPanel"));
        Assert.Equal(0f, Time.timeScale);
        // The guns the battle cached are kept across loads until Quit drops them.
        Assert.NotNull(GameObject.Find("1052(Clone)"));
        Assert.True(Host.Click(Panel + "BtnQuit"));
        BackInTheMenu();
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("1052(Clone)"));
        Assert.False(WeaponManager.Instance.CanTryWeapon);
        Assert.Equal("", WeaponManager.Instance.TryWeaponId);
        Assert.Equal(-1, WeaponManager.Instance.TryWeaponType);
        Assert.Equal("1", Host.Text("Canvas/MenuPanel/ImgLevelGroup/CurrentLevel/Text"));
        Assert.Empty(EngineHost.Errors);
    }
}
