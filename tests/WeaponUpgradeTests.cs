/*
 * Exercises weapon upgrades from the detail panel: paying coins per level, star-ups at set levels,
 * levels priced in diamonds, and the panel shown when money runs short, whose rewarded ad adds
 * levels. Most tests go through OpenMainWeapon, which starts at level 5 with a chosen wallet and
 * main-weapon level and opens that weapon's details. After each change, the test reads the wallet,
 * the saved level and the level texts. It then restarts on the same save to confirm they were
 * stored.
 */
using UnityEngine;
using Xunit;

public class WeaponUpgradeTests : WeaponTest
{
    /// <summary>
    /// Sets main weapon 1022 to the given level before the game starts, then opens the main slot's
    /// list and the first row's details.
    /// </summary>
    void OpenMainWeapon(int coins, string level, int diamonds = 0)
    {
        StartWith(5, coins, diamonds, (data, weapons) => weapons.ChangeWeaponPropertyData("1022", "LV", level));
        Host.Click(Slots + "BtnSlot0");
        ClickRow(0);
    }

    [Fact]
    public void UpgradeTakesThePriceRaisesTheLevelAndSavesBothFiles()
    {
        // Main weapons' level prices are the table's plus 10%: 110 to leave level 1, then 178.
        OpenMainWeapon(1000, "1");
        Assert.True(Host.Click(Two + "BtnUpgrade"));

        // 1000 - 110 = 890, shown both in the data and in the coin counter.
        Assert.Equal(890, GameDataManager.Instance.Coins);
        Assert.Equal("890", Host.Text("Canvas/CoinAndDiamondGroup/CoinGroup/Text"));
        Assert.Equal("2", Level("1022"));
        Assert.Equal(Lang("1012") + 2, Host.Text(Two + "TextLevel"));
        Assert.Equal(Lang("1012") + 2, RowText(0, "GroupOwnedInfo/Level"));
        // The next price, to leave level 2.
        Assert.Equal("178", Host.Text(Two + "BtnUpgrade/TextUpgradeMoney"));
        Assert.Equal("upgrade.ogg", SAudio.Instance().LastEffect);

        Restart();
        Assert.Equal(890, GameDataManager.Instance.Coins);
        Assert.Equal("2", Level("1022"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void StarUpIsOfferedAtLevelsFiveFifteenThirtySixtyAndMaxShowsAtOneHundred()
    {
        OpenMainWeapon(5000, "5");
        Assert.True(Active(Two + "BtnStarUp"));
        // At a star-up level, the star-up button takes the place of upgrade.
        Assert.False(Active(Two + "BtnUpgrade"));
        Assert.Equal("1228", Host.Text(Two + "BtnStarUp/GroupMoney/TextStarUpMoney"));
        Assert.True(Host.Click(Two + "BtnStarUp"));
        // Star-up costs 1228 at level 5, leaving 3772, and lifts the level to 6, which lights the
        // first star.
        Assert.Equal(5000 - 1228, GameDataManager.Instance.Coins);
        Assert.Equal("6", Level("1022"));
        Assert.True(Active(Two + "BtnUpgrade"));
        Assert.True(RowShows(0, "GunInfo/Stars/Star1"));

        foreach (string starUp in new[] { "15", "30", "60" })
        {
            // Each level is set directly, then the row is clicked again so the details are rebuilt
            // for it.
            WeaponManager.Instance.ChangeWeaponPropertyData("1022", "LV", starUp);
            ClickRow(0);
            Assert.True(Active(Two + "BtnStarUp"));
        }
        WeaponManager.Instance.ChangeWeaponPropertyData("1022", "LV", "100");
        ClickRow(0);
        Assert.Equal(Lang("1038"), Host.Text(Two + "TextMax"));
        Assert.False(Active(Two + "BtnUpgrade"));
        Assert.False(Active(Two + "BtnStarUp"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ALevelPricedInDiamondsTakesDiamonds()
    {
        StartWith(12, 1000, 10, (data, weapons) =>
        {
            data.SecondaryIsUnlock = true;
            weapons.ChangeWeaponPropertyData("1101", "Unlock", "true");
        });
        Host.Click(Slots + "BtnSlot2");
        ClickRow(5);
        Assert.Equal("AWM", Host.Text(Two + "TextName"));
        // For this weapon the upgrade price icon uses the diamond sprite.
        Assert.Equal("dimond_icon", Sprite(Two + "BtnUpgrade/ImgUpgradeMoney"));
        Assert.Equal("5", Host.Text(Two + "BtnUpgrade/TextUpgradeMoney"));

        Assert.True(Host.Click(Two + "BtnUpgrade"));
        // 10 - 5 = 5 diamonds remain, and coins stay at 1000.
        Assert.Equal(5, GameDataManager.Instance.Diamond);
        Assert.Equal(1000, GameDataManager.Instance.Coins);
        Assert.Equal("2", Level("1101"));
        Restart();
        Assert.Equal(5, GameDataManager.Instance.Diamond);
        Assert.Equal("2", Level("1101"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ShortOfMoneyOpensTheUpgradePanelWhoseAdAddsFiveLevelsUpToOneHundred()
    {
        // 99 coins is one short of the 110 needed to leave level 1.
        OpenMainWeapon(99, "1");
        Assert.True(Host.Click(Two + "BtnUpgrade"));
        Assert.True(Active("Canvas/PanelUpgradeWeapon"));
        Assert.Equal(Lang("1079"), Host.Text("Canvas/PanelUpgradeWeapon/ImageBG/TextTitle"));
        Assert.Equal(99, GameDataManager.Instance.Coins);
        Assert.Equal("1", Level("1022"));

        // No ad ready: the "no video" message.
        Assert.True(Host.Click("Canvas/PanelUpgradeWeapon/ImageBG/BtnUpgrade"));
        Assert.Equal(Lang("1088"), Host.Text(Box + "/ImageBG/TextContent"));
        Assert.True(Host.Click(Box + "/ImageBG/BtnClose"));

        AndroidJavaObject.RewardAdReady = true;
        Assert.True(Host.Click("Canvas/PanelUpgradeWeapon/ImageBG/BtnUpgrade"));
        WatchAd(7);
        Assert.False(Active("Canvas/PanelUpgradeWeapon"));
        // Gives the ad reward time to apply before the levels are read: 1 + 5 = 6.
        EngineHost.Run(0.6f);
        Assert.Equal("6", Level("1022"));
        Assert.Equal(Lang("1012") + 6, Host.Text(Two + "TextLevel"));
        Assert.Equal(Lang("1012") + 6, RowText(0, "GroupOwnedInfo/Level"));

        WeaponManager.Instance.ChangeWeaponPropertyData("1022", "LV", "98");
        ClickRow(0);
        Assert.True(Host.Click(Two + "BtnUpgrade"));
        Assert.True(Host.Click("Canvas/PanelUpgradeWeapon/ImageBG/BtnUpgrade"));
        WatchAd(7);
        EngineHost.Run(0.6f);
        Restart();
        // From 98, five more levels would reach 103, but the level stops at 100; coins stay at 99
        // throughout.
        Assert.Equal("100", Level("1022"));
        Assert.Equal(99, GameDataManager.Instance.Coins);
        Assert.Empty(EngineHost.Errors);
    }
}
