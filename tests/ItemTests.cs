using System.Collections.Generic;
using System.Linq;
using Assets;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle's item slot: the first-aid kit heals, the air strike hurts every zombie in play; each use counts down and
/// is saved.
/// </summary>
public class ItemTests : BattleTest
{
    const string Slot = Hud + "BtnThrowSlot";

    void PlayWithItems(string id, int count)
    {
        StartWith(data =>
        {
            data.CurSpecialWeaponId = id;
            data.CurSpecialWeaponNum = count;
        });
        Play();
    }

    [Fact]
    public void TheFirstAidKitHealsUpToFiveLivesAndEachUseIsSaved()
    {
        PlayWithItems("1098", 3);
        Assert.Equal("X3", Host.Text(Slot + "/TextRemain"));
        Assert.True(Host.RunUntil(() => HUD.instance.Life <= 3, 90));
        Assert.True(Host.Click(Slot));
        Assert.Equal(5, HUD.instance.Life);
        Assert.Equal("X2", Host.Text(Slot + "/TextRemain"));
        // ThrowSlot's own battle handler (no button reaches it here: the menu's slot is gone once the battle opens)
        // heals too, even at full life.
        GameObject.Find(Slot).AddComponent<ThrowSlot>().ButtonThrowSlotClick();
        Assert.Equal(5, HUD.instance.Life);
        Assert.Null(Host.Find("Canvas/LosePanel"));
        Assert.Equal(1, Data.CurSpecialWeaponNum);
        Assert.Empty(EngineHost.Errors);
        Restart();
        Assert.Equal(1, Data.CurSpecialWeaponNum);
    }

    [Fact]
    public void TheAirStrikeHurtsEveryZombieInPlayAndIsUsedUp()
    {
        PlayWithItems("1099", 1);
        Assert.True(Host.RunUntil(() => Revealed().Count >= 3, 20));
        List<Transform> inPlay = Revealed(), hidden = Zombies().Except(inPlay).ToList();
        Assert.True(Host.Click(Slot));
        Assert.All(inPlay, z => Assert.True(z.GetComponent<SZombie>().IsDead));
        Assert.All(hidden, z => Assert.False(z.GetComponent<SZombie>().IsDead));
        Assert.Equal("", Data.CurSpecialWeaponId);
        Assert.False(Host.Find(Slot).GetComponent<UnityEngine.UI.Button>().enabled);
        Assert.Empty(EngineHost.Errors);
        Restart();
        Assert.Equal(0, Data.CurSpecialWeaponNum);
    }
}
