/*
 * Walks the tutorial by clicking each page's continue image, checking every page's caption and
 * that the page is gone after its click. Restart reloads the saved progress, which shows that a
 * page dismissed once is not shown again. The battle test also checks that pages 3 and 4 hold time
 * and aiming still until both are dismissed.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial pages: steps 1-2 on the first menu, step 5 on level 5's menu, steps 3-4 in the first battle; each
/// shown once.
/// </summary>
public class TeachingTests : BattleTest
{
    const string Pages = "Canvas/Teaching/Teaching";

    [Fact]
    public void TheMenuShowsStepsOneAndTwoOnTheFirstLevelAndStepFiveOnLevelFiveOnceEach()
    {
        Boot();
        Assert.NotNull(Host.Find(Pages + "1"));
        Assert.Equal("当前关卡", Host.Text(Pages + "1/img_level_out/curLevel"));
        Assert.True(Host.Click(Pages + "1/img_continue"));
        Assert.Null(Host.Find(Pages + "1"));
        Assert.Equal("开始战斗", Host.Text(Pages + "2/img_startGame_out/startGame"));
        Assert.True(Host.Click(Pages + "2/img_continue"));
        Assert.Null(Host.Find(Pages + "2"));
        // After the restart page 1 is gone because step 1 was saved as seen.
        Restart();
        Assert.Null(Host.Find(Pages + "1"));

        StartWith(data => data.Level = 5);
        Assert.Equal("切换武器", Host.Text(Pages + "5/img_weapon_out/changeWeapon"));
        Assert.True(Host.Click(Pages + "5/img_continue"));
        Assert.Null(Host.Find(Pages + "5"));
        Restart();
        Assert.Null(Host.Find(Pages + "5"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheFirstBattleStopsTimeOnStepThreeThenStepFourAndPlayGoesOnOnlyOnce()
    {
        Boot();
        StartBattle();
        Assert.True(Host.RunUntil(() => Host.Find(Pages + "3") != null, 2));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(HUD.instance.IsPause);
        Assert.False(HUD.instance.PerspectiveIsCanMove);
        Assert.Equal("补充弹药", Host.Text(Pages + "3/img_reload_out/reload"));
        // With the time scale at 0, two seconds run by the host leave Time.time where it was.
        float stopped = Time.time;
        EngineHost.Run(2);
        Assert.Equal(stopped, Time.time);
        Assert.True(Host.Click(Pages + "3/img_continue"));
        // Continuing page 3 brings page 4 straight up, time still stopped.
        Assert.Equal("生命值", Host.Text(Pages + "4/img_life_out/hp"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Host.Click(Pages + "4/img_continue"));
        Assert.Null(Host.Find(Pages + "4"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(HUD.instance.IsPause);
        Assert.True(HUD.instance.PerspectiveIsCanMove);
        Assert.Empty(EngineHost.Errors);

        // The repeat battle runs the same 2 s in which page 3 came up before, and this time it
        // does not.
        Restart();
        StartBattle();
        EngineHost.Run(2);
        Assert.Null(Host.Find(Pages + "3"));
        Assert.Equal(1f, Time.timeScale);
    }
}
