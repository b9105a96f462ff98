/*
 * Covers the ways a locked weapon becomes owned: by level and coins, by counting watched rewarded
 * ads, and, for a login reward, not from the list at all. Each test opens a slot's list and clicks
 * a row to open its details, then acts through the detail buttons. Where something is unlocked, it
 * restarts on the same save to check that the unlock and the wallet were written.
 */
using UnityEngine;
using Xunit;

public class WeaponUnlockTests : WeaponTest
{
    [Fact]
    public void ALevelAndMoneyWeaponAtItsLevelIsBoughtAndEquipped()
    {
        // At level 2 with 600 coins, the player is short on both counts for 1003.
        StartWith(2, 600);
        Host.Click(Slots + "BtnSlot1");
        ClickRow(2);
        // 1003 needs level 3 and 1500 coins: the details say so and offer no purchase.
        Assert.True(Active(Two + "GroupCantUnlock/TextUnlockLevel"));
        Assert.Equal("1500", Host.Text(Two + "GroupCantUnlock/TextMoney"));
        Assert.False(Active(Two + "BtnUnlock"));

        // Starts over on a level-5 save with the same 600 coins, enough for the 500-coin main
        // weapon in row 1.
        StartWith(5, 600);
        Host.Click(Slots + "BtnSlot0");
        Assert.True(RowShows(1, "GroupNoUnlocked/CanUnlockInfo"));
        ClickRow(1);
        Assert.Equal("500", Host.Text(Two + "BtnUnlock/TextUnlockMoney"));
        Assert.True(Host.Click(Two + "BtnUnlock"));

        // 600 - 500 = 100 coins remain, and the bought weapon is equipped at once.
        Assert.Equal(100, GameDataManager.Instance.Coins);
        Assert.Equal("1025", GameDataManager.Instance.MainWeaponId);
        Assert.Equal("1025", Sprite(Slots + "BtnSlot0/ImgIcon"));
        Assert.True(RowShows(1, "ImgEquipped"));
        Assert.False(RowShows(0, "ImgEquipped"));
        Assert.True(Active(Two + "BtnUpgrade"));
        Restart();
        Assert.Equal("true", WeaponManager.Instance.saveDataDic["1025"].Unlock);
        Assert.Equal(100, GameDataManager.Instance.Coins);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AnAdTimesWeaponCountsItsAdsThenUnlocksNow()
    {
        StartWith(5);
        Host.Click(Slots + "BtnSlot0");
        ClickRow(2);
        // The ad button counts watched against needed ads, 0 of 2 to start.
        Assert.Equal(Lang("1040") + "(0/2)", Host.Text(Two + "BtnVideoUnlock/TextUpgradeMoney"));
        Assert.True(Host.Click(Two + "BtnVideoUnlock"));
        Assert.Equal(Lang("1088"), Host.Text(Box + "/ImageBG/TextContent"));
        Host.Click(Box + "/ImageBG/BtnClose");

        AndroidJavaObject.RewardAdReady = true;
        Assert.True(Host.Click(Two + "BtnVideoUnlock"));
        WatchAd(8);
        Assert.Equal(Lang("1040") + "(1/2)", Host.Text(Two + "BtnVideoUnlock/TextUpgradeMoney"));
        Assert.True(Host.Click(Two + "BtnVideoUnlock"));
        WatchAd(8);
        // After the second ad, at 2 of 2, the ad button gives way to the unlock-now button.
        Assert.False(Active(Two + "BtnVideoUnlock"));
        Assert.True(Host.Click(Two + "BtnUnlockNow"));

        Assert.Equal("1032", GameDataManager.Instance.MainWeaponId);
        Assert.Equal("1032", Sprite(Slots + "BtnSlot0/ImgIcon"));
        Assert.True(RowShows(2, "GroupOwnedInfo"));
        Restart();
        Assert.Equal("true", WeaponManager.Instance.saveDataDic["1032"].Unlock);
        // The ad count stays at 2 in the save after unlocking.
        Assert.Equal("2", WeaponManager.Instance.saveDataDic["1032"].CurAdTimes);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AdsWatchedBelowTheUnlockLevelShowTheLevelAndAskForNoMoreAds()
    {
        // 1005 (pistol) needs level 2 and 2 ads.
        StartWith(1, change: (data, weapons) => weapons.ChangeWeaponPropertyData("1005", "CurAdTimes", "2"));
        Host.Click(Slots + "BtnSlot1");
        ClickRow(1);
        // Even with both ads watched, level 1 is below the unlock level 2, so unlock-now stays
        // hidden and the details show the needed level instead.
        Assert.False(Active(Two + "BtnUnlockNow"));
        Assert.Equal(Lang("1041") + 2, Host.Text(Two + "TextADUnlockLevel"));
        AndroidJavaObject.RewardAdReady = true;
        Assert.True(Host.Click(Two + "BtnVideoUnlock"));
        // No video was requested: the recorded ad id stays -1 even though an ad is ready.
        Assert.Equal(-1, AndroidJavaObject.LastVideoAdId);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ALoginRewardWeaponShowsItsUnlockText()
    {
        StartWith(5);
        Host.Click(Slots + "BtnSlot0");
        Assert.Equal("第3天登录奖励", RowText(5, "GroupNoUnlocked/TobeUnlock/Text"));
        ClickRow(5);
        Assert.Equal(Lang("1039") + "第3天登录奖励", Host.Text(Two + "GroupCantUnlock/TextUnlockDesc"));
        Assert.False(Active(Two + "BtnUnlock"));
        Assert.False(Active(Two + "BtnVideoUnlock"));
        // Opening a login-reward weapon leaves the main weapon unchanged.
        Assert.Equal("1022", GameDataManager.Instance.MainWeaponId);
        Assert.Empty(EngineHost.Errors);
    }
}
