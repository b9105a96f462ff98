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
        Transform reels = Host.Find(Wheel + "img_nei").transform;
        // Paid once the third reel stops: each reel holds one multiplier image at the centre line.
        Assert.True(Host.RunUntil(() => Data.Coins != coins, 10));
        int sum = 0;
        foreach (Transform reel in reels)
        {
            Transform stop = reel.Cast<Transform>().Single(image => image.localPosition.y == 0);
            sum += int.Parse(stop.name.Substring("img_x".Length));
        }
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
}
