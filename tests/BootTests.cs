/*
 * Two tests of starting the program. The first runs Program.Main on the test's data folder with
 * scripted console input, captures what it prints and restores the console afterwards. The second
 * boots, checks the default save files and weapons, changes coins and a weapon level, restarts to
 * read them back, then drops a weapon from the weapon save to see it restored.
 */
using System;
using System.IO;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void TheProgramBootsIntoTheMenuAtLevelOne()
    {
        TextWriter stdout = Console.Out;
        TextReader stdin = Console.In;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // The scripted input is "status" then "quit"; the printed text is expected to begin with
        // the status line.
        Console.SetIn(new StringReader("status\nquit\n"));
        try
        {
            Program.Main(new[] { DataPath });
        }
        finally
        {
            Console.SetOut(stdout);
            Console.SetIn(stdin);
        }
        Assert.StartsWith("scene MainScene, level 1, coins 0, diamonds 0", output.ToString());
    }

    [Fact]
    public void FirstStartWritesBothSaveFilesAndTheNextStartReadsThemBack()
    {
        Boot();
        Assert.Empty(UnityEngine.EngineHost.Errors);
        Assert.True(File.Exists(Path.Combine(DataPath, "GameSaveData.txt")));
        Assert.True(File.Exists(Path.Combine(DataPath, "WeaponSaveData.txt")));
        GameDataManager data = GameDataManager.Instance;
        Assert.Equal(new[] { "1022", "1001", "1012" }, new[] { data.MainWeaponId, data.PistolId, data.SecondaryWeaponId });
        Assert.Equal("true", WeaponManager.Instance.saveDataDic["1022"].Unlock);
        Assert.Equal("false", WeaponManager.Instance.saveDataDic["1025"].Unlock);

        data.Coins = 345;
        data.SaveData();
        // No save call follows, yet the level survives the restart, so this change writes the
        // weapon save itself.
        WeaponManager.Instance.ChangeWeaponPropertyData("1022", "LV", "7");
        Restart();

        Assert.Equal(345, GameDataManager.Instance.Coins);
        Assert.Equal(1, GameDataManager.Instance.Level);
        Assert.Equal("7", WeaponManager.Instance.saveDataDic["1022"].LV);

        // A weapon save written before a weapon joined the table: the weapon joins the save, locked at level 1.
        WeaponManager.Instance.saveDataDic.Remove("1025");
        WeaponManager.Instance.SaveData();
        Restart();
        Assert.Empty(UnityEngine.EngineHost.Errors);
        Assert.Equal("1", WeaponManager.Instance.saveDataDic["1025"].LV);
        Assert.Equal("false", WeaponManager.Instance.saveDataDic["1025"].Unlock);
    }
}
