using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Shared steps of the menu tests: a save to start from, a return to the menu with the game's state in
/// memory (as after a battle), and the ad service's answers.
/// </summary>
public abstract class MenuTest : GameTest
{
    protected const string Menu = "Canvas/MenuPanel/";
    protected const string Earning = "Canvas/MenuPanel/BtnEarnings/TextEarning";
    protected const string Box = "Canvas/PanelMessage/MessageBox";

    protected static GameDataManager Data
    {
        get { return GameDataManager.Instance; }
    }

    /// <summary>Starts on a save changed by `change`, as a returning player.</summary>
    protected void StartWith(Action<GameDataManager> change)
    {
        Assert.Empty(EngineHost.Errors);
        Boot();
        change(Data);
        Data.SaveData();
        Assert.Empty(EngineHost.Errors);
        Restart();
    }

    /// <summary>Opens the menu again on the state the game holds in memory (level reached, battles played),
    /// as when a battle ends; the save tables are not read again.</summary>
    protected void BackToMenu(Action<GameDataManager> change)
    {
        Assert.Empty(EngineHost.Errors);
        change(Data);
        Host.Boot(DataPath);
    }

    protected static bool Active(string path)
    {
        return Host.Find(path) != null;
    }

    protected static void Click(string path)
    {
        Assert.True(Host.Click(path), "no tap on " + path);
    }

    protected static string Lang(string id)
    {
        return LanguageManager.Instance.GetStringForId(id);
    }

    /// <summary>The "no video" box is open; its close hides it.</summary>
    protected static void NoVideoBoxCloses()
    {
        Assert.Equal(Lang("1088"), Host.Text(Box + "/ImageBG/TextContent"));
        Click(Box + "/ImageBG/BtnClose");
        Assert.False(Active(Box));
    }

    /// <summary>Answers the game's last ShowVideoAd as watched to the end (reward, then close).</summary>
    protected static new void WatchAd(int id)
    {
        GameTest.WatchAd(id);
        CloseAd(id);
    }

    /// <summary>Answers that the ad closed. In the menu IvySdk then looks up the message box with
    /// GameObject.Find although it is inactive, and throws after the panel has closed (left as written).</summary>
    protected static void CloseAd(int id)
    {
        Assert.IsType<NullReferenceException>(Record.Exception(() => AndroidFunc.Instance.VideoReward(id.ToString())));
        EngineHost.Step();
    }
}
