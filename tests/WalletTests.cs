/*
 * Drives the coin and diamond counters through RefreshCoinData and RefreshDiamondData and checks
 * that the new total is saved at once, even while the animated form sends flying coins before the
 * counter text catches up. A coin change in the menu also updates the slots' level-up marks.
 */
using UnityEngine;
using Xunit;

public class WalletTests : WeaponTest
{
    const string Counters = "Canvas/CoinAndDiamondGroup";

    [Fact]
    public void ACoinChangeIsSavedAtOnceAndTheTenFlyingCoinsEndAtTheTrueTotal()
    {
        Boot();
        // With both last flags true, 10 flying coins join the group's 2 fixed children and the
        // text stays at 0; 1.7 s later it reads 25 and only the 2 children remain.
        CoinAndDiamondGroup.instance.RefreshCoinData(25, "+", true, true);
        Assert.Equal(25, GameDataManager.Instance.Coins);
        Assert.Equal(10, GameObject.Find(Counters).transform.childCount - 2);
        Assert.Equal("0", Host.Text(Counters + "/CoinGroup/Text"));

        EngineHost.Run(1.7f);
        Assert.Equal("25", Host.Text(Counters + "/CoinGroup/Text"));
        Assert.Equal(2, GameObject.Find(Counters).transform.childCount);

        // 25 - 5 gives 20, and the "*" call leaves that 20 in place.
        CoinAndDiamondGroup.instance.RefreshCoinData(5, "-");
        CoinAndDiamondGroup.instance.RefreshCoinData(5, "*");
        CoinAndDiamondGroup.instance.RefreshDiamondData(7, "+");
        Assert.Equal("20", Host.Text(Counters + "/CoinGroup/Text"));
        Assert.Equal("7", Host.Text(Counters + "/DiamondGroup/Text"));
        Restart();
        Assert.Equal(20, GameDataManager.Instance.Coins);
        Assert.Equal(7, GameDataManager.Instance.Diamond);
        Assert.Equal("20", Host.Text(Counters + "/CoinGroup/Text"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void InTheMenuACoinChangeRefreshesTheSlotsLevelUpMarks()
    {
        Boot();
        Assert.False(Active(Slots + "BtnSlot1/ImgLvUp"));
        // 100 coins lights slot 1's mark but not slot 0's; spending 1 to reach 99 clears it again.
        CoinAndDiamondGroup.instance.RefreshCoinData(100, "+");
        Assert.True(Active(Slots + "BtnSlot1/ImgLvUp"));
        Assert.False(Active(Slots + "BtnSlot0/ImgLvUp"));
        CoinAndDiamondGroup.instance.RefreshCoinData(1, "-");
        Assert.False(Active(Slots + "BtnSlot1/ImgLvUp"));
        Assert.Empty(EngineHost.Errors);
    }
}
