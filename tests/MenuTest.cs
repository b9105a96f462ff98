using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Shared steps of the menu tests: a return to the menu with the game's state in memory (as after a
/// battle), and the ad service's answers.
/// </summary>
public abstract class MenuTest : GameTest
{
    protected const string Menu = "Canvas/MenuPanel/";
    protected const string Earning = "Canvas/MenuPanel/BtnEarnings/TextEarning";

    /// <summary>Opens the menu again on the state the game holds in memory (level reached, battles played),
    /// as when a battle ends; the save tables are not read again.</summary>
    protected void BackToMenu(Action<GameDataManager> change)
    {
        Assert.Empty(EngineHost.Errors);
        change(Data);
        Host.Boot(DataPath);
    }

    protected static void Click(string path)
    {
        Assert.True(Host.Click(path), "no tap on " + path);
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
