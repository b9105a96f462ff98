/*
 * Builds the main menu's UI under a given canvas and registers the two prefabs the menu side
 * loads. Build makes MenuPanel first, because its component handles the buttons of the UFO,
 * earnings, new-weapon and trial panels. It then adds the settings, login-reward, shop, message
 * box, rate-us and tutorial panels, each with its own controller. Texts, Images and Nodes are
 * called with a path prefix and names under it, and Wire ties a button path to a handler. Every
 * popup is switched off in one call at the end, and private fields a controller expects from the
 * scene are set by reflection.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The main menu's part of MainScene's Canvas (MenuPanel and its panels) and the prefabs the menu loads.
/// </summary>
public static class MenuScene
{
    public static void Build(GameObject canvas)
    {
        // Built first: the panels below wire their buttons to this MenuPanel component.
        MenuPanel menu = BuildMenuPanel(canvas);

        // The UFO's flight path (UFOPath children Image0..6; the UFO becomes child 7) and its bonus panel.
        for (int i = 0; i < 7; i++)
        {
            // Image i sits at x = -600 + 200i, and its y alternates between 250 and 300: Image0 at
            // (-600,250), Image1 at (-400,300), Image6 at (600,250).
            Node(canvas, "GroupUFO/UFOPath/Image" + i).transform.localPosition = new Vector3(-600 + 200 * i, 250 + 50 * (i % 2), 0);
        }
        GameObject ufo = Node(canvas, "UFOBonusPanel");
        // The ImgBG/ prefix puts the labels at ImgBG/TextDesc and ImgBG/BtnGet/Text, under the
        // same parent where the buttons are wired.
        Texts(ufo, "ImgBG/", "TextDesc", "BtnGet/Text");
        Wire(ufo, "ImgBG/BtnGet", menu.ButtonUfoRewardGetClick);
        Wire(ufo, "ImgBG/BtnClose", menu.ButtonUfoRewardCloseClick);

        // Idle earnings: plain or x3 by ad (the x3 amount sits in VideoGet, the button is BtnVideoGet).
        GameObject earning = Node(canvas, "MultiplicityEarningPanel");
        Texts(earning, "ImgBG/", "TextTitle", "BtnNormalGet/Text", "BtnNormalGet/TextEarnings", "VideoGet/TextEarnings", "BtnVideoGet/Text");
        Wire(earning, "ImgBG/BtnNormalGet", menu.ButtonMultiplicityEarningPanelNormalGet);
        Wire(earning, "ImgBG/BtnVideoGet", menu.ButtonMultiplicityEarningPanelVideoGet);
        Wire(earning, "ImgBG/BtnClose", menu.ButtonMultiplicityClose);

        // The weapon this level unlocks: bought with money or by ad.
        GameObject newWeapon = Node(canvas, "PanelNewWeapon");
        Texts(newWeapon, "ImageBG/", "TextTitle", "TextWeaponName", "GroupMoneyBuy/BtnMoneyBuy/Text", "GroupMoneyBuy/TextMoney", "BtnVideoBuy/Text", "BtnVideoBuy/Text1");
        Images(newWeapon, "ImageBG/", "ImgWeaponBG", "ImgWeaponIcon", "GroupMoneyBuy/ImgMoney");
        Wire(newWeapon, "ImageBG/GroupMoneyBuy/BtnMoneyBuy", menu.ButtonPanelNewWeaponMoneyBuyClck);
        Wire(newWeapon, "ImageBG/BtnVideoBuy", menu.ButtonPanelNewWeaponVideoBuyClck);
        Wire(newWeapon, "ImageBG/BtnClose", menu.ButtonPanelNewWeaponCloseClik);

        // The max-level weapon trial offer.
        GameObject trial = Node(canvas, "PanelMaxLevelWeaponTrial");
        Texts(trial, "", "TextTitle", "TextWeaponName", "BtnTrial/Text");
        Images(trial, "", "ImgWeaponBG", "ImgWeaponIconOutline", "ImgWeaponIcon", "ImgGrade");
        Wire(trial, "BtnTrial", menu.ButtonPanelMaxLevelWeaponTrialTryClick);
        Wire(trial, "BtnClose", menu.ButtonPanelMaxLevelWeaponTrialCloseClick);

        BuildSettings(canvas);
        BuildLoginReward(canvas);
        BuildShop(canvas);

        // The shared message box; the code that opens it wires its buttons.
        GameObject box = Node(canvas, "PanelMessage/MessageBox");
        Texts(box, "ImageBG/", "TextTitle", "TextContent", "BtnOK/Text");
        Add<Button>(box, "ImageBG/BtnOK");
        Add<Button>(box, "ImageBG/BtnClose");

        // The rate-us prompt: RateUsControl shows its inner Panel and takes its two answers.
        GameObject comment = Node(canvas, "CommentPanel");
        // The control sits on CommentPanel itself and holds the inner Panel, so the hide at the
        // end of Build switches off only Panel and leaves RateUsControl's object active.
        RateUsControl rate = Add<RateUsControl>(comment, "");
        rate.Panel = Node(comment, "Panel");
        Wire(comment, "Panel/BtnRate", rate.ButtonRateClick);
        Wire(comment, "Panel/BtnLater", rate.ButtonLaterClick);

        BuildTeaching(canvas);

        // Runs after every panel is built and wired, so each panel is complete before it is
        // switched off.
        Off(canvas, "UFOBonusPanel", "MultiplicityEarningPanel", "PanelNewWeapon", "PanelMaxLevelWeaponTrial", "PanelSetting",
            "LoginRewardPanel", "ShopPanel", "PanelMessage/MessageBox", "CommentPanel/Panel", "PanelGetNewWeapon", "PanelWeaponUpgradeOver", "PanelChangeMap");
    }

    /// <summary>Adds this part's prefab stand-ins to Prefabs.Builders, by Resources path.</summary>
    public static void RegisterPrefabs()
    {
        // The UFO the menu flies along GroupUFO/UFOPath; MenuPanel adds its click listener.
        Prefabs.Builders["uiprefab/UFO"] = () =>
        {
            GameObject ufo = Root("UFO");
            ufo.AddComponent<Button>();
            return ufo;
        };
        // The receiver of the ad service's answers, made when a battle starts.
        Prefabs.Builders["prefabs/androidNode"] = () =>
        {
            GameObject node = Root("androidNode");
            node.AddComponent<AndroidFunc>();
            return node;
        };
    }

    static MenuPanel BuildMenuPanel(GameObject canvas)
    {
        GameObject root = Node(canvas, "MenuPanel");
        // The level labels are public fields and are set directly; the earning parts below are
        // private and go through Serialized.
        MenuPanel menu = Add<MenuPanel>(root, "");
        menu.LastLevel = Add<Text>(root, "ImgLevelGroup/LastLevel/Text");
        menu.CurrentLevel = Add<Text>(root, "ImgLevelGroup/CurrentLevel/Text");
        menu.NextLevel = Add<Text>(root, "ImgLevelGroup/NextLevel/Text");
        Add<Text>(root, "TextTitle");
        Wire(root, "BtnEarnings", menu.ButtonEarningsClick);
        Add<Text>(root, "BtnEarnings/TextGet");
        Serialized(menu, "Earning", Add<Text>(root, "BtnEarnings/TextEarning"));
        Serialized(menu, "ImgPbBig", Add<Image>(root, "BtnEarnings/ImgPbBig"));
        Image small = Add<Image>(root, "BtnEarnings/ImgPbSmall");
        // The small earnings bar starts empty before it is handed to MenuPanel.
        small.fillAmount = 0;
        Serialized(menu, "ImgPbSmall", small);
        Wire(root, "BtnSetting", menu.ButtonSettingClick);
        Wire(root, "BtnPlay", menu.ButtonPlayGameClick);
        Add<Text>(root, "BtnPlay/TextPlay");

        // The special-item slot opens the shop.
        ThrowSlot slot = Add<ThrowSlot>(root, "BtnThrowSlot");
        // The slot's click goes to the ThrowSlot component on that same button, not to MenuPanel.
        Wire(root, "BtnThrowSlot", slot.ButtonThrowSlotClick);
        Node(root, "BtnThrowSlot/ImgBack");
        Add<Image>(root, "BtnThrowSlot/ImgIcon");
        Add<Text>(root, "BtnThrowSlot/TextRemain");

        // The map pages: one Item clone per scene under the content; the arrows page.
        GameObject maps = Node(root, "MapSV");
        MapPageview pages = Add<MapPageview>(maps, "");
        // The ScrollRect scrolls the Viewport/Content RectTransform, whose HorizontalLayoutGroup
        // lines the map clones up side by side.
        Add<ScrollRect>(maps, "").content = Add<RectTransform>(maps, "Viewport/Content");
        Add<HorizontalLayoutGroup>(maps, "Viewport/Content");
        // Item is a template: it gets its Image, Lock and Clear children and is then hidden, so
        // the template itself never shows.
        pages.Item = Node(maps, "Item");
        Add<Image>(pages.Item, "Image");
        Node(pages.Item, "Lock");
        Node(pages.Item, "Clear");
        pages.Item.SetActive(false);
        pages.MapName = Add<Text>(root, "TextMapName");
        pages.MapUnLockLevel = Add<Text>(root, "TextMapUnlockLevel");
        // ButtonStartGame is the same BtnPlay object wired to ButtonPlayGameClick above, so
        // MapPageview and MenuPanel both reach that one button.
        pages.ButtonStartGame = Node(root, "BtnPlay");
        Add<Text>(root, "Clear/Text");
        // The cleared-map label gets its Text before the Clear node is hidden.
        Node(root, "Clear").SetActive(false);
        Wire(root, "BtnLeft", pages.ButtonLeftClick);
        Wire(root, "BtnRight", pages.ButtonRightClick);
        return menu;
    }

    static void BuildSettings(GameObject canvas)
    {
        GameObject root = Node(canvas, "PanelSetting");
        PanelSetting settings = Add<PanelSetting>(root, "");
        Texts(root, "ImageBG/", "TextTitle", "ImgBtnsBG/BtnShake/Text", "ImgBtnsBG/BtnVoice/Text");
        // The icons the scene shows before PanelSetting.Start sets them (Start reads the sprite's name).
        Add<Image>(root, "ImageBG/ImgBtnsBG/BtnShake/ImgShake").sprite = Resources.Load("uiassets/setting/settings_vibrates", typeof(Sprite)) as Sprite;
        // Resources.Load with "as Sprite" gives null when the asset is missing or is not a Sprite,
        // which leaves the icon without a sprite.
        Add<Image>(root, "ImageBG/ImgBtnsBG/BtnVoice/ImgVoice").sprite = Resources.Load("uiassets/setting/settings_voiced", typeof(Sprite)) as Sprite;
        Wire(root, "ImageBG/ImgBtnsBG/BtnShake", settings.ButtonShockClick);
        Wire(root, "ImageBG/ImgBtnsBG/BtnVoice", settings.ButtonSoundClick);
        Wire(root, "ImageBG/ImgBtnsBG/CnLanguage", settings.ButtonChSelectClick);
        Wire(root, "ImageBG/ImgBtnsBG/EnLanguage", settings.ButtonEnSelectClick);
        Node(root, "ImageBG/ImgBtnsBG/CnLanguage/Select");
        Node(root, "ImageBG/ImgBtnsBG/EnLanguage/Select");
        Wire(root, "ImageBG/BtnClose", settings.ButtonClose);
        // Sensitivity: the slider (x100, 0.5..3) and its -/+ buttons.
        Slider slider = Add<Slider>(root, "SliderTouchMoveFactor");
        // With the x100 scale, a slider value of 150 stands for a sensitivity of 1.5.
        slider.minValue = 50;
        slider.maxValue = 300;
        slider.onValueChanged.AddPersistentListener(settings.SliderEvent);
        Texts(root, "SliderTouchMoveFactor/", "Text", "Handle Slide Area/Handle/Text (3)");
        Wire(root, "SliderTouchMoveFactor/BtnSub", settings.ButtonSubSensitivity);
        Wire(root, "SliderTouchMoveFactor/BtnAdd", settings.ButtonAddSensitivity);
    }

    static void BuildLoginReward(GameObject canvas)
    {
        GameObject root = Node(canvas, "LoginRewardPanel");
        LoginRewardPanel login = Add<LoginRewardPanel>(root, "");
        Texts(root, "ImgBG/", "TextTitle", "BtnGet/TextGet");
        Wire(root, "ImgBG/BtnGet", login.ButtonGetReward);
        // Days 1-6 are the children of ImgBG/Image/Image, day 7 has its own item.
        for (int day = 1; day <= 7; day++)
        {
            // Day 3 gives ImgBG/Image/Image/LoginRewardItem_3/, and day 7 gives
            // ImgBG/Image/LoginRewardItem_7/, one level higher.
            string item = (day < 7 ? "ImgBG/Image/Image/" : "ImgBG/Image/") + "LoginRewardItem_" + day + "/";
            Texts(root, item, "TextDay", "TextCount");
            Images(root, item, "ImgIcon", "ImgOutline");
            // Each item gets the icon backing and three backgrounds: gotten, normal and current.
            Nodes(root, item, "ImgIconBG", "ImgBGGotten", "ImgBGNormal", "ImgBGCurrent");
        }
    }

    static void BuildShop(GameObject canvas)
    {
        GameObject root = Node(canvas, "ShopPanel");
        ShopPanel shop = Add<ShopPanel>(root, "");
        Add<ScrollRect>(root, "ImgBG/GroupShopSV").content = Add<RectTransform>(root, "ImgBG/GroupShopSV/Viewport/Content");
        Texts(root, "ImgBG/GroupDesc/", "TextName", "TextPrice", "TextWarningTip", "TextMaxTip", "BtnBuy/Text");
        Add<Image>(root, "ImgBG/GroupDesc/BtnBuy");
        Wire(root, "ImgBG/GroupDesc/BtnBuy", shop.ButtonBuyClick);
        Wire(root, "ImgBG/BtnClose", shop.ButtonCloseClick);
        // The row template: ShopPanel clones it per special item and adds the click listener.
        shop.Item = Node(root, "ImgBG/Item");
        // The template row carries its own Button, a Gun image and a SelectImage child before it
        // is hidden.
        Add<Button>(shop.Item, "");
        Add<Image>(shop.Item, "Gun");
        Node(shop.Item, "SelectImage");
        shop.Item.SetActive(false);
    }

    // The tutorial pages Teaching1..5 (menu 1, 2, 5; battle 3, 4): the highlights TeachingControl places
    // and the labels it fills; each page's continue button.
    static void BuildTeaching(GameObject canvas)
    {
        GameObject root = Node(canvas, "Teaching");
        TeachingControl teaching = Add<TeachingControl>(root, "");
        // Highlight names per page, at index step - 1; page 5 has only img_weapon.
        string[] nodes =
        {
            "img_shadow img_level img_rewardCoin img_setting img_coin img_diamond",
            "img_shadow img_preLevel img_nextLevel img_specialWeapon img_weapon",
            "img_shadow img_aim img_bullet img_specialWeapon img_specialWeapon2 img_shoot img_reload",
            "img_shadow img_zombieCount img_level img_pause img_aimFunc img_life",
            "img_weapon",
        };
        // The four weapon-switch labels, shared by page 2 (after startGame) and page 5, which has
        // no other labels.
        string weapon = "img_weapon_out/click img_weapon_out/changeWeapon img_weapon_out/click2 img_weapon_out/changeWeaponType";
        string[] texts =
        {
            "img_level_out/curLevel img_rewardCoin_out/coin img_rewardCoin_out/clickGet img_setting_out/setting " +
                "img_coin_out/curCoin img_coin_out/getDesc img_diamond_out/curDiamond img_diamond_out/getDesc2",
            "img_preLevel_out/preLevel img_nextLevel_out/nextLevel img_specialWeapon_out/buy img_specialWeapon_out/specialWeapon " +
                "img_startGame_out/startGame " + weapon,
            "img_aim_out/move img_aim_out/aim img_bullet_out/bullets img_specialWeapon_out/specialWeapon img_specialWeapon_out/click " +
                "img_specialWeapon2_out/specialWeapon2 img_specialWeapon2_out/click2 img_shoot_out/shoot img_shoot_out/click3 img_reload_out/reload",
            "img_zombieCount_out/zombieCount img_level_out/curLevel img_pause_out/pauseLevel img_aimFunc_out/aimFunc " +
                "img_aimFunc_out/aimFunc2 img_life_out/hp",
            weapon,
        };
        for (int step = 1; step <= 5; step++)
        {
            string page = "Teaching" + step + "/";
            // Names are split on single spaces, so no node or label name may contain one; each
            // name lands under the page, e.g. Teaching3/img_aim_out/move.
            Nodes(root, page, nodes[step - 1].Split(' '));
            Texts(root, page, texts[step - 1].Split(' '));
            Add<Text>(root, page + "img_continue/clickContinue");
            Add<Animation>(root, page + "img_continue");
            // A fresh copy for each page, because the lambda below captures it; capturing step
            // instead would give every continue button the loop's final value, 6.
            int continued = step;
            Wire(root, page + "img_continue", () => teaching.ClickContinue(continued));
            // Each page is hidden only after its highlights, labels and continue button exist.
            Node(root, "Teaching" + step).SetActive(false);
        }
    }

    // A private [SerializeField] reference the scene sets.
    static void Serialized(Component component, string field, Object value)
    {
        // GetField looks only at non-public instance fields declared on the component's runtime
        // type; if no field has that name it returns null, and SetValue then throws
        // NullReferenceException while the scene is built.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
    }
}
