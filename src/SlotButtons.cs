/*
 * Drives a row of three weapon slot buttons, BtnSlot0, BtnSlot1 and BtnSlot2, which hold the main
 * weapon, the pistol and the secondary weapon. Start wires each child's click to ButtonSlotClick,
 * applies level and unlock gating, fills in the icons and records the three slot positions that
 * runAction later rotates the buttons between. A click either unlocks the secondary slot for
 * diamonds or selects the slot: in MainScene it toggles the weapon list panel, and elsewhere it
 * swaps the equipped weapon. CurSelectIndex carries the selected slot between clicks, and
 * GameDataManager persists the chosen weapon type.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using UnityEngine.SceneManagement;

public class SlotButtons : MonoBehaviour
{
    /// <summary>
    /// Slot chosen by the last click, or -1 when none; runAction reads it to pick the draw order,
    /// and RefreshSlotButtonGun falls back to it when called without an index.
    /// </summary>
    private int CurSelectIndex = -1;
    /// <summary>
    /// Found by name in Start; ButtonSlotClick and the message box handlers look up PanelMessage
    /// and GroupWeaponListNew under it.
    /// </summary>
    private GameObject MainCanvas;
    // Start is called before the first frame update
    void Start()
    {
        MainCanvas = GameObject.Find("Canvas");
        Transform UI = transform;
        for (int i = 0; i < UI.childCount; i++)
        {
            // Copied on each pass so every listener keeps its own slot number; a lambda capturing
            // i would share the single loop variable and see childCount when clicked.
            int index = i;
            UI.GetChild(i).GetComponent<Button>().onClick.AddListener(() =>
            {
                ButtonSlotClick(index);
            });

        }

        // Below level 5 the first slot is locked: every child is hidden, only the lock image and
        // level text are shown, and the flag makes clicks on slot 0 return early.
        if (GameDataManager.Instance.Level < 5)
        {
            MainWeaponIsLock = true;
            Transform trans = UI.GetChild(0);
            for (int i = 0; i < trans.childCount; i++)
            {
                trans.GetChild(i).gameObject.SetActive(false);
            }
            trans.Find("ImgLock").gameObject.SetActive(true);
            trans.Find("TextLV").gameObject.SetActive(true);
        }
        // Slot 2 has two gated states: below level 10 it shows the lock like slot 0, and at level
        // 10 or more but not yet bought it shows the unlock image with a price of 200, the same
        // diamond cost ButtonSlotClick charges.
        if (GameDataManager.Instance.Level < 10)
        {
            SecWeaponIsLock = true;
            Transform trans = UI.GetChild(2);
            for (int i = 0; i < trans.childCount; i++)
            {
                trans.GetChild(i).gameObject.SetActive(false);
            }
            trans.Find("ImgLock").gameObject.SetActive(true);
            trans.Find("TextLV").gameObject.SetActive(true);
        }
        else if (!GameDataManager.Instance.SecondaryIsUnlock)
        {
            Transform trans = UI.GetChild(2);
            for (int i = 0; i < trans.childCount; i++)
            {
                trans.GetChild(i).gameObject.SetActive(false);
            }
            trans.Find("ImgUnlock").gameObject.SetActive(true);
            trans.Find("TextDiamond").gameObject.SetActive(true);
            trans.Find("TextDiamond").GetComponent<Text>().text = "200";
        }
        // Only the saved weapon type gets the ImgUsed marker; this runs before runAction reorders
        // siblings, so GetChild still uses the authored child order.
        closeSlotButtonSelectSign();
        transform.GetChild(GameDataManager.Instance.CurSelectWeaponType).Find("ImgUsed").gameObject.SetActive(true);
        // Explicit slot indexes are passed because CurSelectIndex is still -1 here.
        // RefreshSlotButtonGun checks the lock and unlock images, so these calls must follow the
        // gating above for the level-up badge to stay off on gated slots.
        RefreshSlotButtonGun(GameDataManager.Instance.MainWeaponId, 0);
        RefreshSlotButtonGun(GameDataManager.Instance.PistolId, 1);
        RefreshSlotButtonGun(GameDataManager.Instance.SecondaryWeaponId, 2);
        // Positions are read before any reordering or moving; pos1 is where the focused slot sits
        // at full scale, and pos0 and pos2 hold its two neighbours.
        pos0 = transform.Find("BtnSlot0").position;
        pos1 = transform.Find("BtnSlot1").position;
        pos2 = transform.Find("BtnSlot2").position;
        // With isInit the saved slot is snapped to pos1 with no tween; CurSelectIndex stays -1, so
        // the first click on any slot, this one included, still counts as a new selection.
        runAction(GameDataManager.Instance.CurSelectWeaponType, true);

        // During a trial, the first SlotLimit entry of the trial weapon names the slot that gets
        // the free-trial badge.
        if (WeaponManager.Instance.TryWeaponId != "")
        {
            int index = (int)WeaponManager.Instance.allWeaponsDic[WeaponManager.Instance.TryWeaponId]["SlotLimit"][0];
            string objStr = "BtnSlot" + index;
            transform.Find(objStr + "/ImgMaxLevelFreeTrial").gameObject.SetActive(true);
        }



        transform.GetComponent<Animation>().Play();

        // Runs last so the trial sprite and badge texts are filled in for all three slots.
        RefreshLanguageView();

    }

    private void Awake()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Reapplies localized content to every slot child: the trial sprite switches to the CN variant
    /// when that language is selected, and the two badge texts come from string ids 1064 and 1044.
    /// Each child must contain ImgOnTrial, ImgNewWeapon/Text and ImgMaxLevelFreeTrial/Text, or Find
    /// returns null and the call throws.
    /// </summary>
    public void RefreshLanguageView()
    {
        string imgStr = GameDataManager.Instance.LanguageSelect == LanguageType.CN ? "uiassets/main/OnTrial_CN" : "uiassets/main/OnTrial";
        Transform UI = transform;
        for (int i = 0; i < UI.childCount; i++)
        {
            UI.GetChild(i).Find("ImgOnTrial").GetComponent<Image>().sprite = Resources.Load(imgStr, typeof(Sprite)) as Sprite;
            UI.GetChild(i).Find("ImgNewWeapon/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1064");
            UI.GetChild(i).Find("ImgMaxLevelFreeTrial/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1044");
        }
    }
    /// <summary>
    /// Hides the ImgUsed marker on every slot so the caller can then show it on exactly one.
    /// </summary>
    private void closeSlotButtonSelectSign()
    {
        Transform UI = transform;
        for (int i = 0; i < UI.childCount; i++)
        {
            UI.GetChild(i).Find("ImgUsed").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Set only in Start from the player level; ButtonSlotClick ignores clicks on slot 0 or slot 2
    /// while the matching flag is true.
    /// </summary>
    private bool MainWeaponIsLock = false;
    private bool SecWeaponIsLock = false;
    /// <summary>
    /// Called after the secondary slot is bought: hides every child of BtnSlot2, including the
    /// unlock image and price, then shows only its background and icon and closes the message box.
    /// </summary>
    public void RefreshUnlockSecWeapon()
    {
        Transform trans = transform.Find("BtnSlot2");
        for (int i = 0; i < trans.childCount; i++)
        {
            trans.GetChild(i).gameObject.SetActive(false);
        }
        trans.Find("ImgBG").gameObject.SetActive(true);
        trans.Find("ImgIcon").gameObject.SetActive(true);
        ButtonMessageBoxCancel();
    }

    /// <summary>
    /// Updates one slot's icon, trial badge and level-up badge for weaponId. With index -1 the slot
    /// is CurSelectIndex, so RefreshSlotButtonGun(id) after clicking slot 1 updates BtnSlot1. Both
    /// trial badges are cleared first, and ImgOnTrial comes back only when weaponId is the trial
    /// weapon and trying is allowed.
    /// </summary>
    public void RefreshSlotButtonGun(string weaponId, int index = -1)
    {
        int curSelectIndex = index;
        if (index == -1)
        {
            curSelectIndex = CurSelectIndex;
        }
        JsonData item = WeaponManager.Instance.allWeaponsDic[weaponId];
        string weaponIconStr = "uiassets/weapons/" + item["ID"];
        string objStr = "BtnSlot" + (curSelectIndex);
        Transform UI = transform;
        UI.Find(objStr + "/ImgOnTrial").gameObject.SetActive(false);
        UI.Find(objStr + "/ImgMaxLevelFreeTrial").gameObject.SetActive(false);
        if (WeaponManager.Instance.TryWeaponId != "" && WeaponManager.Instance.TryWeaponId.Equals(weaponId) && WeaponManager.Instance.CanTryWeapon)
        {
            UI.Find(objStr + "/ImgOnTrial").gameObject.SetActive(true);
        }
        UI.Find(objStr + "/ImgIcon").GetComponent<Image>().sprite = Resources.Load(weaponIconStr, typeof(Sprite)) as Sprite;

        // The level-up badge is left untouched while the slot shows its lock or unlock overlay, so
        // gated slots never display it.
        if (!UI.Find(objStr + "/ImgLock").gameObject.activeSelf && !UI.Find(objStr + "/ImgUnlock").gameObject.activeSelf)
        {
            if (EnoughLevelUp(item["ID"].ToString()))
            {
                UI.Find(objStr + "/ImgLvUp").gameObject.SetActive(true);
                UI.Find(objStr + "/ImgLvUp").GetComponent<Animation>().Play();
            }
            else
            {
                UI.Find(objStr + "/ImgLvUp").gameObject.SetActive(false);
            }
        }

    }
    // 检查是否足够升级
    public bool EnoughLevelUp(string weaponId)
    {
        // Returns true when the weapon is below level 100 and the player can pay for its next
        // level. The cost row is keyed by the current level as a string, and Diamond is checked
        // before Coins, so a row with both uses only the diamond price. Example: at LV 3 with a
        // row holding Coins 500, 600 coins gives true; a row with neither key gives false.
        JsonData item = WeaponManager.Instance.allWeaponsDic[weaponId];
        var wpLvDataDic = WeaponManager.Instance.allWeaponLvDataDic[weaponId];
        int curLv = int.Parse(item["LV"].ToString());
        if (curLv >= 100)
        {
            return false;
        }
        var lvData = wpLvDataDic[curLv.ToString()];
        Debug.Log("dia:" + lvData.ToJson());
        if (lvData.ContainsKey("Diamond"))
        {
            Debug.Log("dia:" + lvData["Diamond"].ToString());
            return GameDataManager.Instance.Diamond >= int.Parse(lvData["Diamond"].ToString());
        }
        else if (lvData.ContainsKey("Coins"))
        {
            Debug.Log("coins:" + lvData["Coins"].ToJson());
            return GameDataManager.Instance.Coins >= int.Parse(lvData["Coins"].ToString());
        }
        return false;
    }
    /// <summary>
    /// Rotates the three buttons so slot i sits on pos1 at full scale and its neighbours sit on
    /// pos0 and pos2 at 0.8 scale. Moves are tweened over 0.5 seconds with DOTween, or set at once
    /// when isInit is true.
    /// </summary>
    private void runAction(int i, bool isInit = false)
    {
        // reverse compares the new slot with CurSelectIndex: it is true for the steps 0 to 1, 1 to
        // 2 and 2 to 0, and false for any other pair, including when nothing is selected yet.
        bool reverse = false;
        if (CurSelectIndex == 0)
        {
            if (i == 1)
            {
                reverse = true;
            }
            else
            {
                reverse = false;
            }
        }
        else if (CurSelectIndex == 1)
        {
            if (i == 2)
            {
                reverse = true;
            }
            else
            {
                reverse = false;
            }
        }
        else if (CurSelectIndex == 2)
        {
            if (i == 0)
            {
                reverse = true;
            }
            else
            {
                reverse = false;
            }
        }
        // prevSlot is the slot before i, wrapping 0 to 2. For i = 1: prevSlot = 0, placed at pos0.
        int prevSlot = i - 1 < 0 ? 2 : i - 1;
        // For i = 2 nextSlot wraps to 0; for i = 0 and 1 it is i + 1.
        int nextSlot = i + i > 2 ? 0 : i + 1;


        // Later siblings draw on top in the UI, and slot i always goes last so the focused button
        // covers the others. reverse only decides which neighbour is drawn second: prevSlot when
        // true, nextSlot otherwise.
        string slotStr = "BtnSlot";
        if (reverse)
        {

            transform.Find(slotStr + i).SetSiblingIndex(2);
            transform.Find(slotStr + prevSlot).SetSiblingIndex(1);
            transform.Find(slotStr + nextSlot).SetSiblingIndex(0);
        }
        else
        {
            transform.Find(slotStr + i).SetSiblingIndex(2);
            transform.Find(slotStr + prevSlot).SetSiblingIndex(0);
            transform.Find(slotStr + nextSlot).SetSiblingIndex(1);
        }
        if (isInit)
        {
            transform.Find(slotStr + i).position = pos1;
            transform.Find(slotStr + i).localScale = new Vector3(1, 1, 1);
            transform.Find(slotStr + prevSlot).position = pos0;
            transform.Find(slotStr + prevSlot).localScale = new Vector3(0.8f, 0.8f, 0.8f);
            transform.Find(slotStr + nextSlot).position = pos2;
            transform.Find(slotStr + nextSlot).localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        else
        {
            transform.Find(slotStr + i).DOMove(pos1, 0.5f);
            transform.Find(slotStr + i).DOScale(1, 0.5f);
            transform.Find(slotStr + prevSlot).DOMove(pos0, 0.5f);
            transform.Find(slotStr + prevSlot).DOScale(0.8f, 0.5f);
            transform.Find(slotStr + nextSlot).DOMove(pos2, 0.5f);
            transform.Find(slotStr + nextSlot).DOScale(0.8f, 0.5f);
        }

    }

    /// <summary>
    /// OK handler for the not-enough-diamonds box when a reward ad is available: closes the box,
    /// then shows the ad with argument 5.
    /// </summary>
    void ButtonMessageBoxOk()
    {
        ButtonMessageBoxCancel();
        if (AndroidFunc.Instance.HasRewardAd())
        {
            AndroidFunc.Instance.ShowRewardAd(5);
        }
    }
    /// <summary>
    /// Hides the shared message box; RefreshUnlockSecWeapon also calls it once a purchase succeeds.
    /// </summary>
    void ButtonMessageBoxCancel()
    {
        MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(false);
    }
    /// <summary>
    /// Captured once in Start and reused by every later runAction call.
    /// </summary>
    private Vector3 pos0;
    private Vector3 pos1;
    private Vector3 pos2;
    /// <summary>
    /// Handles a click on slot i. Gated slots return early, and a purchasable secondary slot is
    /// bought or explained instead of selected. Otherwise the slot is marked and saved as
    /// CurSelectWeaponType, and then it either toggles the weapon list in MainScene or equips its
    /// weapon elsewhere.
    /// </summary>
    public void ButtonSlotClick(int i)
    {
        if (i == 0 && MainWeaponIsLock)
        {
            return;
        }
        if (i == 2 && SecWeaponIsLock)
        {
            return;
        }
        //解锁副武器
        if (i == 2 && GameDataManager.Instance.Level >= 10 && !GameDataManager.Instance.SecondaryIsUnlock)
        {
            // A successful purchase spends 200 diamonds and returns without selecting the slot, so
            // a second click is needed to select it.
            if (200 <= GameDataManager.Instance.Diamond)
            {
                GameDataManager.Instance.SecondaryIsUnlock = true;
                CoinAndDiamondGroup.instance.RefreshDiamondData(200, "-");
                RefreshUnlockSecWeapon();
                return;
            }
            else
            {
                // Without enough diamonds the shared message box is shown instead, and the OK
                // button is offered only when a reward ad is available.
                if (AndroidFunc.Instance.HasRewardAd())
                {
                    MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(true);
                    MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextTitle").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1084");
                    MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextContent").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1085");
                    MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1086");
                    // Listeners are cleared before new ones are added so repeated clicks do not
                    // stack handlers on the shared buttons.
                    MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").GetComponent<Button>().onClick.RemoveAllListeners();
                    MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.RemoveAllListeners();
                    MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        ButtonMessageBoxOk();
                    });
                    MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        ButtonMessageBoxCancel();
                    });
                    MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").gameObject.SetActive(true);
                    MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").gameObject.SetActive(true);
                    return;
                }
                else
                {
                    MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(true);
                    MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextTitle").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1084");
                    MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextContent").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1087");
                    MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1086");
                    MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").GetComponent<Button>().onClick.RemoveAllListeners();
                    MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.RemoveAllListeners();
                    MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        ButtonMessageBoxCancel();
                    });


                    // OK stays hidden because there is no ad to offer; only Close is shown.
                    MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").gameObject.SetActive(false);
                    MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").gameObject.SetActive(true);
                    return;
                }
            }
        }

        Scene currentScene = SceneManager.GetActiveScene();
        // From here the slot is selected: the marker and saved weapon type change before the
        // scene-specific branch, so they are updated even when the MainScene branch deselects.
        closeSlotButtonSelectSign();
        transform.Find("BtnSlot" + i + "/ImgUsed").gameObject.SetActive(true);
        GameDataManager.Instance.CurSelectWeaponType = i;
        GameDataManager.Instance.SaveData();

        if (currentScene.name == "MainScene")
        {
            // Clicking the open slot again in MainScene clears the selection and hides the list,
            // and the buttons stay where they are.
            if (CurSelectIndex == i)
            {
                CurSelectIndex = -1;
                MainCanvas.transform.Find("GroupWeaponListNew").gameObject.SetActive(false);
            }
            else
            {
                // runAction reads the old CurSelectIndex to choose the draw order, so it must run
                // before the index is updated.
                runAction(i);
                CurSelectIndex = i;
                MainCanvas.transform.Find("GroupWeaponListNew").gameObject.SetActive(true);
                MainCanvas.transform.Find("GroupWeaponListNew").GetComponent<GroupWeaponList>().initScrollView(i);
            }

        }
        else
        {
            // Outside MainScene a repeat click on the current slot does nothing, so the weapon is
            // not changed again.
            if (CurSelectIndex == i)
            {
                return;
            }
            else
            {
                runAction(i);
                CurSelectIndex = i;
            }
            // Slot 0 maps to the main weapon, 1 to the pistol and any other index to the secondary
            // weapon.
            string weaponId;
            switch (i)
            {
                case 0:
                    weaponId = GameDataManager.Instance.MainWeaponId;
                    break;
                case 1:
                    weaponId = GameDataManager.Instance.PistolId;
                    break;
                default:
                    weaponId = GameDataManager.Instance.SecondaryWeaponId;
                    break;
            }

            // An active trial replaces the slot's weapon when its TryWeaponType equals this slot.
            if (WeaponManager.Instance.CanTryWeapon)
            {
                if (WeaponManager.Instance.TryWeaponType == i)
                {
                    weaponId = WeaponManager.Instance.TryWeaponId;
                }
            }

            Weapon.ChangeWeapon(weaponId);
        }
    }

    /// <summary>
    /// Resets the selection so the next click on any slot, the last one included, is handled as a
    /// new selection.
    /// </summary>
    public void ClearCurSelectIndex()
    {
        CurSelectIndex = -1;
    }
}
