/*
 * Checks the game's data tables against the JSON files under the resources' datas folder. Ids
 * turns weapon rows into their ID strings so that slot lists can be compared. LevelRow reads
 * WeaponLvUp.json straight from disk, so the game's values are tested against the file and not
 * against the game's own copy. The tests cover the slot sorting, the stats taken from the level
 * row, the level cap and language lookup.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

public class DataTableTests : GameTest
{
    static List<string> Ids(System.Collections.ArrayList rows)
    {
        return rows.Cast<JsonData>().Select(row => row["ID"].ToString()).ToList();
    }

    static JsonData LevelRow(string id, int level)
    {
        string text = File.ReadAllText(Path.Combine(EngineHost.ResourcesFolder, "datas", "WeaponLvUp.json"));
        // Each weapon's rows start at index 0, so level 10 is read from index 9.
        return JsonMapper.ToObject(text)[id][level - 1];
    }

    [Fact]
    public void WeaponsAreSortedIntoTheirSlotsByCategory()
    {
        Boot();
        WeaponManager weapons = WeaponManager.Instance;
        Assert.Contains("1022", Ids(weapons.MainWeapons));
        Assert.DoesNotContain("1001", Ids(weapons.MainWeapons));
        Assert.Contains("1001", Ids(weapons.Pistols));
        Assert.Contains("1012", Ids(weapons.SecondaryWeapons));
        Assert.Equal(new[] { "1098", "1099" }, Ids(weapons.SpecialWeapons).OrderBy(id => id));
    }

    [Fact]
    public void GetDataTakesAmmoAndAttackFromTheLevelRow()
    {
        Boot();
        WeaponManager.Instance.ChangeWeaponPropertyData("1022", "LV", "10");
        Dictionary<string, string> data = WeaponManager.Instance.GetData("1022");
        JsonData row = LevelRow("1022", 10);
        Assert.Equal(row["Ammo"].ToString(), data["Ammo"]);
        // Main weapons' level attack is cut to 90%.
        Assert.Equal(System.Math.Round(double.Parse(row["Attack"].ToString()) * 0.9).ToString(), data["Attack"]);
        // An id with no table row gives null instead of throwing.
        Assert.Null(WeaponManager.Instance.GetData("999"));
    }

    [Fact]
    public void WeaponLevelIsCappedAtOneHundredAndSaved()
    {
        Boot();
        // 150 is over the cap: after the restart the save holds 100, and the ammo comes from the
        // hundredth row.
        WeaponManager.Instance.ChangeWeaponPropertyData("1001", "LV", "150");
        Restart();
        Assert.Equal("100", WeaponManager.Instance.saveDataDic["1001"].LV);
        Assert.Equal(LevelRow("1001", 100)["Ammo"].ToString(), WeaponManager.Instance.GetData("1001")["Ammo"]);
    }

    [Fact]
    public void LanguageLookupFollowsTheSelectedLanguage()
    {
        Boot();
        GameDataManager.Instance.LanguageSelect = LanguageType.CN;
        Assert.Equal("开始游戏", LanguageManager.Instance.GetStringForId("1001"));
        GameDataManager.Instance.LanguageSelect = LanguageType.EN;
        Assert.Equal("Play", LanguageManager.Instance.GetStringForId("1001"));
        // An unknown id throws instead of returning fallback text.
        Assert.Throws<KeyNotFoundException>(() => LanguageManager.Instance.GetStringForId("no-such-id"));
    }
}
