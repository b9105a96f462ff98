using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle HUD in MainScene's Canvas (inactive until a level starts) and its win, lose and pause panels.
/// </summary>
public static class HudScene
{
    public static void Build(GameObject canvas)
    {
        GameObject hud = SceneKit.Node(canvas, "HUD");
        HUD h = hud.AddComponent<HUD>();
        LevelGroup(hud, "HUDTitle/ImgLevelGroup");
        SceneKit.Add<Image>(hud, "BtnGenSui");
        SceneKit.Wire(hud, "BtnGenSui", h.ButtonGenSuiClick);
        SceneKit.Add<Image>(hud, "BtnGenSui/Image");
        SceneKit.Add<Image>(hud, "GroupLife");
        SceneKit.Add<Image>(hud, "GroupLife/Life/Image");
        SceneKit.Node(hud, "GroupLife/midPoint");
        EnemyRemain(hud);
        SceneKit.Node(hud, "GroupEnemyRemain/Zombie");
        SceneKit.Wire(hud, "BtnThrowSlot", h.ButtonThrowSlotClick);
        SceneKit.Add<Image>(hud, "BtnThrowSlot/ImgBack");
        SceneKit.Add<Image>(hud, "BtnThrowSlot/ImgIcon");
        SceneKit.Add<Text>(hud, "BtnThrowSlot/TextRemain");
        SceneKit.Add<Image>(hud, "BtnReloadWeapon");
        SceneKit.Wire(hud, "BtnReloadWeapon", h.ButtonReloadWeaponClick);
        SceneKit.Add<Text>(hud, "BtnReloadWeapon/Ammo");
        SceneKit.Add<Image>(hud, "BossWarning/Image");
        SceneKit.Node(hud, "BossWarning").SetActive(false);
        SceneKit.Add<Image>(hud, "BtnAUTOFire");
        SceneKit.Wire(hud, "BtnAUTOFire", h.ButtonAutoFireClick);
        SceneKit.Add<Image>(hud, "BtnAUTOFire/BtnAUTOFire").gameObject.SetActive(false);
        SceneKit.Add<Text>(hud, "BtnAUTOFire/Text");
        foreach (string buff in new[] { "InfinityAmmo", "RapidReload", "Fence" })
        {
            string group = "BuffTimerGroup/" + buff + "Group";
            SceneKit.Add<Text>(hud, group + "/Text" + buff);
            SceneKit.Add<Image>(hud, group + "/PB" + buff);
            SceneKit.Node(hud, group).SetActive(false);
        }
        SceneKit.Wire(hud, "BtnTempWeaponSlot", h.ButtonThrowAway);
        SceneKit.Add<Animation>(hud, "BtnTempWeaponSlot");
        SceneKit.Add<CanvasGroup>(hud, "BtnTempWeaponSlot");
        SceneKit.Add<Text>(hud, "BtnTempWeaponSlot/Text");
        SceneKit.Add<CanvasGroup>(hud, "GroupHeadShot").alpha = 0;
        SceneKit.Add<Text>(hud, "GroupHeadShot/Image/Text");
        SceneKit.Add<Text>(hud, "GroupHeadShot/Image/TextCoin");
        SceneKit.Add<Text>(hud, "GroupHeadShot2/Text");
        SceneKit.Add<Image>(hud, "GroupBroKenScreen/Image");
        SceneKit.Add<Image>(hud, "GroupSplashScreen/Image");
        SceneKit.Add<Animation>(hud, "GroupClawMark");
        SceneKit.Add<Animation>(hud, "GroupReload");
        SceneKit.Add<Image>(hud, "GroupReload/Image/Image");
        SceneKit.Add<Image>(hud, "GroupReload/BG");
        SceneKit.Add<Text>(hud, "GroupReload/Text");
        SceneKit.Add<Animation>(hud, "ImgHurt");
        SceneKit.Add<Animation>(hud, "HurtSupLife");
        SceneKit.Wire(hud, "BtnSuperFire", h.ButtonSuperFireClick);
        SceneKit.Wire(hud, "BtnBack", h.ButtonBackClick);
        SceneKit.Add<Text>(hud, "BackPanel/ImageBG/TextTitle");
        SceneKit.Add<Text>(hud, "BackPanel/ImageBG/TextDesc");
        SceneKit.Wire(hud, "BackPanel/ImageBG/BtnStay", h.ButtonStayClick);
        SceneKit.Add<Text>(hud, "BackPanel/ImageBG/BtnStay/Text");
        SceneKit.Wire(hud, "BackPanel/ImageBG/BtnQuit", h.ButtonQuitClick);
        SceneKit.Add<Text>(hud, "BackPanel/ImageBG/BtnQuit/Text");
        SceneKit.Node(hud, "BackPanel").SetActive(false);
        hud.SetActive(false);

        GameObject win = SceneKit.Node(canvas, "WinPanel");
        SceneKit.Wire(win, "Next", h.ButtonWinPanelContinue);
        SceneKit.Add<Text>(win, "Next");
        SceneKit.Wire(win, "BtnSpinWheel", h.ButtonWinPanelStartWheel);
        SceneKit.Add<Image>(win, "BtnSpinWheel/ImgBtn");
        SceneKit.Add<Image>(win, "ImgLife/ImgLife");
        foreach (string count in new[] { "DiamondGroup/TextDiamondCount", "HeadKillGroup/TextHeadKillCoinCount",
            "NormalKillGroup/TextNormlKillCoinCount", "TotalGroup/TextTotalDiamondCount", "TotalGroup/TextTotalCoinCount" })
        {
            SceneKit.Add<Text>(win, "GroupRecordShow/" + count);
            SceneKit.Add<Text>(win, "GroupRecordShow/" + count.Split('/')[0]);
        }
        LevelGroup(win, "ImgLevelGroup");
        DoubleReward(win);
        win.SetActive(false);

        GameObject lose = SceneKit.Node(canvas, "LosePanel");
        SceneKit.Add<Animation>(lose, "");
        SceneKit.Add<Image>(lose, "ImgDie");
        SceneKit.Add<Text>(lose, "Image/Text");
        SceneKit.Wire(lose, "BtnContinue", h.ButtonLosePanelRevive);
        SceneKit.Add<Animation>(lose, "BtnContinue");
        SceneKit.Add<Text>(lose, "BtnContinue/Text");
        SceneKit.Wire(lose, "Retry", h.ButtonLosePanelRetry);
        SceneKit.Add<Text>(lose, "Retry/Text");
        SceneKit.Add<Text>(lose, "ImgLevelGroup/TextCurrentLevel");
        EnemyRemain(lose);
        lose.SetActive(false);

        // Where collected supply drops fly to (DropItemControl).
        SceneKit.Node(canvas, "outOfScreenPoint");
    }

