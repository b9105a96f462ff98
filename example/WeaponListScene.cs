using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The weapon slots, the weapon list, the upgrade panel and the coin/diamond counters in MainScene's Canvas.
/// </summary>
public static class WeaponListScene
{
    public static void Build(GameObject canvas)
    {
        // Slot bar: BtnSlot0 main, BtnSlot1 pistol, BtnSlot2 secondary; SlotButtons.Start adds the click listeners.
        GameObject slots = Node(canvas, "SlotButtons");
        Add<Animation>(slots, "");
        Add<CanvasGroup>(slots, "");
        for (int i = 0; i < 3; i++)
        {
            GameObject slot = Node(slots, "BtnSlot" + i);
            Add<Button>(slot, "");
            Node(slot, "ImgBG");
            Add<Image>(slot, "ImgIcon");
            Node(slot, "ImgUsed");
            Node(slot, "ImgSelected");
            Add<Image>(slot, "ImgOnTrial").gameObject.SetActive(false);
            Add<Text>(slot, "ImgMaxLevelFreeTrial/Text");
            Add<Text>(slot, "ImgNewWeapon/Text");
            Add<Animation>(slot, "ImgLvUp");
            Texts(slot, "", "TextLV", "TextDiamond");
            Off(slot, "ImgMaxLevelFreeTrial", "ImgNewWeapon", "ImgLvUp", "ImgCanUpgrade", "ImgLock", "ImgUnlock", "TextLV", "TextDiamond");
        }
        Add<SlotButtons>(slots, "");

        // The weapon list, closed until a slot is clicked; its Scroll View must be active when it wakes.
        GameObject list = Node(canvas, "GroupWeaponListNew");
        GroupWeaponList gwl = Add<GroupWeaponList>(list, "");
        Add<Animation>(list, "");
        Add<ScrollRect>(list, "GroupOne1/Scroll View").content = Add<RectTransform>(list, "GroupOne1/Scroll View/Viewport/Content");
        Add<GridLayoutGroup>(list, "GroupOne1/Scroll View/Viewport/Content");
        Wire(list, "GroupOne1/BtnClose", gwl.ButtonPanelClose);
        gwl.Item = BuildRow(list);

        // GroupTwo: the selected weapon's detail panel.
        GameObject two = Node(list, "GroupTwo");
        Images(two, "", "ImgIcon", "ImgIconOutLine", "ImgIconBG", "ImgGrade");
        Texts(two, "", "TextName", "TextLevel", "TextAmmo", "TextDesc", "TextMax", "TextADUnlockLevel", "ImgFreeTrial/TextTrial");
        for (int i = 0; i < 5; i++)
        {
            Node(two, "ImgStarBG/GroupStar/Star" + i);
        }
        Add<Image>(two, "ImgStarProgressBG/ImgStarProgress");
        Add<Text>(two, "ImgStarProgressBG/TextLevelStarUp");
        // One row for each attribute the panel can show at once.
        for (int i = 0; i < 18; i++)
        {
            string attr = "GroupAttrs/Attr" + i + "/";
            Images(two, attr, "ImgProgressBG", "ImgProgressBG/ImgProgressFG", "ImgAttrBG/ImgIcon");
            Texts(two, attr, "TextAttrNumber", "TextAttrName");
        }
        Wire(two, "BtnClose", gwl.ButtonGroupTwoCloseClick);
        Wire(two, "BtnUpgrade", gwl.ButtonGroupTwoUpgradeClick);
        Texts(two, "BtnUpgrade/", "TextUpgrade", "TextUpgradeMoney");
        Add<Image>(two, "BtnUpgrade/ImgUpgradeMoney");
        Wire(two, "BtnStarUp", gwl.ButtonGroupTwoStarUpClick);
        Images(two, "BtnStarUp/GroupMoney/", "ImgStarUp", "ImgStarUpMoney");
        Add<Text>(two, "BtnStarUp/GroupMoney/TextStarUpMoney");
        Wire(two, "BtnUnlock", gwl.ButtonGroupTwoUnlockClick);
        Texts(two, "BtnUnlock/", "TextUnlock", "TextUnlockLevel", "TextUnlockMoney");
        Add<Image>(two, "BtnUnlock/ImgUnlockMoney");
        Wire(two, "BtnUnlockNow", gwl.ButtonGroupTwoUnlockNowClick);
        Add<Text>(two, "BtnUnlockNow/TextUpgradeMoney");
        Wire(two, "BtnVideoUnlock", gwl.ButtonGroupTwoVideoUnlockClick);
        Add<Image>(two, "BtnVideoUnlock");
        Add<Text>(two, "BtnVideoUnlock/TextUpgradeMoney");
        Texts(two, "GroupCantUnlock/", "TextUnlock", "TextUnlockLevel", "TextMoney", "TextUnlockDesc");
        Add<Image>(two, "GroupCantUnlock/ImgMoney");
        two.SetActive(false);
        list.SetActive(false);

        // The prompt shown when the money is short: an ad for five levels.
        GameObject upgrade = Node(canvas, "PanelUpgradeWeapon");
        Texts(upgrade, "ImageBG/", "TextTitle", "TextDesc", "BtnUpgrade/Text");
        Wire(upgrade, "ImageBG/BtnUpgrade", gwl.ButtonUpgradeWeaponUpgradeClick);
        Wire(upgrade, "ImageBG/BtnClose", gwl.ButtonUpgradeWeaponPanelCloseClick);
        upgrade.SetActive(false);

        // The coin and diamond counters (the battle's dropped coins fly to the ImgIcons; the tutorial points at midPoint).
        GameObject wallet = Node(canvas, "CoinAndDiamondGroup");
        Add<Animation>(wallet, "CoinGroup");
        Add<Animation>(wallet, "DiamondGroup");
        Node(wallet, "CoinGroup/ImgIcon");
        Node(wallet, "CoinGroup/midPoint");
        Node(wallet, "DiamondGroup/ImgIcon");
        Node(wallet, "DiamondGroup/midPoint");
        CoinAndDiamondGroup counters = Add<CoinAndDiamondGroup>(wallet, "");
        counters.Coin = Add<Text>(wallet, "CoinGroup/Text");
        counters.Diamond = Add<Text>(wallet, "DiamondGroup/Text");
    }

