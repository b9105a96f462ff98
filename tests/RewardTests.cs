using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The double-reward wheel on the win panel: after the reward ad its three reels spin and stop, and the level's coins
/// and diamonds times the sum of the multipliers are paid.
/// </summary>
public class RewardTests : BattleTest
{
    const string Wheel = "Canvas/WinPanel/doubleReward/";

    [Fact]
    public void AfterTheAdTheReelsStopOnTheirMultipliersAndTheLevelsTakeTimesTheirSumIsPaidThenTheMenu()
    {
        Boot();
        WinLevel();
        int coins = Data.Coins;
        int diamonds = Data.Diamond;
        int levelCoins = int.Parse(Host.Text("Canvas/WinPanel/GroupRecordShow/TotalGroup/TextTotalCoinCount"));
        int levelDiamonds = int.Parse(Host.Text("Canvas/WinPanel/GroupRecordShow/TotalGroup/TextTotalDiamondCount"));
        Assert.True(levelCoins > 0);
        // No ad ready: the "no video" message, and the win panel stays.
        Assert.True(Host.Click("Canvas/WinPanel/BtnSpinWheel"));
        NoVideoBoxCloses();
        Assert.Null(Host.Find(Wheel.TrimEnd('/')));

        AndroidJavaObject.RewardAdReady = true;
        Assert.True(Host.Click("Canvas/WinPanel/BtnSpinWheel"));
        Assert.Equal(10, AndroidJavaObject.LastVideoAdId);
        AndroidFunc.Instance.VideoRewardEnd("10");
        AndroidFunc.Instance.VideoReward("10");
        // Paid once the third reel stops.
        Assert.True(Host.RunUntil(() => Data.Coins != coins, 10));
        int sum = StoppedSum();
        Assert.InRange(sum, 3, 9);
        Assert.Equal("奖励 X " + sum, Host.Text(Wheel + "lab_bonus"));
        Assert.Equal(coins + levelCoins * sum, Data.Coins);
        Assert.Equal(diamonds + levelDiamonds * sum, Data.Diamond);
        // The counters count up to the new wallet, then the menu comes back.
        BackInTheMenu();
        Assert.Equal("2", Host.Text("Canvas/MenuPanel/ImgLevelGroup/CurrentLevel/Text"));
        Assert.Empty(EngineHost.Errors);
        coins = Data.Coins;
        Restart();
        Assert.Equal(coins, Data.Coins);
    }

    [Fact]
    public void StopWhileTheReelsSpinStopsThemAndStillPaysTimesTheirSum()
    {
        Boot();
        WinLevel();
        int coins = Data.Coins;
        int levelCoins = int.Parse(Host.Text("Canvas/WinPanel/GroupRecordShow/TotalGroup/TextTotalCoinCount"));
        AndroidJavaObject.RewardAdReady = true;
        Assert.True(Host.Click("Canvas/WinPanel/BtnSpinWheel"));
        AndroidFunc.Instance.VideoRewardEnd("10");
        AndroidFunc.Instance.VideoReward("10");
        // The wheel's stop, pressed while the reels spin.
        EngineHost.Run(0.9f);
        Host.Find(Wheel.TrimEnd('/')).GetComponent<DoubleRewardControl>().ClickStop();
        Assert.True(Host.RunUntil(() => Data.Coins != coins, 10));
        Assert.Equal(coins + levelCoins * StoppedSum(), Data.Coins);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>The sum of the multipliers the reels stopped on: each reel holds one image at the centre line.</summary>
    static int StoppedSum()
    {
        int sum = 0;
        foreach (Transform reel in Host.Find(Wheel + "img_nei").transform)
        {
            Transform stop = reel.Cast<Transform>().Single(image => image.localPosition.y == 0);
            sum += int.Parse(stop.name.Substring("img_x".Length));
        }
        return sum;
    }
}
