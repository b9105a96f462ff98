using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared steps of the slot, weapon list and wallet tests: a saved game to start from, the list's
/// rows (all named "Item(Clone)", so reached by index, "Content/#n") and the detail panel.
/// </summary>
public abstract class WeaponTest : GameTest
{
    protected const string Slots = "Canvas/SlotButtons/";
    protected const string List = "Canvas/GroupWeaponListNew";
    protected const string Two = "Canvas/GroupWeaponListNew/GroupTwo/";
    protected const string Rows = List + "/GroupOne1/Scroll View/Viewport/Content/#";

    /// <summary>Starts on a save with this level and wallet (and any other change), as a returning player.</summary>
    protected void StartWith(int level, int coins = 0, int diamonds = 0, Action<GameDataManager, WeaponManager> change = null)
    {
        StartWith(data =>
        {
            data.Level = level;
            data.Coins = coins;
            data.Diamond = diamonds;
            change?.Invoke(data, WeaponManager.Instance);
        });
    }

    /// <summary>Quits (after checking the run so far recorded no errors) and starts again on the same save files.</summary>
    protected new void Restart()
    {
        Xunit.Assert.Empty(EngineHost.Errors);
        base.Restart();
    }

    protected static int RowCount()
    {
        return GameObject.Find(List).GetComponentInChildren<ScrollRect>().content.childCount;
    }

    protected static Transform Row(int index)
    {
        return Host.Find(Rows + index).transform;
    }

    protected static bool RowShows(int index, string path)
    {
        return Host.Find(Rows + index + "/" + path) != null;
    }

    protected static string RowText(int index, string path)
    {
        return Host.Text(Rows + index + "/" + path);
    }

    protected static void ClickRow(int index)
    {
        Xunit.Assert.True(Host.Click(Rows + index));
    }

    protected static string Sprite(string path)
    {
        return GameObject.Find(path).GetComponent<Image>().sprite.name;
    }

    protected static string Level(string weaponId)
    {
        return WeaponManager.Instance.saveDataDic[weaponId].LV;
    }
}
