/*
 * Checks the menu's three weapon slots through the shared test host: which icons and locks show at
 * levels 1, 5 and 10, the 200-diamond unlock of the secondary slot and its reward-ad alternative,
 * and how picking a slot opens or closes the weapon list and is kept over a restart. Each test
 * sets up its own save with Boot or StartWith and ends by requiring that the engine logged no
 * errors.
 */
using UnityEngine;
using Xunit;

public class SlotTests : WeaponTest
{
    [Fact]
    public void SlotsShowTheEquippedWeaponsAndLockBelowLevelFiveAndTen()
    {
        Boot();
        Assert.Equal("1001", Sprite(Slots + "BtnSlot1/ImgIcon"));
        Assert.True(Active(Slots + "BtnSlot0/ImgLock"));
        Assert.False(Active(Slots + "BtnSlot0/ImgIcon"));
        Assert.True(Active(Slots + "BtnSlot2/ImgLock"));
        // Clicks on the locked slots are taken by the host but open no list and leave the selected
        // category at Pistols.
        Assert.True(Host.Click(Slots + "BtnSlot0"));
        Assert.True(Host.Click(Slots + "BtnSlot2"));
        Assert.False(Active(List));
        Assert.Equal(WeaponCategory.Pistols, GameDataManager.Instance.CurSelectWeaponType);

        // At level 5 the main slot opens with icon 1022, while the secondary slot stays locked
        // until level 10.
        StartWith(5);
        Assert.False(Active(Slots + "BtnSlot0/ImgLock"));
        Assert.Equal("1022", Sprite(Slots + "BtnSlot0/ImgIcon"));
        Assert.True(Active(Slots + "BtnSlot2/ImgLock"));

        // At level 10 the secondary lock gives way to an unlock offer priced at 200 diamonds,
        // still with no icon.
        StartWith(10);
        Assert.False(Active(Slots + "BtnSlot2/ImgLock"));
        Assert.True(Active(Slots + "BtnSlot2/ImgUnlock"));
        Assert.Equal("200", Host.Text(Slots + "BtnSlot2/TextDiamond"));
        Assert.False(Active(Slots + "BtnSlot2/ImgIcon"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SecondarySlotUnlocksForTwoHundredDiamondsAndStaysUnlocked()
    {
        // 250 diamonds less the 200 price leaves the 50 checked in both the data and the diamond
        // counter; this first click only buys, so the list stays shut.
        StartWith(10, diamonds: 250);
        Assert.True(Host.Click(Slots + "BtnSlot2"));
        Assert.Equal(50, GameDataManager.Instance.Diamond);
        Assert.Equal("50", Host.Text("Canvas/CoinAndDiamondGroup/DiamondGroup/Text"));
        Assert.False(Active(Slots + "BtnSlot2/ImgUnlock"));
        Assert.True(Active(Slots + "BtnSlot2/ImgIcon"));
        Assert.False(Active(List));

        // After the restart the unlock and the balance are still there, and a click on the owned
        // slot now opens its list.
        Restart();
        Assert.True(GameDataManager.Instance.SecondaryIsUnlock);
        Assert.Equal(50, GameDataManager.Instance.Diamond);
        Assert.Equal("1012", Sprite(Slots + "BtnSlot2/ImgIcon"));
        Assert.True(Host.Click(Slots + "BtnSlot2"));
        Assert.True(Active(List));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SecondarySlotShortOfDiamondsOffersTheRewardAdElseSaysSo()
    {
        // 199 is one diamond short: with no ad ready the box shows message 1087 and offers no OK,
        // only close.
        StartWith(10, diamonds: 199);
        Assert.True(Host.Click(Slots + "BtnSlot2"));
        Assert.True(Active(Box));
        Assert.Equal(Lang("1087"), Host.Text(Box + "/ImageBG/TextContent"));
        Assert.False(Active(Box + "/ImageBG/BtnOK"));
        Assert.True(Host.Click(Box + "/ImageBG/BtnClose"));
        Assert.False(Active(Box));

        AndroidJavaObject.RewardAdReady = true;
        Assert.True(Host.Click(Slots + "BtnSlot2"));
        // With an ad ready the box shows 1085 instead, and OK starts the ad.
        Assert.Equal(Lang("1085"), Host.Text(Box + "/ImageBG/TextContent"));
        Assert.True(Host.Click(Box + "/ImageBG/BtnOK"));
        Assert.False(Active(Box));
        WatchAd(5);
        Assert.True(GameDataManager.Instance.SecondaryIsUnlock);
        // The ad unlocks the slot without charging, so the 199 stays.
        Assert.Equal(199, GameDataManager.Instance.Diamond);
        Assert.True(Active(Slots + "BtnSlot2/ImgIcon"));
        Assert.False(Active(Slots + "BtnSlot2/ImgUnlock"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SelectingASlotSavesItAndOpensOrClosesItsList()
    {
        StartWith(5);
        Assert.True(Host.Click(Slots + "BtnSlot0"));
        Assert.True(Active(List));
        Assert.True(Active(Slots + "BtnSlot0/ImgUsed"));
        Assert.False(Active(Slots + "BtnSlot1/ImgUsed"));
        // The main slot's list has 8 rows and the pistol's 4; a click on the slot already selected
        // closes the list.
        Assert.Equal(8, RowCount());
        Assert.True(Host.Click(Slots + "BtnSlot1"));
        Assert.Equal(4, RowCount());
        Assert.True(Host.Click(Slots + "BtnSlot1"));
        Assert.False(Active(List));

        // Slot 0 is picked again just before the restart, so the category saved is MainWeapons.
        Host.Click(Slots + "BtnSlot0");
        Restart();
        Assert.Equal(WeaponCategory.MainWeapons, GameDataManager.Instance.CurSelectWeaponType);
        Assert.True(Active(Slots + "BtnSlot0/ImgUsed"));
        Assert.Empty(EngineHost.Errors);
    }
}
