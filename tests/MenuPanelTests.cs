/*
 * Drives the menu's settings panel, daily login reward, shop, map pages, new-weapon offer and
 * weapon trial through taps on scene paths, then restarts the game to check what the save kept.
 * Each test starts from Boot or from StartWith with a change to the data, or reopens the menu with
 * BackToMenu on the in-memory state. Panels that pay by reward ad are first answered with
 * NoVideoBoxCloses while no ad is ready, then with WatchAd and the ad's id. Weapon names and
 * unlock flags are read from WeaponManager's tables, so the checks follow the data rather than
 * fixed text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuPanelTests : MenuTest
{
    const string Settings = "Canvas/PanelSetting/";
    const string Sensitivity = "Canvas/PanelSetting/SliderTouchMoveFactor/Handle Slide Area/Handle/Text (3)";
    const string Shop = "Canvas/ShopPanel/ImgBG/";
    const string NewWeapon = "Canvas/PanelNewWeapon/ImageBG/";
    const string Trial = "Canvas/PanelMaxLevelWeaponTrial/";

    /// <summary>
    /// The CNName entry of the weapon's row in WeaponManager's table, which is the text the panels
    /// below are expected to show for that weapon.
    /// </summary>
    static string Name(string weaponId)
    {
        return WeaponManager.Instance.allWeaponsDic[weaponId]["CNName"].ToString();
    }

    /// <summary>
    /// The unlock flag in the save, held as the string "true" or "false" rather than a bool, so the
    /// tests compare strings.
    /// </summary>
    static string Unlock(string weaponId)
    {
        return WeaponManager.Instance.saveDataDic[weaponId].Unlock;
    }

    [Fact]
    public void SettingsTurnSoundAndVibrationOffAndOnAndSaveThem()
    {
        // BtnVoice stops the background music at once. BtnShake turns vibration off, which is only
        // checked after the restart.
        Boot();
        Click(Menu + "BtnSetting");
        Click(Settings + "ImageBG/ImgBtnsBG/BtnVoice");
        Assert.Null(SAudio.Instance().CurrentBgm);
        Click(Settings + "ImageBG/ImgBtnsBG/BtnShake");

        // After the restart both flags read back false and no music starts, so the muted state is
        // loaded from the save and is not just held in memory.
        Restart();
        Assert.False(Data.SoundOpen);
        Assert.Null(SAudio.Instance().CurrentBgm);
        Assert.False(Data.ShockOpen);
        Click(Menu + "BtnSetting");
        Assert.Equal("settings_silence", GameObject.Find(Settings + "ImageBG/ImgBtnsBG/BtnVoice/ImgVoice").GetComponent<Image>().sprite.name);
        // A second tap on each button turns it back on, and the next restart reads both flags back
        // as true.
        Click(Settings + "ImageBG/ImgBtnsBG/BtnVoice");
        Assert.Equal("BGM.ogg", SAudio.Instance().CurrentBgm);
        Click(Settings + "ImageBG/ImgBtnsBG/BtnShake");

        Restart();
        Assert.True(Data.SoundOpen);
        Assert.True(Data.ShockOpen);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SensitivityStepsByTenthsWithinHalfToThreeAndFollowsTheSlider()
    {
        Boot();
        Click(Menu + "BtnSetting");
        // The panel opens at 1.7, and each BtnAdd adds 0.1.
        Assert.Equal("1.7", Host.Text(Sensitivity));
        Click(Settings + "SliderTouchMoveFactor/BtnAdd");
        Assert.Equal("1.8", Host.Text(Sensitivity));
        // From 1.8, thirteen more taps would reach 3.1, but the value stops at 3, the top of the
        // range, and the save holds the same number.
        for (int i = 0; i < 13; i++)
        {
            Click(Settings + "SliderTouchMoveFactor/BtnAdd");
        }
        Assert.Equal("3", Host.Text(Sensitivity));
        Assert.Equal(3, Data.Sensitivity, 3);
        // From 3, thirty BtnSub taps would go below zero, but the value stops at 0.5, the bottom
        // of the range.
        for (int i = 0; i < 30; i++)
        {
            Click(Settings + "SliderTouchMoveFactor/BtnSub");
        }
        Assert.Equal("0.5", Host.Text(Sensitivity));
        Assert.Equal(0.5, Data.Sensitivity, 3);

        // Sliding to 250 sets 2.5 in both the save and the label, so the slider and the buttons
        // write the same value.
        Assert.True(Host.Slide(Settings + "SliderTouchMoveFactor", 250));
        Assert.Equal(2.5f, Data.Sensitivity);
        Assert.Equal("2.5", Host.Text(Sensitivity));
        // The slider stops at its ends.
        Assert.True(Host.Slide(Settings + "SliderTouchMoveFactor", 1000));
        Assert.Equal(3f, Data.Sensitivity);
        Assert.True(Host.Slide(Settings + "SliderTouchMoveFactor", 10));
        Assert.Equal(0.5f, Data.Sensitivity);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void EnglishIsSavedAndClosingTheSettingsRelabelsTheMenuSlotsAndMap()
    {
        Boot();
        Click(Menu + "BtnSetting");
        // Picking English relabels the settings panel at once and moves the Select mark from
        // CnLanguage to EnLanguage.
        Click(Settings + "ImageBG/ImgBtnsBG/EnLanguage");
        Assert.Equal("Settings", Host.Text(Settings + "ImageBG/TextTitle"));
        Assert.True(Active(Settings + "ImageBG/ImgBtnsBG/EnLanguage/Select"));
        Assert.False(Active(Settings + "ImageBG/ImgBtnsBG/CnLanguage/Select"));
        // The menu's title, the Play button, the map name and the New badge on the first weapon
        // slot change only when the panel closes.
        Click(Settings + "ImageBG/BtnClose");
        Assert.False(Active("Canvas/PanelSetting"));
        Assert.Equal("Earnings", Host.Text(Menu + "TextTitle"));
        Assert.Equal("Play", Host.Text(Menu + "BtnPlay/TextPlay"));
        Assert.Equal("Town", Host.Text(Menu + "TextMapName"));
        Assert.Equal("New", GameObject.Find("Canvas/SlotButtons").transform.Find("BtnSlot0/ImgNewWeapon/Text").GetComponent<Text>().text);

        // The language is loaded from the save, so the map name is already in English after the
        // restart. Choosing CnLanguage and closing the panel switches the menu back.
        Restart();
        Assert.Equal(LanguageType.EN, Data.LanguageSelect);
        Assert.Equal("Town", Host.Text(Menu + "TextMapName"));
        Click(Menu + "BtnSetting");
        Click(Settings + "ImageBG/ImgBtnsBG/CnLanguage");
        Click(Settings + "ImageBG/BtnClose");
        Assert.Equal("收益", Host.Text(Menu + "TextTitle"));
        Assert.Equal("小镇", Host.Text(Menu + "TextMapName"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DailyLoginRewardPaysEachDayOnceCoinsDiamondsThenAWeapon()
    {
        const string Get = "Canvas/LoginRewardPanel/ImgBG/BtnGet";
        const string Days = "Canvas/LoginRewardPanel/ImgBG/Image/";
        // Here the login panel opens at level 4, while at level one it stays hidden (see the
        // first-open test in MenuTests).
        StartWith(data => data.Level = 4);
        // Day one shows 5000 coins, day three shows the name of weapon 10252, and day one's frame
        // is marked as the current day.
        Assert.Equal("X5000", Host.Text(Days + "Image/LoginRewardItem_1/TextCount"));
        Assert.Equal(Name("10252"), Host.Text(Days + "Image/LoginRewardItem_3/TextCount"));
        Assert.Equal("第七天", Host.Text(Days + "LoginRewardItem_7/TextDay"));
        Assert.True(Active(Days + "Image/LoginRewardItem_1/ImgBGCurrent"));
        // Get pays day one's coins and closes the panel.
        Click(Get);
        Assert.Equal(5000, Data.Coins);
        Assert.False(Active("Canvas/LoginRewardPanel"));

        // On the same day the panel does not return, and the save records day one as claimed with
        // the index moved to 1.
        Restart();
        Assert.False(Active("Canvas/LoginRewardPanel"));
        Assert.Equal(1, Data.LoginDataIndex);
        Assert.True(Data.LoginData["login0"]);

        // Moving SignTime one day back makes the next day claimable. Day one now shows as gotten,
        // and Get pays 500 diamonds.
        StartWith(data => data.SignTime = DateTime.Now.AddDays(-1));
        Assert.True(Active(Days + "Image/LoginRewardItem_1/ImgBGGotten"));
        Click(Get);
        Assert.Equal(500, Data.Diamond);

        // Day three unlocks weapon 10252, and after the restart the index stands at 3 with the
        // weapon still unlocked.
        StartWith(data => data.SignTime = DateTime.Now.AddDays(-1));
        Click(Get);
        Assert.Equal("true", Unlock("10252"));
        Restart();
        Assert.Equal(3, Data.LoginDataIndex);
        Assert.Equal("true", Unlock("10252"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ShopSellsUpToFiveOfOneItemForDiamondsAndAnotherItemReplacesIt()
    {
        Boot();
        // The throw slot opens the shop on item 1098 at 50 diamonds. Before any diamonds are set,
        // the buy is refused with the 1091 message.
        Click(Menu + "BtnThrowSlot");
        Assert.Equal(Name("1098"), Host.Text(Shop + "GroupDesc/TextName"));
        Assert.Equal("50", Host.Text(Shop + "GroupDesc/TextPrice"));
        Click(Shop + "GroupDesc/BtnBuy");
        Assert.Equal(Lang("1091"), Host.Text(Box + "/ImageBG/TextContent"));
        Click(Box + "/ImageBG/BtnOK");
        Assert.False(Active(Box));

        // With 400 diamonds, six taps buy only five items: 400 - 5 x 50 = 150. The sixth tap is
        // refused at the cap of five, which also shows TextMaxTip and X5 on the menu slot.
        Data.Diamond = 400;
        for (int i = 0; i < 6; i++)
        {
            Click(Shop + "GroupDesc/BtnBuy");
        }
        Assert.Equal(150, Data.Diamond);
        Assert.Equal(5, Data.CurSpecialWeaponNum);
        Assert.True(Active(Shop + "GroupDesc/TextMaxTip"));
        Assert.Equal("X5", Host.Text(Menu + "BtnThrowSlot/TextRemain"));

        // Item #1 costs 80 and shows TextWarningTip while the other item is held. Buying it leaves
        // 150 - 80 = 70.
        Click(Shop + "GroupShopSV/Viewport/Content/#1");
        Assert.Equal("80", Host.Text(Shop + "GroupDesc/TextPrice"));
        Assert.True(Active(Shop + "GroupDesc/TextWarningTip"));
        Click(Shop + "GroupDesc/BtnBuy");
        Assert.Equal(70, Data.Diamond);
        Click(Shop + "BtnClose");
        Assert.False(Active("Canvas/ShopPanel"));

        // After the restart the slot holds one 1099 in place of the five 1098, and the diamonds
        // stay spent.
        Restart();
        Assert.Equal("1099", Data.CurSpecialWeaponId);
        Assert.Equal("X1", Host.Text(Menu + "BtnThrowSlot/TextRemain"));
        Assert.Equal(70, Data.Diamond);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void MapPagesShowEachMapClearedCurrentOrLockedAndTheArrowsPage()
    {
        const string Content = "Canvas/MenuPanel/MapSV/Viewport/Content/";
        // At level 6 the menu opens on page #1, whose map is the current one. Play shows, Clear
        // does not, and page #2 is locked.
        StartWith(data => data.Level = 6);
        Assert.Equal("机场", Host.Text(Menu + "TextMapName"));
        Assert.True(Active(Menu + "BtnPlay"));
        Assert.False(Active(Menu + "Clear"));
        Assert.False(Active(Content + "#1/Lock"));
        Assert.True(Active(Content + "#2/Lock"));

        // Page 0 is cleared, so it shows the 1008 text in place of Play, and the left arrow hides
        // on the first page.
        Click(Menu + "BtnLeft");
        Assert.Equal("小镇", Host.Text(Menu + "TextMapName"));
        Assert.Equal(Lang("1008"), Host.Text(Menu + "Clear/Text"));
        Assert.False(Active(Menu + "BtnPlay"));
        Assert.False(Active(Menu + "BtnLeft"));

        // Two pages on, page 2 is locked and names its unlock level, with neither Play nor Clear
        // shown.
        Click(Menu + "BtnRight");
        Click(Menu + "BtnRight");
        Assert.Equal("农场", Host.Text(Menu + "TextMapName"));
        Assert.Equal("11级解锁", Host.Text(Menu + "TextMapUnlockLevel"));
        Assert.False(Active(Menu + "BtnPlay"));
        Assert.False(Active(Menu + "Clear"));
        // Paging from 3 up to the table's last index reaches the last page, where the right arrow
        // hides.
        for (int page = 3; page < SceneInfoManager.Instance.sceneDataArr.Count; page++)
        {
            Click(Menu + "BtnRight");
        }
        Assert.False(Active(Menu + "BtnRight"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void NewWeaponOfTheLevelIsBoughtWithCoinsOrDiamondsAndEquipped()
    {
        Boot();
        // Raising the level to 2 opens the new-weapon panel for 1025 at 500 coins. With 1000 coins
        // the money buy is offered and the video buy is not.
        BackToMenu(data =>
        {
            data.Level = 2;
            data.Coins = 1000;
        });
        Assert.Equal(Name("1025"), Host.Text(NewWeapon + "TextWeaponName"));
        Assert.Equal("500", Host.Text(NewWeapon + "GroupMoneyBuy/TextMoney"));
        Assert.False(Active(NewWeapon + "BtnVideoBuy"));
        // Buying leaves 1000 - 500 = 500 coins and equips 1025 as the main weapon.
        Click(NewWeapon + "GroupMoneyBuy/BtnMoneyBuy");
        Assert.Equal(500, Data.Coins);
        Assert.Equal("1025", Data.MainWeaponId);
        Assert.False(Active("Canvas/PanelNewWeapon"));

        // Only when the level changes.
        Restart();
        // The unlock and the spent coins are both read back from the save.
        Assert.False(Active("Canvas/PanelNewWeapon"));
        Assert.Equal("true", Unlock("1025"));
        Assert.Equal(500, Data.Coins);

        // Level 6 offers 1031 for 150 diamonds. Buying it leaves 200 - 150 = 50 and clears the New
        // badge on the first slot.
        BackToMenu(data =>
        {
            data.Level = 6;
            data.Diamond = 200;
        });
        Assert.Equal("150", Host.Text(NewWeapon + "GroupMoneyBuy/TextMoney"));
        Assert.True(Active("Canvas/SlotButtons/BtnSlot0/ImgNewWeapon"));
        Click(NewWeapon + "GroupMoneyBuy/BtnMoneyBuy");
        Assert.False(Active("Canvas/SlotButtons/BtnSlot0/ImgNewWeapon"));
        Assert.Equal(50, Data.Diamond);
        Assert.Equal("true", Unlock("1031"));
        Assert.Equal("1031", Data.MainWeaponId);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void NewWeaponShortOfMoneyGoesByTheRewardAdOrSaysSo()
    {
        Boot();
        // At level 2 with no coins, the money buy is hidden and only the video buy remains. It
        // first meets the no-video box, then unlocks and equips 1025 through ad 3.
        BackToMenu(data => data.Level = 2);
        Assert.False(Active(NewWeapon + "GroupMoneyBuy"));
        Click(NewWeapon + "BtnVideoBuy");
        NoVideoBoxCloses();
        AndroidJavaObject.RewardAdReady = true;
        Click(NewWeapon + "BtnVideoBuy");
        WatchAd(3);
        Assert.Equal("true", Unlock("1025"));
        Assert.Equal("1025", Data.MainWeaponId);
        Assert.False(Active("Canvas/PanelNewWeapon"));

        // The coins were spent elsewhere after the offer opened.
        BackToMenu(data =>
        {
            data.Level = 3;
            data.Coins = 2000;
        });
        // Coins drop to 100 after the panel opened with 2000, so the buy of 1003 is refused with
        // the 1079 message and neither the coins nor the unlock change.
        Data.Coins = 100;
        Click(NewWeapon + "GroupMoneyBuy/BtnMoneyBuy");
        Assert.Equal(Lang("1079"), Host.Text(Box + "/ImageBG/TextContent"));
        Assert.Equal("false", Unlock("1003"));
        Assert.Equal(100, Data.Coins);
        // Closing the message box and then the panel leaves the offer unbought.
        Click(Box + "/ImageBG/BtnClose");
        Click(NewWeapon + "BtnClose");
        Assert.False(Active("Canvas/PanelNewWeapon"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void EveryThirdBattleOffersALockedWeaponOnTrialByRewardAd()
    {
        Boot();
        // Reopening with RandomTryWeapon at 3 offers a trial and resets the counter to 0. The
        // offered weapon is one of three pistols.
        BackToMenu(data => data.RandomTryWeapon = 3);
        WeaponManager weapons = WeaponManager.Instance;
        Assert.Equal(0, Data.RandomTryWeapon);
        Assert.Equal(WeaponCategory.Pistols, weapons.TryWeaponType);
        Assert.Contains(weapons.TryWeaponId, new[] { "1005", "1003", "1006" });
        Assert.Equal(Name(weapons.TryWeaponId), Host.Text(Trial + "TextWeaponName"));
        // The trial runs through ad 4. Afterwards the tried weapon sits at index 1 of
        // GetAllWeaponId and the panel closes.
        Click(Trial + "BtnTrial");
        NoVideoBoxCloses();
        AndroidJavaObject.RewardAdReady = true;
        Click(Trial + "BtnTrial");
        WatchAd(4);
        Assert.True(weapons.CanTryWeapon);
        Assert.Equal(weapons.TryWeaponId, Data.GetAllWeaponId()[1]);
        Assert.False(Active("Canvas/PanelMaxLevelWeaponTrial"));

        // A new weapon of the level comes first and the trial waits.
        BackToMenu(data =>
        {
            data.Level = 3;
            data.RandomTryWeapon = 3;
        });
        // Here the counter is left at 2 rather than reset to 0 as it was when the trial showed.
        Assert.True(Active("Canvas/PanelNewWeapon"));
        Assert.False(Active("Canvas/PanelMaxLevelWeaponTrial"));
        Assert.Equal(2, Data.RandomTryWeapon);
        Assert.Empty(EngineHost.Errors);
    }
}
