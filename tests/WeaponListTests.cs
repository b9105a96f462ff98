/*
 * Drives the weapon list through its slot buttons and checks what each row shows, how the list
 * scrolls to the equipped row, what clicking a row does and how closing resets the slot. Each test
 * starts from a fresh save with Boot or StartWith, then opens a list by clicking a slot. Rows are
 * read by index because every row has the same name. Each test ends by asserting the engine host
 * logged no errors.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WeaponListTests : WeaponTest
{
    [Fact]
    public void EachRowShowsItsWeaponsGradeStarsLevelAndLockAndTheEquippedRowIsMarked()
    {
        Boot();
        // Set before the list opens, so the owned pistol's row is built at level 6; its level text
        // and single lit star reflect that.
        WeaponManager.Instance.ChangeWeaponPropertyData("1001", "LV", "6");
        Assert.True(Host.Click(Slots + "BtnSlot1"));

        // Pistols: 1001 owned, 1005 by ads, 1003 (Rare) for coins, 1006 (Epic) for diamonds.
        Assert.Equal(4, RowCount());
        // The level text is the localized prefix followed directly by the number, so level 6 gives
        // the prefix plus "6".
        Assert.Equal(Lang("1012") + 6, RowText(0, "GroupOwnedInfo/Level"));
        Assert.Equal(Lang("1011"), RowText(0, "GunInfo/Grade/Text"));
        Assert.True(RowShows(0, "GunInfo/Stars/Star1"));
        Assert.False(RowShows(0, "GunInfo/Stars/Star2"));
        Assert.True(RowShows(0, "ImgEquipped"));
        Assert.False(RowShows(0, "GroupNoUnlocked"));

        Assert.Equal(Lang("1009"), RowText(2, "GunInfo/Grade/Text"));
        Assert.True(RowShows(2, "GroupNoUnlocked/TobeUnlock/MoneyInfo"));
        Assert.Equal("1500", RowText(2, "GroupNoUnlocked/TobeUnlock/MoneyInfo/Num"));
        // A weapon not yet owned shows no stars at all, while the owned row at level 6 shows only
        // its first star.
        Assert.False(RowShows(2, "GunInfo/Stars"));
        Assert.False(RowShows(2, "ImgEquipped"));
        Assert.Equal(Lang("1010"), RowText(3, "GunInfo/Grade/Text"));
        // The ad-unlocked row joins a localized prefix, its unlock level 2, a fixed gap and the
        // count of watched against needed ads, which is 0 of 2 on a new save.
        Assert.Equal(Lang("1016") + 2 + "      观看广告0/2", RowText(1, "GroupNoUnlocked/TobeUnlock/Text"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheListScrollsToTheEquippedRow()
    {
        // Unlocks 10310 and makes it the main weapon before the game starts, so the list has to
        // open scrolled away from the top.
        StartWith(5, change: (data, weapons) =>
        {
            weapons.ChangeWeaponPropertyData("10310", "Unlock", "true");
            data.MainWeaponId = "10310";
        });
        Assert.True(Host.Click(Slots + "BtnSlot0"));
        EngineHost.Run(0.2f);

        // Row 7 of 8, two a line, 100 high: the fourth line, 300 down.
        Assert.True(RowShows(7, "ImgEquipped"));
        Assert.True(RowShows(7, "ImgSelected"));
        Assert.Equal(300f, GameObject.Find(List).GetComponentInChildren<ScrollRect>().content.anchoredPosition.y, 1);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ClickingAnOwnedRowEquipsItAndTheSlotShowsIt()
    {
        StartWith(5, change: (data, weapons) => weapons.ChangeWeaponPropertyData("1025", "Unlock", "true"));
        Host.Click(Slots + "BtnSlot0");
        ClickRow(1);

        Assert.Equal("1025", GameDataManager.Instance.MainWeaponId);
        Assert.Equal("1025", Sprite(Slots + "BtnSlot0/ImgIcon"));
        Assert.True(RowShows(1, "ImgEquipped"));
        Assert.False(RowShows(0, "ImgEquipped"));
        Assert.True(Active(Two.TrimEnd('/')));
        Assert.Equal("UMP", Host.Text(Two + "TextName"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ClickingAnyRowOpensItsDetailsWithLevelAmmoAndAttributeGains()
    {
        StartWith(5);
        Host.Click(Slots + "BtnSlot0");
        ClickRow(2);

        // 1032 is not owned: the details open and the slot keeps its weapon.
        Assert.Equal("1022", GameDataManager.Instance.MainWeaponId);
        Assert.Equal("M416", Host.Text(Two + "TextName"));
        // Main weapons' attack is the table's less 10%: 18 at level 1, 19 at 2, 125 at 100.
        ClickRow(0);
        Assert.Equal(Lang("1012") + 1, Host.Text(Two + "TextLevel"));
        Assert.Equal("(30)", Host.Text(Two + "TextAmmo"));
        Assert.Equal(Lang("1019"), Host.Text(Two + "GroupAttrs/Attr0/TextAttrName"));
        // Shows the current attack, 18 at level 1, then the gain the next level brings, 19 - 18 =
        // +1, each in its own color.
        Assert.Equal("<color=#4f682a>(18)</color> <color=#d0301b>+1</color>", Host.Text(Two + "GroupAttrs/Attr0/TextAttrNumber"));
        // The bar fills by current attack over level-100 attack: 18 / 125 = 0.144.
        Assert.Equal(18f / 125f, GameObject.Find(Two + "GroupAttrs/Attr0/ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount, 4);
        Assert.Equal(Lang("1020"), Host.Text(Two + "GroupAttrs/Attr1/TextAttrName"));
        Assert.False(Active(Two + "GroupAttrs/Attr2"));
        Assert.Equal("110", Host.Text(Two + "BtnUpgrade/TextUpgradeMoney"));

        Assert.True(Host.Click(Two + "BtnClose"));
        Assert.False(Active(Two.TrimEnd('/')));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ClosingTheListHidesItAndClearsTheSlotSelection()
    {
        Boot();
        Host.Click(Slots + "BtnSlot1");
        Assert.True(Host.Click(List + "/GroupOne1/BtnClose"));
        // Lets the close finish before the list's active state is checked.
        EngineHost.Run(0.2f);
        Assert.False(Active(List));

        // The slot is no longer the open one, so its next click opens the list again.
        Assert.True(Host.Click(Slots + "BtnSlot1"));
        Assert.True(Active(List));
        Assert.Empty(EngineHost.Errors);
    }
}