    /// <summary>Adds this part's prefab stand-ins to Prefabs.Builders, by Resources path.</summary>
    public static void RegisterPrefabs()
    {
        // The coins that fly to the counter: a plain UI object.
        Prefabs.Builders["uiprefab/coinPrefab"] = () => Root("coinPrefab");
    }

    // The list row template GroupWeaponList.Item (inactive; each row is a clone under the Scroll View's content).
    static GameObject BuildRow(GameObject list)
    {
        GameObject row = Node(list, "Item");
        Add<Button>(row, "");
        Node(row, "ImgBG");
        Node(row, "ImgUsed");
        Node(row, "ImgSelected");
        Add<Image>(row, "ImgEquipped");
        Node(row, "ImgLvUp");
        Node(row, "ImgTrialNow");
        Node(row, "ImgCanTrial");
        Images(row, "GunInfo/", "Grade", "GunBg/Gun", "GunBg/GunOutLine", "AniGunBg");
        Add<Text>(row, "GunInfo/Grade/Text");
        // The equipped row's looping background animation.
        Animation glow = Add<Animation>(row, "GunInfo/AniGunBg");
        glow.clip = new AnimationClip { name = "AniGunBg" };
        glow["AniGunBg"].wrapMode = WrapMode.Loop;
        for (int i = 0; i < 5; i++)
        {
            Node(row, "GunInfo/Stars/Star" + i);
        }
        Texts(row, "GroupTrial/", "Name", "Level", "CanTry", "ImgMaxLevelFreeTrial/Text");
        Texts(row, "GroupOwnedInfo/", "Name", "Level", "HaveText");
        Texts(row, "GroupNoUnlocked/", "Name", "TobeUnlock/Tip", "TobeUnlock/Text", "TobeUnlock/Name", "TobeUnlock/MoneyInfo/Num", "TobeUnlock/MoneyInfo/Text",
            "CanUnlockInfo/Info", "CanUnlockInfo/CanUnlockText", "CanUnlockInfo/Num");
        Images(row, "GroupNoUnlocked/", "TobeUnlock/SignImg", "TobeUnlock/MoneyInfo/MoneySign", "CanUnlockInfo/MoneySign");
        row.SetActive(false);
        return row;
    }
}
