/*
 * Checks the main menu from the first open onward: level labels, tutorial steps, the rate-us
 * prompt, the login reward, offline earnings and their collection, the UFO and its bonus, and the
 * full-screen ad. Tests seed the save with StartWith or reopen the menu on the in-memory state
 * with BackToMenu. They drive the menu by taps and by EngineHost.Run, and answer reward ads by the
 * id the game asked for: 1 for earnings, 2 for the UFO. Restart then shows what each step left in
 * the save.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : MenuTest
{
    [Fact]
    public void FirstOpenShowsLevelOneTutorialRateUsAndParksTheBattleScene()
    {
        // The engine's log is captured to see the battle scene load. It is reset in finally, so a
        // failing boot does not leave later tests writing to it.
        StringWriter log = new StringWriter();
        EngineHost.Log = log;
        try
        {
            Boot();
            EngineHost.Run(1);
        }
        finally
        {
            EngineHost.Log = null;
        }
        // Level one shows current level 1 and next level 2 but no last level. Earnings start at 0,
        // and the background music plays.
        Assert.Equal("1", Host.Text(Menu + "ImgLevelGroup/CurrentLevel/Text"));
        Assert.Equal("2", Host.Text(Menu + "ImgLevelGroup/NextLevel/Text"));
        Assert.False(Active(Menu + "ImgLevelGroup/LastLevel"));
        Assert.Equal("0", Host.Text(Earning));
        Assert.Equal("BGM.ogg", SAudio.Instance().CurrentBgm);
        // On first open the rate-us prompt shows and the login reward does not.
        Assert.True(Active("Canvas/CommentPanel/Panel"));
        Assert.False(Active("Canvas/LoginRewardPanel"));
        // The battle scene of this level's map waits, loaded but not shown.
        Assert.Contains("name:Scenes_01", log.ToString());
        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);

        // Each tutorial step closes on its continue tap, step 1 before step 2.
        Assert.True(Active("Canvas/Teaching/Teaching1"));
        Click("Canvas/Teaching/Teaching1/img_continue");
        Assert.False(Active("Canvas/Teaching/Teaching1"));
        Click("Canvas/Teaching/Teaching2/img_continue");
        Assert.False(Active("Canvas/Teaching/Teaching2"));
        Assert.Empty(EngineHost.Errors);

        // Once each: the tutorial and today's rate-us prompt are not shown again.
        Restart();
        Assert.False(Active("Canvas/Teaching/Teaching1"));
        Assert.False(Active("Canvas/CommentPanel/Panel"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void LevelFiveShowsTheLastLevelTutorialStepFiveAndTheLoginReward()
    {
        // At level 5 the last-level label shows 4, and both the step-5 tutorial and the login
        // reward open.
        StartWith(data => data.Level = 5);
        Assert.Equal("4", Host.Text(Menu + "ImgLevelGroup/LastLevel/Text"));
        Assert.True(Active("Canvas/Teaching/Teaching5"));
        Assert.True(Active("Canvas/LoginRewardPanel"));
        Click("Canvas/Teaching/Teaching5/img_continue");
        Assert.False(Active("Canvas/Teaching/Teaching5"));

        // Step 5 is saved as shown and does not return after the restart.
        Restart();
        Assert.False(Active("Canvas/Teaching/Teaching5"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void OfflineEarningsPayEverySecondAwayUpToTheCapAndATickEveryFullSmallBar()
    {
        // One hour away pays 5 coins a second: 3600 x 5 = 18000, with up to ten seconds of slack
        // for the time the boot takes.
        StartWith(data => data.LastLoginTime = DateTime.Now.AddHours(-1));
        int earned = int.Parse(Host.Text(Earning));
        Assert.InRange(earned, 3600 * 5, 3610 * 5);
        // Within 17 seconds exactly one tick of 5 lands, on both the label and the save.
        EngineHost.Run(17);
        Assert.Equal((earned + 5).ToString(), Host.Text(Earning));
        Assert.Equal(earned + 5, Data.EarningReward);

        // The tick saved it.
        Restart();
        // The range allows for one more tick during the restart.
        Assert.InRange(Data.EarningReward, earned + 5, earned + 10);

        // Two days away on the third map: the cap, 3 x 21600, at once, and Collect pays it.
        StartWith(data =>
        {
            data.Level = 12;
            data.LastLoginTime = DateTime.Now.AddDays(-2);
        });
        // The earnings show the cap at once, and Collect moves all 64800 into the coins.
        Assert.Equal("64800", Host.Text(Earning));
        Click(Menu + "BtnEarnings");
        Click("Canvas/MultiplicityEarningPanel/ImgBG/BtnNormalGet");
        Assert.Equal(64800, Data.Coins);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void CollectingEarningsAddsThemToTheWalletAndStartsAgainFromZero()
    {
        Boot();
        // With nothing earned, Collect takes no tap and the video triple is hidden.
        Click(Menu + "BtnEarnings");
        Assert.Equal(Lang("1069"), Host.Text("Canvas/MultiplicityEarningPanel/ImgBG/TextTitle"));
        Assert.False(Host.Click("Canvas/MultiplicityEarningPanel/ImgBG/BtnNormalGet"));
        Assert.False(Active("Canvas/MultiplicityEarningPanel/ImgBG/BtnVideoGet"));
        Click("Canvas/MultiplicityEarningPanel/ImgBG/BtnClose");

        // With 1000 in the save, the video option offers three times the shown amount.
        StartWith(data => data.EarningReward = 1000);
        int earned = int.Parse(Host.Text(Earning));
        Click(Menu + "BtnEarnings");
        Assert.Equal((earned * 3).ToString(), Host.Text("Canvas/MultiplicityEarningPanel/ImgBG/VideoGet/TextEarnings"));
        // Collect pays the shown amount, resets the earnings to 0 and closes the panel. After two
        // seconds the coin counter in the top group shows the sum.
        Click("Canvas/MultiplicityEarningPanel/ImgBG/BtnNormalGet");
        Assert.Equal(earned, Data.Coins);
        Assert.Equal("0", Host.Text(Earning));
        Assert.False(Active("Canvas/MultiplicityEarningPanel"));
        EngineHost.Run(2);
        Assert.Equal(earned.ToString(), Host.Text("Canvas/CoinAndDiamondGroup/CoinGroup/Text"));

        // The coins are saved, and the earnings start again from zero, with the range allowing for
        // ticks during the restart.
        Restart();
        Assert.Equal(earned, Data.Coins);
        Assert.InRange(Data.EarningReward, 0, 10);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TripleEarningsAfterTheRewardAd()
    {
        StartWith(data => data.EarningReward = 1000);
        int earned = int.Parse(Host.Text(Earning));
        Click(Menu + "BtnEarnings");
        // The first tap finds no ad ready and gets the no-video box. With an ad ready, ad 1 pays
        // three times the earnings.
        Click("Canvas/MultiplicityEarningPanel/ImgBG/BtnVideoGet");
        NoVideoBoxCloses();

        AndroidJavaObject.RewardAdReady = true;
        Click("Canvas/MultiplicityEarningPanel/ImgBG/BtnVideoGet");
        WatchAd(1);
        Assert.Equal(earned * 3, Data.Coins);
        Assert.Equal("0", Host.Text(Earning));
        Assert.False(Active("Canvas/MultiplicityEarningPanel"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AnAdClosedBeforeItsEndPaysNothingAndClosesItsPanel()
    {
        StartWith(data => data.EarningReward = 1000);
        // Here the ad closes without its reward, so the panel closes, no message box is left and
        // no coins are paid.
        AndroidJavaObject.RewardAdReady = true;
        Click(Menu + "BtnEarnings");
        Click("Canvas/MultiplicityEarningPanel/ImgBG/BtnVideoGet");
        Assert.Contains("ShowVideoAd(1)", AndroidJavaObject.Calls);
        CloseAd(1);
        Assert.False(Active("Canvas/MultiplicityEarningPanel"));
        Assert.False(Active(Box));
        Assert.Equal(0, Data.Coins);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheUfoFliesItsPathThenLeaves()
    {
        Boot();
        // Within 13 seconds the UFO comes within 4 units of the Image6 point. Within 15 more
        // seconds it hides and is put back at Image0.
        Transform ufo = GameObject.Find("Canvas/GroupUFO/UFOPath/UFO(Clone)").transform;
        Vector3 far = GameObject.Find("Canvas/GroupUFO/UFOPath/Image6").transform.position;
        Assert.True(Host.RunUntil(() => Vector3.Distance(ufo.position, far) < 4, 13));
        Assert.True(Host.RunUntil(() => !ufo.gameObject.activeSelf, 15));
        Assert.Equal(GameObject.Find("Canvas/GroupUFO/UFOPath/Image0").transform.position, ufo.position);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheUfoBonusIsPaidAfterTheRewardAd()
    {
        Boot();
        // Tapping the UFO hides it and opens the bonus panel with one of three amounts.
        Click("Canvas/GroupUFO/UFOPath/UFO(Clone)");
        Assert.False(Active("Canvas/GroupUFO/UFOPath/UFO(Clone)"));
        int bonus = int.Parse(Host.Text("Canvas/UFOBonusPanel/ImgBG/TextDesc"));
        Assert.Contains(bonus, new[] { 2160, 4320, 6480 });
        // Without an ad, the Get tap ends in the no-video box, and Close shuts the panel without
        // paying.
        Click("Canvas/UFOBonusPanel/ImgBG/BtnGet");
        NoVideoBoxCloses();
        Click("Canvas/UFOBonusPanel/ImgBG/BtnClose");
        Assert.False(Active("Canvas/UFOBonusPanel"));

        Restart();
        // After the restart, with an ad ready, Get pays the shown bonus through ad 2.
        AndroidJavaObject.RewardAdReady = true;
        Click("Canvas/GroupUFO/UFOPath/UFO(Clone)");
        bonus = int.Parse(Host.Text("Canvas/UFOBonusPanel/ImgBG/TextDesc"));
        Click("Canvas/UFOBonusPanel/ImgBG/BtnGet");
        WatchAd(2);
        Assert.Equal(bonus, Data.Coins);
        Assert.False(Active("Canvas/UFOBonusPanel"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheFullScreenAdIsAskedForOnEvenLevelsFromSix()
    {
        Boot();
        // At level 6, an even level, the full-screen ad is asked for and isCanShowAd is cleared.
        BackToMenu(data =>
        {
            data.Level = 6;
            data.isCanShowAd = true;
        });
        Assert.Contains("ShowFullAd()", AndroidJavaObject.Calls);
        Assert.False(Data.isCanShowAd);

        // At level 7 the full-screen ad is not asked for, even with the flag set.
        BackToMenu(data =>
        {
            data.Level = 7;
            data.isCanShowAd = true;
        });
        Assert.DoesNotContain("ShowFullAd()", AndroidJavaObject.Calls);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheRateUsPromptClosesOnEitherAnswerAndOnceRatedNeverComesBack()
    {
        Boot();
        // Later closes the prompt, which shows again a day later, when Rate closes it.
        Click("Canvas/CommentPanel/Panel/BtnLater");
        Assert.False(Active("Canvas/CommentPanel/Panel"));
        StartWith(data => data.LastShowRateTime = DateTime.Now.AddDays(-1));
        Click("Canvas/CommentPanel/Panel/BtnRate");
        Assert.False(Active("Canvas/CommentPanel/Panel"));
        // Once rated, the prompt stays away the next day.
        StartWith(data => data.LastShowRateTime = DateTime.Now.AddDays(-1));
        Assert.False(Active("Canvas/CommentPanel/Panel"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RateUsAndTheLoginRewardComeBackOnTheSameDayOfAnotherMonth()
    {
        // January has 31 days, so today's day number always makes a valid date in a month long
        // past.
        DateTime sameDayOfMonth = new DateTime(2000, 1, DateTime.Now.Day);
        // Both panels open even though day one is claimed and the prompt was shown once on that
        // date, so a matching day of the month does not count as today.
        StartWith(data =>
        {
            data.Level = 4;
            data.LoginDataIndex = 1;
            data.LoginData["login0"] = true;
            data.SignTime = sameDayOfMonth;
            data.TodayShowRateCount = 1;
            data.LastShowRateTime = sameDayOfMonth;
        });
        Assert.True(Active("Canvas/LoginRewardPanel"));
        Assert.True(Active("Canvas/CommentPanel/Panel"));
        Assert.Empty(EngineHost.Errors);
    }
}
