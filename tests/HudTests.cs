using System.Linq;
using Assets;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The battle HUD's toggles and the end of a level: the win panel and Continue, the lose panel with its revive by ad
/// and Retry.
/// </summary>
public class HudTests : BattleTest
{
    const string Record = "Canvas/WinPanel/GroupRecordShow/";
    const string Lose = "Canvas/LosePanel/";

    static int Number(string path)
    {
        return int.Parse(Host.Text(path));
    }

    [Fact]
    public void AimFollowAndAutoFireShowTheirStateAndAimFollowIsKeptWithTheNextSave()
    {
        Boot();
        Play();
        Assert.Null(Host.Find(Hud + "BtnGenSui/Image"));
        Assert.True(Host.Click(Hud + "BtnGenSui"));
        Assert.NotNull(Host.Find(Hud + "BtnGenSui/Image"));
        Assert.True(Data.IsFixedPerspective);
        Assert.Null(Host.Find(Hud + "BtnAUTOFire/BtnAUTOFire"));
        Assert.True(Host.Click(Hud + "BtnAUTOFire"));
        Assert.NotNull(Host.Find(Hud + "BtnAUTOFire/BtnAUTOFire"));
        Assert.True(HUD.instance.AutoFireState);
        Assert.True(Host.Click(Hud + "BtnAUTOFire"));
        Assert.Null(Host.Find(Hud + "BtnAUTOFire/BtnAUTOFire"));
        // The toggle is written with the game's next save: here the coin of the first zombie shot down.
        Assert.True(Host.RunUntil(() =>
        {
            Shoot(Revealed());
            return Data.Coins > 0;
        }, 20));
        Assert.Empty(EngineHost.Errors);
        Restart();
        Assert.True(Data.IsFixedPerspective);
        Play();
        Assert.NotNull(Host.Find(Hud + "BtnGenSui/Image"));
    }

    [Fact]
    public void TheWinPanelShowsTheRecordsClearsTheTrialAndContinueOpensTheMenuAtTheNextLevel()
    {
        Boot();
        // As the menu's trial offer leaves it: 1033 (main) may be tried.
        WeaponManager.Instance.TryWeaponId = "1033";
        WeaponManager.Instance.TryWeaponType = WeaponCategory.MainWeapons;
        WeaponManager.Instance.CanTryWeapon = true;
        WinLevel();
        Assert.Equal(new[] { Lang("1056"), Lang("1057"), Lang("1058"), Lang("1059"), Lang("1060") },
            new[] { "DiamondGroup", "HeadKillGroup", "NormalKillGroup", "TotalGroup" }.Select(label => Host.Text(Record + label))
                .Concat(new[] { Host.Text("Canvas/WinPanel/Next") }));
        int head = Number(Record + "HeadKillGroup/TextHeadKillCoinCount");
        int kill = Number(Record + "NormalKillGroup/TextNormlKillCoinCount");
        int diamonds = Number(Record + "DiamondGroup/TextDiamondCount");
        Assert.True(head > 0 && kill > 0);
        Assert.Equal(head + kill, Number(Record + "TotalGroup/TextTotalCoinCount"));
        Assert.Equal(diamonds, Number(Record + "TotalGroup/TextTotalDiamondCount"));
        Assert.Equal(new[] { head + kill, diamonds }, new[] { Data.Coins, Data.Diamond });
        // The panel shows the level just cleared; the next one is set (and saved, see BattleTests).
        Assert.Equal("1", Host.Text("Canvas/WinPanel/ImgLevelGroup/TextCurrentLevel"));
        Assert.Equal(2, Data.Level);
        Assert.False(WeaponManager.Instance.CanTryWeapon);

        Assert.True(Host.Click("Canvas/WinPanel/Next"));
        BackInTheMenu();
        Assert.Equal("2", Host.Text("Canvas/MenuPanel/ImgLevelGroup/CurrentLevel/Text"));
        Assert.Null(GameObject.Find("1052(Clone)"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ReviveAfterTheAdRunsTimeWithFiveLivesFiveSafeSecondsTheAirStrikeAndTheRestStunned()
    {
        Boot();
        Play();
        Assert.True(Host.RunUntil(() => Host.Find("Canvas/LosePanel") != null, 120));
        Transform[] walking = Revealed().ToArray();
        Assert.True(walking.Length >= 2);
        AndroidJavaObject.RewardAdReady = true;
        Assert.True(Host.Click(Lose + "BtnContinue"));
        Assert.Equal(11, AndroidJavaObject.LastVideoAdId);
        AndroidFunc.Instance.VideoRewardEnd("11");
        // A bullet lands on the first zombie a moment before the strike, whose hit the zombie's 0.1 s guard then drops.
        Shoot(walking.Take(1));
        AndroidFunc.Instance.VideoReward("11");
        Assert.Null(Host.Find("Canvas/LosePanel"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(HUD.instance.IsPause);
        Assert.Equal(5, HUD.instance.Life);
        Assert.Equal(1f, Host.Find(Hud + "GroupLife/Life/Image").GetComponent<UnityEngine.UI.Image>().fillAmount);
        Assert.All(walking.Skip(1), z => Assert.True(z.GetComponent<SZombie>().IsDead));
        Assert.False(walking[0].GetComponent<SZombie>().IsDead);
        Assert.Equal(0f, walking[0].GetComponent<NavMeshAgent>().speed);
        // For five seconds a zombie at the line (as SZombie calls it) costs nothing.
        HUD.instance.RefreshLife(2);
        Assert.Equal(5, HUD.instance.Life);
        EngineHost.Run(5.1f);
        HUD.instance.RefreshLife(2);
        Assert.Equal(3, HUD.instance.Life);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void WithoutAWatchedAdTheLosePanelStaysAndRetryOpensTheMenuAtTheSameLevelForAnotherGo()
    {
        Boot();
        Play();
        Assert.True(Host.RunUntil(() => Host.Find("Canvas/LosePanel") != null, 120));
        // No ad ready: the "no video" message; an ad closed before its end: nothing.
        Assert.True(Host.Click(Lose + "BtnContinue"));
        NoVideoBoxCloses();
        AndroidJavaObject.RewardAdReady = true;
        Assert.True(Host.Click(Lose + "BtnContinue"));
        AndroidFunc.Instance.VideoReward("11");
        EngineHost.Run(1);
        Assert.NotNull(Host.Find("Canvas/LosePanel"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0, HUD.instance.Life);

        Assert.True(Host.Click(Lose + "Retry"));
        BackInTheMenu();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("1", Host.Text("Canvas/MenuPanel/ImgLevelGroup/CurrentLevel/Text"));
        Play();
        Assert.Equal("Scenes_01", SceneManager.GetActiveScene().name);
        Assert.Equal(5, HUD.instance.Life);
        Assert.Empty(EngineHost.Errors);
    }
}
