/*
 * Builds the battle screen's UI under a given canvas: the HUD, the win panel with its
 * double-reward wheel, and the lose panel. It also registers the coin prefab the wheel's shower
 * loads. One HUD component, added to the HUD object, is the handler Wire gets for every button of
 * all three panels, so the win and lose buttons call methods on it too. Each panel first gets its
 * texts, images and animations and is set inactive last. The two small helpers at the end lay out
 * the level labels and the enemy counter that several panels share.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The battle HUD in MainScene's Canvas (inactive until a level starts) and its win, lose and pause panels.
/// </summary>
public static class HudScene
{
    public static void Build(GameObject canvas)
    {
        GameObject hud = Node(canvas, "HUD");
        HUD h = hud.AddComponent<HUD>();
        LevelGroup(hud, "HUDTitle/ImgLevelGroup");
        Add<Image>(hud, "BtnGenSui");
        Wire(hud, "BtnGenSui", h.ButtonGenSuiClick);
        Add<Image>(hud, "BtnGenSui/Image");
        Add<Image>(hud, "GroupLife");
        Add<Image>(hud, "GroupLife/Life/Image");
        Node(hud, "GroupLife/midPoint");
        EnemyRemain(hud);
        Node(hud, "GroupEnemyRemain/Zombie");
        Wire(hud, "BtnThrowSlot", h.ButtonThrowSlotClick);
        Add<Image>(hud, "BtnThrowSlot/ImgBack");
        Add<Image>(hud, "BtnThrowSlot/ImgIcon");
        Add<Text>(hud, "BtnThrowSlot/TextRemain");
        Add<Image>(hud, "BtnReloadWeapon");
        Wire(hud, "BtnReloadWeapon", h.ButtonReloadWeaponClick);
        Add<Text>(hud, "BtnReloadWeapon/Ammo");
        Add<Image>(hud, "BossWarning/Image");
        // The warning's image goes in first; the warning itself is then hidden until it is needed.
        Node(hud, "BossWarning").SetActive(false);
        Add<Image>(hud, "BtnAUTOFire");
        Wire(hud, "BtnAUTOFire", h.ButtonAutoFireClick);
        // The inner BtnAUTOFire, a child with the same name as its button, starts hidden.
        Add<Image>(hud, "BtnAUTOFire/BtnAUTOFire").gameObject.SetActive(false);
        Add<Text>(hud, "BtnAUTOFire/Text");
        foreach (string buff in new[] { "InfinityAmmo", "RapidReload", "Fence" })
        {
            // For Fence this gives BuffTimerGroup/FenceGroup holding TextFence and PBFence; each
            // buff group is hidden once its two parts exist.
            string group = "BuffTimerGroup/" + buff + "Group";
            Add<Text>(hud, group + "/Text" + buff);
            Add<Image>(hud, group + "/PB" + buff);
            Node(hud, group).SetActive(false);
        }
        Wire(hud, "BtnTempWeaponSlot", h.ButtonThrowAway);
        Add<Animation>(hud, "BtnTempWeaponSlot");
        Add<CanvasGroup>(hud, "BtnTempWeaponSlot");
        Add<Text>(hud, "BtnTempWeaponSlot/Text");
        // The head-shot group starts fully transparent through its CanvasGroup while it stays
        // active.
        Add<CanvasGroup>(hud, "GroupHeadShot").alpha = 0;
        Add<Text>(hud, "GroupHeadShot/Image/Text");
        Add<Text>(hud, "GroupHeadShot/Image/TextCoin");
        Add<Text>(hud, "GroupHeadShot2/Text");
        Add<Image>(hud, "GroupBroKenScreen/Image");
        Add<Image>(hud, "GroupSplashScreen/Image");
        Add<Animation>(hud, "GroupClawMark");
        Add<Animation>(hud, "GroupReload");
        Add<Image>(hud, "GroupReload/Image/Image");
        Add<Image>(hud, "GroupReload/BG");
        Add<Text>(hud, "GroupReload/Text");
        Add<Animation>(hud, "ImgHurt");
        Add<Animation>(hud, "HurtSupLife");
        Wire(hud, "BtnSuperFire", h.ButtonSuperFireClick);
        Wire(hud, "BtnBack", h.ButtonBackClick);
        Add<Text>(hud, "BackPanel/ImageBG/TextTitle");
        Add<Text>(hud, "BackPanel/ImageBG/TextDesc");
        Wire(hud, "BackPanel/ImageBG/BtnStay", h.ButtonStayClick);
        Add<Text>(hud, "BackPanel/ImageBG/BtnStay/Text");
        Wire(hud, "BackPanel/ImageBG/BtnQuit", h.ButtonQuitClick);
        Add<Text>(hud, "BackPanel/ImageBG/BtnQuit/Text");
        // The pause panel is hidden only after its title, text and Stay/Quit buttons are in place,
        // and the whole HUD is switched off last, after every child exists.
        Node(hud, "BackPanel").SetActive(false);
        hud.SetActive(false);

        GameObject win = Node(canvas, "WinPanel");
        Wire(win, "Next", h.ButtonWinPanelContinue);
        Add<Text>(win, "Next");
        Wire(win, "BtnSpinWheel", h.ButtonWinPanelStartWheel);
        Add<Image>(win, "BtnSpinWheel/ImgBtn");
        Add<Image>(win, "ImgLife/ImgLife");
        foreach (string count in new[] { "DiamondGroup/TextDiamondCount", "HeadKillGroup/TextHeadKillCoinCount",
            "NormalKillGroup/TextNormlKillCoinCount", "TotalGroup/TextTotalDiamondCount", "TotalGroup/TextTotalCoinCount" })
        {
            Add<Text>(win, "GroupRecordShow/" + count);
            // Each counter also puts a Text on its group: "HeadKillGroup/TextHeadKillCoinCount"
            // yields Texts at GroupRecordShow/HeadKillGroup/TextHeadKillCoinCount and at
            // GroupRecordShow/HeadKillGroup.
            Add<Text>(win, "GroupRecordShow/" + count.Split('/')[0]);
        }
        LevelGroup(win, "ImgLevelGroup");
        // The wheel is a child of the win panel, so hiding the panel hides the wheel as well, and
        // the wheel is also built inactive itself.
        DoubleReward(win);
        win.SetActive(false);

        GameObject lose = Node(canvas, "LosePanel");
        Add<Animation>(lose, "");
        Add<Image>(lose, "ImgDie");
        Add<Text>(lose, "Image/Text");
        Wire(lose, "BtnContinue", h.ButtonLosePanelRevive);
        Add<Animation>(lose, "BtnContinue");
        Add<Text>(lose, "BtnContinue/Text");
        Wire(lose, "Retry", h.ButtonLosePanelRetry);
        Add<Text>(lose, "Retry/Text");
        Add<Text>(lose, "ImgLevelGroup/TextCurrentLevel");
        EnemyRemain(lose);
        lose.SetActive(false);

        // Where collected supply drops fly to (DropItemControl).
        Node(canvas, "outOfScreenPoint");
    }

    /// <summary>Adds this part's prefab stand-ins to Prefabs.Builders, by Resources path.</summary>
    public static void RegisterPrefabs()
    {
        // A coin of the double-reward wheel's shower.
        Prefabs.Builders["uiprefab/coinSpineAnim"] = () => Root("coinSpineAnim").AddComponent<CoinSpineAnimControl>().gameObject;
    }

    // The double-reward wheel (inactive until the reward ad ends): the wallet counters, the three reels, the bonus label.
    static void DoubleReward(GameObject win)
    {
        GameObject reward = Node(win, "doubleReward");
        // BtnStart goes to the wheel's own control, not to the HUD component.
        DoubleRewardControl control = reward.AddComponent<DoubleRewardControl>();
        foreach (string text in new[] { "CoinGroup/TextCount", "CoinGroup/TextAdd", "DiamondGroup/TextCount", "DiamondGroup/TextAdd", "lab_bonus" })
        {
            Add<Text>(reward, text);
        }
        Add<Spine.Unity.SkeletonGraphic>(reward, "anim_ba");
        Add<Image>(reward, "BtnStart");
        Wire(reward, "BtnStart", control.ClickUse);
        Node(reward, "coinPos");
        // Each reel's images stand 200 apart, bottom to top x2, x1, x3: the order the reel's wrap-around keeps.
        for (int reel = 1; reel <= 3; reel++)
        {
            for (int x = 1; x <= 3; x++)
            {
                // x1 sits at 0, x2 at -200 and x3 at 200, so node_2/img_x3, for example, ends at
                // local y 200.
                Add<Image>(reward, "img_nei/node_" + reel + "/img_x" + x).transform.localPosition = new Vector3(0, x == 1 ? 0 : x == 2 ? -200 : 200, 0);
            }
        }
        // Hidden only after all nine reel images exist.
        reward.SetActive(false);
    }

    /// <summary>
    /// The current, last and next level labels under path, used for the HUD title and the win
    /// panel; both side images name their Text TextLastLevel.
    /// </summary>
    static void LevelGroup(GameObject root, string path)
    {
        Add<Text>(root, path + "/TextCurrentLevel");
        Add<Text>(root, path + "/ImgLastLevel/TextLastLevel");
        Add<Text>(root, path + "/ImgNextLevel/TextLastLevel");
    }

    /// <summary>
    /// The remaining-enemy icon and count, laid out the same way on the HUD and on the lose panel.
    /// </summary>
    static void EnemyRemain(GameObject root)
    {
        Add<Image>(root, "GroupEnemyRemain/ImgRemain");
        Add<Text>(root, "GroupEnemyRemain/TextRemain");
    }
}
