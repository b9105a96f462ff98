/*
 * Checks the weapon trial from the list. A trial row shows level 100 and asks for a rewarded ad.
 * Once the ad is watched, the weapon is equipped in the slot at level 100 without changing the
 * saved main weapon. A restart on the same save then confirms the trial was not kept.
 */
using UnityEngine;
using Xunit;

public class WeaponTrialTests : WeaponTest
{
    [Fact]
    public void TheTrialRowAsksForTheAdThenShowsLevelOneHundredAndEquipsItWithoutSaving()
    {
        StartWith(5);
        // As the menu's trial offer leaves it: 1033 (main) may be tried for an ad.
        WeaponManager.Instance.TryWeaponId = "1033";
        WeaponManager.Instance.TryWeaponType = WeaponCategory.MainWeapons;
        Host.Click(Slots + "BtnSlot0");
        Assert.True(RowShows(3, "GroupTrial"));
        Assert.Equal(Lang("1012") + 100, RowText(3, "GroupTrial/Level"));

        ClickRow(3);
        // With no rewarded ad ready, the click shows the message box instead of the details.
        Assert.Equal(Lang("1088"), Host.Text(Box + "/ImageBG/TextContent"));
        Assert.False(Active(Two.TrimEnd('/')));
        Host.Click(Box + "/ImageBG/BtnClose");

        AndroidJavaObject.RewardAdReady = true;
        ClickRow(3);
        WatchAd(6);
        EngineHost.Run(0.2f);
        Assert.True(WeaponManager.Instance.CanTryWeapon);
        Assert.Equal(Lang("1012") + 100, Host.Text(Two + "TextLevel"));
        Assert.Equal(Lang("1038"), Host.Text(Two + "TextMax"));
        Assert.False(Active(Two + "BtnUnlock"));
        Assert.Equal("1033", Sprite(Slots + "BtnSlot0/ImgIcon"));
        Assert.True(Active(Slots + "BtnSlot0/ImgOnTrial"));
        Assert.True(RowShows(3, "ImgEquipped"));
        Assert.False(RowShows(0, "ImgEquipped"));
        // Only the trial row plays the equipped row's background animation.
        for (int i = 0; i < RowCount(); i++)
        {
            Animation glow = Row(i).Find("GunInfo/AniGunBg").GetComponent<Animation>();
            // Only the row at index 3 has played its glow animation past its start.
            Assert.True(glow["AniGunBg"].normalizedTime > 0 == (i == 3), "row " + i);
        }

        // The equipped trial weapon does not replace the saved main weapon id, before or after
        // restarting.
        Assert.Equal("1022", GameDataManager.Instance.MainWeaponId);
        Host.Click(Slots + "BtnSlot1");
        Restart();
        Assert.Equal("1022", GameDataManager.Instance.MainWeaponId);
        Assert.Empty(EngineHost.Errors);
    }
}