    /// <summary>Adds this part's prefab stand-ins to Prefabs.Builders, by Resources path.</summary>
    public static void RegisterPrefabs()
    {
        // A coin of the double-reward wheel's shower.
        Prefabs.Builders["uiprefab/coinSpineAnim"] = () => SceneKit.Root("coinSpineAnim").AddComponent<CoinSpineAnimControl>().gameObject;
    }

    // The double-reward wheel (inactive until the reward ad ends): the wallet counters, the three reels, the bonus label.
    static void DoubleReward(GameObject win)
    {
        GameObject reward = SceneKit.Node(win, "doubleReward");
        DoubleRewardControl control = reward.AddComponent<DoubleRewardControl>();
        foreach (string text in new[] { "CoinGroup/TextCount", "CoinGroup/TextAdd", "DiamondGroup/TextCount", "DiamondGroup/TextAdd", "lab_bonus" })
        {
            SceneKit.Add<Text>(reward, text);
        }
        SceneKit.Add<Spine.Unity.SkeletonGraphic>(reward, "anim_ba");
        SceneKit.Add<Image>(reward, "BtnStart");
        SceneKit.Wire(reward, "BtnStart", control.ClickUse);
        SceneKit.Node(reward, "coinPos");
        // Each reel's images stand 200 apart, bottom to top x2, x1, x3: the order the reel's wrap-around keeps.
        for (int reel = 1; reel <= 3; reel++)
        {
            for (int x = 1; x <= 3; x++)
            {
                SceneKit.Add<Image>(reward, "img_nei/node_" + reel + "/img_x" + x).transform.localPosition = new Vector3(0, x == 1 ? 0 : x == 2 ? -200 : 200, 0);
            }
        }
        reward.SetActive(false);
    }

    static void LevelGroup(GameObject root, string path)
    {
        SceneKit.Add<Text>(root, path + "/TextCurrentLevel");
        SceneKit.Add<Text>(root, path + "/ImgLastLevel/TextLastLevel");
        SceneKit.Add<Text>(root, path + "/ImgNextLevel/TextLastLevel");
    }

    static void EnemyRemain(GameObject root)
    {
        SceneKit.Add<Image>(root, "GroupEnemyRemain/ImgRemain");
        SceneKit.Add<Text>(root, "GroupEnemyRemain/TextRemain");
    }
}
