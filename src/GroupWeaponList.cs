/*
 * Drives a weapon-selection screen made of two parts: a scroll list with one card per weapon of a
 * slot category, and a "GroupTwo" detail panel for the weapon that was picked. initScrollView
 * builds the cards from WeaponManager's JSON lists. ButtonItemClick equips or selects a card and
 * calls RefreshGroupTwoView to fill the panel. The upgrade, star-up and unlock handlers spend
 * currency through CoinAndDiamondGroup, write new values with
 * WeaponManager.ChangeWeaponPropertyData, then redraw the panel and the affected card through
 * RefreshScrollViewItem. Three fields are shared: the list category CurSelectGunStyle, the card
 * position CurSelectItemIndex and the panel's weapon id CurSelectGunId, so initScrollView must run
 * before any card click, and a card click before any panel button. Rewarded ads are requested with
 * codes 6, 7 and 8, and PanelVideoResult applies each one: trial access, a five-level upgrade, or
 * one more counted view toward an ad unlock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// MonoBehaviour on the weapon list panel; all its UI is reached by child path strings, so renaming
/// objects in the hierarchy silently breaks the lookups in every method below.
/// </summary>
public class GroupWeaponList : MonoBehaviour{

    /// <summary>
    /// Root canvas found by name in Awake; the slot button bar, the upgrade popup, the message box
    /// and this panel's own close animation are all reached through it by child path.
    /// </summary>
    private GameObject MainCanvas;
    /// <summary>
    /// Scroll view whose content holds one card per weapon; the card's child index equals the
    /// weapon's position in the list that built it, which CurSelectItemIndex and the click handler
    /// depend on.
    /// </summary>
    private ScrollRect rect;
    [SerializeField]
    public GameObject Item;
    /// <summary>
    /// Position of the current card: set by initScrollView for the equipped card and by
    /// ButtonItemClick for a clicked one, and read by RefreshScrollViewItem and the trial-ad result
    /// to find the card to redraw.
    /// </summary>
    private int CurSelectItemIndex;
    //枪枝分类 0:主武器1:副武器2:近战武器
    private int CurSelectGunStyle;
    // Start is called before the first frame update
    void Start(){
    }

    /// <summary>
    /// GameObject.Find only returns active objects, so "Canvas" and "GroupOne1/Scroll View" must be
    /// active when this component first wakes; both references are then cached for the life of the
    /// panel.
    /// </summary>
    private void Awake(){
        MainCanvas = GameObject.Find("Canvas");
        rect = GameObject.Find("GroupOne1/Scroll View").GetComponent<ScrollRect>();
    }

    /// <summary>
    /// 格式化{x}字符串
    /// </summary>
    /// <param name="str"></param>
    /// <param name="datas"></param>
    /// <returns></returns>
    private string FormatStr(string str, string datas){
        // Each character of datas fills the placeholder that matches its index: with str "Seen
        // {0}/{1}" and datas "35", "{0}" becomes "3" and "{1}" becomes "5", giving "Seen 3/5".
        // Placeholders that are not present are skipped.
        for (int i = 0; i < datas.Length; i++){
            int pos = str.IndexOf("{" + i + "}");
            if (pos != -1){
                // The cut skips three characters, the length of a one-digit placeholder such as
                // "{1}", and only the first occurrence of each placeholder is replaced.
                str = str.Substring(0, pos) + datas[i].ToString() + str.Substring(pos + 3);
            }
        }
        return str;
    }

    /// <summary>
    /// 初始化zuoScrollView列表数据
    /// </summary>
    /// <param name="SlotLimit">0:主武器1:副武器2:近战武器</param>
    public void initScrollView(int SlotLimit){
        // Remembered so that later equip actions know whether to write MainWeaponId, PistolId or
        // SecondaryWeaponId in GameDataManager.
        CurSelectGunStyle = SlotLimit;
        ArrayList ItemList = new ArrayList();
        // This local shadows the CurSelectGunId field, so building the list never changes the
        // weapon the detail panel refers to; here it only decides which card is drawn as the
        // equipped one.
        string CurSelectGunId ="";
        // Each category takes its card list and its saved equipped id from the managers. When a
        // trial is active for this same category, the trial weapon is marked as current instead. A
        // SlotLimit matching none of the three leaves ItemList empty but not null, so the old
        // cards are still cleared and no new ones are built.
        if (SlotLimit == WeaponCategory.MainWeapons){
            ItemList = WeaponManager.Instance.MainWeapons;
            CurSelectGunId = GameDataManager.Instance.MainWeaponId.ToString();
            if (WeaponManager.Instance.CanTryWeapon&& WeaponManager.Instance.TryWeaponType==SlotLimit) CurSelectGunId = WeaponManager.Instance.TryWeaponId;
        }
        else if (SlotLimit == WeaponCategory.Pistols){
            ItemList = WeaponManager.Instance.Pistols;
            CurSelectGunId = GameDataManager.Instance.PistolId.ToString();
            if (WeaponManager.Instance.CanTryWeapon && WeaponManager.Instance.TryWeaponType == SlotLimit) CurSelectGunId = WeaponManager.Instance.TryWeaponId;
        }
        else if (SlotLimit == WeaponCategory.SecondaryWeapons){
            ItemList = WeaponManager.Instance.SecondaryWeapons;
            CurSelectGunId = GameDataManager.Instance.SecondaryWeaponId.ToString();
            if (WeaponManager.Instance.CanTryWeapon && WeaponManager.Instance.TryWeaponType == SlotLimit)  CurSelectGunId = WeaponManager.Instance.TryWeaponId;
        }

        // Only a category list that the manager returns as null stops here, before the old cards
        // are removed.
        if (ItemList == null){
            Debug.Log("err");
            return;
        }

        //清空列表信息
        for (int i = 0; i < rect.content.childCount; i++){
            Destroy(rect.content.GetChild(i).gameObject);
        }

        //根据列表循环创建
        for (int i = 0; i < ItemList.Count; i++){
            // Each entry is a weapon's JSON record; ID, Unlock, LV, Name and CNName are read
            // without a key check, so every record needs them.
            JsonData itemData = (JsonData) ItemList[i];
            string id = itemData["ID"].ToString();
            GameObject go = Instantiate(Item);
            // Assigning parent this way keeps the world scale, so the local scale is reset to one
            // afterward to fit the grid cell.
            go.transform.parent = rect.content.transform;
            go.transform.localScale = new Vector3(1, 1, 1);

            // All card sections start hidden, and each branch below turns on only the ones that
            // fit the weapon's state.
            for (int k = 0; k < go.transform.childCount; k++) {
                go.transform.GetChild(k).gameObject.SetActive(false);
            }
            // Only the exact text "true" counts as owned; any other value leads to the locked
            // layout.
            bool UnLock= itemData["Unlock"].ToString().Equals("true");

            go.transform.Find("ImgBG").gameObject.SetActive(true);
            go.transform.Find("GunInfo").gameObject.SetActive(true);
            #region 判断枪械等级
            string GradePath="";
            string GradeName="";
            Color colorBg;
            Color colorOutline;

            // Grade picks the badge sprite, its caption and the two tint colours; a missing or
            // unrecognised grade falls back to the third style. English uses the base sprite path
            // and every other language appends "_CN".
            if (itemData.ContainsKey("Grade") && itemData["Grade"].ToString().Equals("Rare")){
                GradeName = LanguageManager.Instance.GetStringForId("1009");
                GradePath = "uiassets/weaponlistpanelnew/icon16";
                GradePath = GameDataManager.Instance.LanguageSelect==LanguageType.EN?GradePath:GradePath+"_CN";
                // Colours are written as 0 to 255 channel values divided by 255, because
                // UnityEngine.Color takes components from 0 to 1.
                colorBg = new Color(132f / 255, 213f / 255, 245f / 255);
                colorOutline = new Color(141f / 255, 254f / 255, 1);
            }
            else if (itemData.ContainsKey("Grade") && itemData["Grade"].ToString().Equals("Epic")){
                GradeName = LanguageManager.Instance.GetStringForId("1010");
                GradePath = "uiassets/weaponlistpanelnew/icon05";
                GradePath = GameDataManager.Instance.LanguageSelect == LanguageType.EN ? GradePath : GradePath + "_CN";
                colorBg = new Color(164f / 255, 108f / 255, 181f / 255);
                colorOutline = new Color(245f / 255, 217f / 255, 254f / 255);
            }
            else {
                GradeName = LanguageManager.Instance.GetStringForId("1011");
                GradePath = "uiassets/weaponlistpanelnew/icon07";
                GradePath = GameDataManager.Instance.LanguageSelect == LanguageType.EN ? GradePath : GradePath + "_CN";
                colorBg = new Color(64f / 255, 167f / 255, 81f / 255);
                colorOutline = new Color(110f / 255, 246f / 255, 73f / 255);
            }
            go.transform.Find("GunInfo/Grade").GetComponent<Image>().sprite = Resources.Load(GradePath, typeof(Sprite)) as Sprite;
            go.transform.Find("GunInfo/Grade/Text").GetComponent<Text>().text = GradeName;
            // Gun art is loaded by weapon id from uiassets/weapons, with a matching "_OutLine"
            // sprite for the outline layer that gets the grade tint.
            go.transform.Find("GunInfo/GunBg/Gun").GetComponent<Image>().sprite= Resources.Load("uiassets/weapons/"+ id, typeof(Sprite)) as Sprite;
            go.transform.Find("GunInfo/GunBg/GunOutLine").GetComponent<Image>().sprite= Resources.Load("uiassets/weapons/"+ id+"_OutLine", typeof(Sprite)) as Sprite;
            go.transform.Find("GunInfo/AniGunBg").GetComponent<Image>().color = colorBg;
            go.transform.Find("GunInfo/GunBg/GunOutLine").GetComponent<Image>().color = colorOutline;

            // The equipped badge art also depends on the language; it is assigned here but only
            // shown later, when the card is the current one.
            string HasEquippedPath = GameDataManager.Instance.LanguageSelect==LanguageType.EN?"uiassets/weaponlistpanelnew/yizhuangbei":"uiassets/weaponlistpanelnew/yizhuangbei_CN";
            go.transform.Find("ImgEquipped").GetComponent<Image>().sprite = Resources.Load(HasEquippedPath, typeof(Sprite)) as Sprite;
            #endregion
            // Parsed before the branches because the trial branch overrides it to 100 and the star
            // thresholds below read it in every case.
            int Level = int.Parse(itemData["LV"].ToString());
            go.transform.Find("GunInfo/Stars").gameObject.SetActive(true);
            // Every star is turned off first so a template never shows stars left over from its
            // prefab state.
            for (int star = 0; star < go.transform.Find("GunInfo/Stars").childCount; star++) {
                go.transform.Find("GunInfo/Stars").GetChild(star).gameObject.SetActive(false);
            }

            // Set only by the LevelAndMoney branch; it swaps the locked card's cost panel for the
            // ready-to-unlock panel.
            bool canUnlock = false;
            // The trial weapon is matched by id whether or not the trial has been granted. It is
            // always drawn at level 100 with the trial group; the grant flag only switches the
            // caption text and shows ImgCanTrial.
            if (id.Equals(WeaponManager.Instance.TryWeaponId)) {
                Level = 100;
                go.transform.Find("ImgTrialNow").gameObject.SetActive(true);

                go.transform.Find("GroupTrial").gameObject.SetActive(true);
                // Name text follows the language: CNName for Chinese, Name for any other language.
                go.transform.Find("GroupTrial/Name").gameObject.GetComponent<Text>().text = LanguageType.CN == GameDataManager.Instance.LanguageSelect ? itemData["CNName"].ToString() : itemData["Name"].ToString();
                go.transform.Find("GroupTrial/Level").gameObject.GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1012") + Level;
                go.transform.Find("GroupTrial/CanTry").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1014");
                go.transform.Find("GroupTrial/ImgMaxLevelFreeTrial/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1044");
                if (WeaponManager.Instance.CanTryWeapon) {
                    go.transform.Find("ImgCanTrial").gameObject.SetActive(true);
                    go.transform.Find("GroupTrial/CanTry").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1015");
                }
            }
            else if (UnLock){
                // Owned cards show name, level and an owned caption; the locked group is hidden
                // explicitly.
                go.transform.Find("GroupNoUnlocked").gameObject.SetActive(false);
                go.transform.Find("GroupOwnedInfo").gameObject.SetActive(true);
                go.transform.Find("GroupOwnedInfo/Name").gameObject.GetComponent<Text>().text = LanguageType.CN == GameDataManager.Instance.LanguageSelect ? itemData["CNName"].ToString() : itemData["Name"].ToString();
                go.transform.Find("GroupOwnedInfo/Level").gameObject.GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1012") + Level;
                go.transform.Find("GroupOwnedInfo/HaveText").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1013");

            }
            else{
                // Locked cards hide the whole star row, though the star children are still toggled
                // below.
                go.transform.Find("GunInfo/Stars").gameObject.SetActive(false);
                // A locked record without UnlockType only logs, leaving the bare locked group with
                // nothing filled in.
                if (itemData.ContainsKey("UnlockType")){
                    go.transform.Find("GroupNoUnlocked/Name").gameObject.GetComponent<Text>().text = LanguageType.CN == GameDataManager.Instance.LanguageSelect ? itemData["CNName"].ToString() : itemData["Name"].ToString();
                    go.transform.Find("GroupNoUnlocked/TobeUnlock/Tip").gameObject.GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1089");
                    go.transform.Find("GroupNoUnlocked/TobeUnlock/MoneyInfo").gameObject.SetActive(false);
                    
                    go.transform.Find("GroupNoUnlocked/TobeUnlock/Text").gameObject.SetActive(true);

                    string UnlockType = itemData["UnlockType"].ToString();

                    // LoginReward shows a localised description and the lock icon; no cost or
                    // level test is made, so canUnlock stays false.
                    if (UnlockType.Equals("LoginReward")){
                        string desc = LanguageType.CN == GameDataManager.Instance.LanguageSelect
                            ? itemData["UnlockDescCN"].ToString()
                            : itemData["UnlockDesc"].ToString();
                        go.transform.Find("GroupNoUnlocked/TobeUnlock/SignImg").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/lock", typeof(Sprite)) as Sprite;
                        go.transform.Find("GroupNoUnlocked/TobeUnlock/Text").GetComponent<Text>().text = desc;
                    }else if (UnlockType.Equals("LevelAndMoney")){
                        // UnlockLevel must parse as an integer; its raw value is also appended to
                        // the captions below.
                        int lvl = int.Parse(itemData["UnlockLevel"].ToString());
                        go.transform.Find("GroupNoUnlocked/TobeUnlock/MoneyInfo").gameObject.SetActive(true);
                        go.transform.Find("GroupNoUnlocked/TobeUnlock/Text").gameObject.SetActive(false);
                        go.transform.Find("GroupNoUnlocked/TobeUnlock/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1016") + itemData["UnlockLevel"];
                        go.transform.Find("GroupNoUnlocked/TobeUnlock/MoneyInfo/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1016") + itemData["UnlockLevel"];
                        go.transform.Find("GroupNoUnlocked/CanUnlockInfo/Info").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1016") + itemData["UnlockLevel"];
                        go.transform.Find("GroupNoUnlocked/CanUnlockInfo/CanUnlockText").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1093");

                        // Diamond is tested before Coins, so a record that has both is priced and
                        // tested in diamonds.
                        if (itemData.ContainsKey("Diamond")){
                            go.transform.Find("GroupNoUnlocked/TobeUnlock/SignImg").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/lock", typeof(Sprite)) as Sprite;
                            go.transform.Find("GroupNoUnlocked/TobeUnlock/MoneyInfo/MoneySign").GetComponent<Image>().sprite=Resources.Load("uiassets/main/dimond_icon", typeof(Sprite)) as Sprite;
                            go.transform.Find("GroupNoUnlocked/TobeUnlock/MoneyInfo/Num").GetComponent<Text>().text = itemData["Diamond"].ToString();
                            go.transform.Find("GroupNoUnlocked/CanUnlockInfo/MoneySign").GetComponent<Image>().sprite=Resources.Load("uiassets/main/dimond_icon", typeof(Sprite)) as Sprite;
                            go.transform.Find("GroupNoUnlocked/CanUnlockInfo/Num").GetComponent<Text>().text = itemData["Diamond"].ToString();
                            
                            canUnlock = lvl <= GameDataManager.Instance.Level &&
                                     int.Parse(itemData["Diamond"].ToString()) <= GameDataManager.Instance.Diamond;

                        }
                        else if (itemData.ContainsKey("Coins")){
                            go.transform.Find("GroupNoUnlocked/TobeUnlock/SignImg").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/lock", typeof(Sprite)) as Sprite;
                            go.transform.Find("GroupNoUnlocked/TobeUnlock/MoneyInfo/MoneySign").GetComponent<Image>().sprite=Resources.Load("uiassets/main/coin_icon", typeof(Sprite)) as Sprite;
                            go.transform.Find("GroupNoUnlocked/TobeUnlock/MoneyInfo/Num").GetComponent<Text>().text = itemData["Coins"].ToString();
                            go.transform.Find("GroupNoUnlocked/CanUnlockInfo/MoneySign").GetComponent<Image>().sprite=Resources.Load("uiassets/main/coin_icon", typeof(Sprite)) as Sprite;
                            go.transform.Find("GroupNoUnlocked/CanUnlockInfo/Num").GetComponent<Text>().text = itemData["Coins"].ToString();
                            canUnlock = lvl <= GameDataManager.Instance.Level &&
                                     int.Parse(itemData["Coins"].ToString()) <= GameDataManager.Instance.Coins;
                        }
                    }else if (UnlockType.Equals("ADTimes")){
                        string desc = LanguageType.CN == GameDataManager.Instance.LanguageSelect
                            ? itemData["UnlockDescCN"].ToString()
                            : itemData["UnlockDesc"].ToString();
                        string times = itemData["UnlockADTimes"].ToString();
                        // Concatenated rather than added: CurAdTimes "2" and UnlockADTimes "5"
                        // give "25", which FormatStr splits back into "{0}" = 2 and "{1}" = 5.
                        // This relies on each count being one digit.
                        string curData = itemData["CurAdTimes"].ToString()+times;

                        string descData = FormatStr(desc, curData);
                        go.transform.Find("GroupNoUnlocked/TobeUnlock/SignImg").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/lock", typeof(Sprite)) as Sprite;
                        // The locked caption joins the required-level text, the UnlockLevel value,
                        // a fixed run of spaces and the filled-in view description.
                        go.transform.Find("GroupNoUnlocked/TobeUnlock/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1016")+itemData["UnlockLevel"]+"      "+descData;
                    }
                }
                else{
                    Debug.Log("unlockType null ");
                }

                // Only one of the two lower panels is visible: the cost panel while the weapon
                // cannot yet be bought, the ready panel once it can. GroupNoUnlocked is always on
                // in this branch because UnLock is false here.
                go.transform.Find("GroupNoUnlocked/TobeUnlock").gameObject.SetActive(!canUnlock);
                go.transform.Find("GroupNoUnlocked").gameObject.SetActive(!UnLock);
                go.transform.Find("GroupNoUnlocked/CanUnlockInfo").gameObject.SetActive(canUnlock);
            }
            // Stars follow fixed level thresholds of above 0, 5, 15, 30 and 60. For example level
            // 20 lights three stars and level 100 lights all five.
            go.transform.Find("GunInfo/Stars").GetChild(0).gameObject.SetActive(Level > 0);
            go.transform.Find("GunInfo/Stars").GetChild(1).gameObject.SetActive(Level > 5);
            go.transform.Find("GunInfo/Stars").GetChild(2).gameObject.SetActive(Level > 15);
            go.transform.Find("GunInfo/Stars").GetChild(3).gameObject.SetActive(Level > 30);
            go.transform.Find("GunInfo/Stars").GetChild(4).gameObject.SetActive(Level > 60);
            #region 是否显示小房子和选择框
            // A card is current when its id equals the equipped id chosen above, or the trial id
            // when a trial for this category is active; it gets the used, selected and equipped
            // marks and its background animation.
            bool isCur = itemData["ID"].ToString().Equals(CurSelectGunId);
            go.transform.Find("ImgUsed").gameObject.SetActive(isCur);
            go.transform.Find("ImgSelected").gameObject.SetActive(isCur);
            go.transform.Find("ImgEquipped").gameObject.SetActive(isCur);
            if (isCur){
                go.transform.Find("GunInfo/AniGunBg").GetComponent<Animation>().Play();
                // If no card matches, CurSelectItemIndex keeps whatever value it had before this
                // call, and the scroll below uses that value.
                CurSelectItemIndex = i;
            }
            // The level-up hint appears only on owned cards whose next upgrade the player can
            // already pay for.
            if (UnLock && EnoughLevelUp(id)) {
                go.transform.Find("ImgLvUp").gameObject.SetActive(true);
            }
            else {
                go.transform.Find("ImgLvUp").gameObject.SetActive(false);
            }
            #endregion

            // The for-loop variable is shared by every iteration, so the lambda captures this
            // per-iteration copy; capturing i directly would pass the final count to every click.
            // id is declared inside the loop and needs no copy.
            int index = i;
            // A click passes the card's position and id to ButtonItemClick, which relies on that
            // position matching the card's child index in the content.
            go.GetComponent<Button>().onClick.AddListener( () =>{ButtonItemClick(index,id);});
            go.SetActive(true);
        }

        // Scrolls so the current card's row sits at the top. Cards are laid out two per row, so
        // the row is index / 2, times cell height plus row spacing. For example index 5 with cells
        // 200 high and spacing 10 gives 2 * 210 = 420.
        float admitemsposy = Mathf.Floor(CurSelectItemIndex / 2) * (rect.content.GetChild(0).GetComponent<RectTransform>().rect.height + rect.content.GetComponent<GridLayoutGroup>().spacing.y);
        // This is the furthest the content is allowed to scroll: half the item count in cell
        // heights, plus the gaps between those rows. For example, 8 items 200 high with spacing
        // 10 give 800 + 3 * 10 = 830. The old rows are still children until the end of the frame.
        float maxheight = rect.content.GetChild(0).GetComponent<RectTransform>().rect.height * ItemList.Count / 2 + (ItemList.Count / 2-1)* rect.content.GetComponent<GridLayoutGroup>().spacing.y;

        // Clamped so the content never scrolls past the last row.
        if (admitemsposy > maxheight) admitemsposy = maxheight;

        // DOTween animates the content's anchored y over 0.1 seconds instead of jumping to it.
        rect.content.DOAnchorPosY(admitemsposy, 0.1f);
    }

    //判断装备是否满足升级条件
    public bool EnoughLevelUp(string weaponId){
        // Reads the weapon's saved record and its per-level table, whose keys are level numbers
        // written as text.
        JsonData weaponData = WeaponManager.Instance.allWeaponsDic[weaponId];
        Dictionary<string, JsonData> weaponLvData = WeaponManager.Instance.allWeaponLvDataDic[weaponId];

        int curLv = int.Parse(weaponData["LV"].ToString());
        
        // Level 100 is the cap, and the trial weapon is never upgraded here, so both return false
        // before any cost lookup.
        if (curLv >= 100) return false;
        if (weaponId.Equals(WeaponManager.Instance.TryWeaponId)) return false;

        // The cost of going up from the current level sits in that level's row: at LV 12 the row
        // "12" is read, and a Coins value of 300 against a balance of 450 returns true. The table
        // needs a row for every level below 100.
        JsonData curLvData = weaponLvData[curLv.ToString()];
        Debug.Log("dia:"+curLvData.ToJson());
        // Diamond is tested before Coins; a row with neither key returns false.
        if (curLvData.ContainsKey("Diamond")){
            Debug.Log("dia:"+curLvData["Diamond"].ToString());
            return GameDataManager.Instance.Diamond >= int.Parse(curLvData["Diamond"].ToString());
        }else if (curLvData.ContainsKey("Coins")){
            Debug.Log("coins:"+curLvData["Coins"].ToJson());
            return GameDataManager.Instance.Coins >= int.Parse(curLvData["Coins"].ToString());
        }

        return false;
    }

    /// <summary>
    /// 刷新ScrollView信息
    /// </summary>
    /// <param name="Unlock"></param>
    public void RefreshScrollViewItem(bool Unlock=false){
        // Redraws only the card at CurSelectItemIndex, using the detail panel's CurSelectGunId
        // field, so both must already point at the same weapon; ButtonItemClick sets the index and
        // RefreshGroupTwoView sets the id.
        JsonData weaponData = WeaponManager.Instance.allWeaponsDic[CurSelectGunId];
        Transform trans = rect.content.GetChild(CurSelectItemIndex);
        string id = CurSelectGunId;
        // Read again from the manager so a just-written Unlock or LV value shows on the card.
        bool UnLock = weaponData["Unlock"].ToString().Equals("true");
        
        // The level-up hint is recomputed because an upgrade or purchase changes both the level
        // and the balance.
        if (UnLock  && EnoughLevelUp(id)) {
            trans.Find("ImgLvUp").gameObject.SetActive(true);
        }
        else {
            trans.Find("ImgLvUp").gameObject.SetActive(false);
        }
        // Same grade rules as initScrollView, but the tint colours are not reapplied here.
        string GradePath="";
        string GradeName="";

        if (weaponData.ContainsKey("Grade") && weaponData["Grade"].ToString().Equals("Rare")){
            GradeName = LanguageManager.Instance.GetStringForId("1009");
            GradePath = "uiassets/weaponlistpanelnew/icon16";
            GradePath = GameDataManager.Instance.LanguageSelect==LanguageType.EN?GradePath:GradePath+"_CN";
        }
        else if (weaponData.ContainsKey("Grade") && weaponData["Grade"].ToString().Equals("Epic")){
            GradeName = LanguageManager.Instance.GetStringForId("1010");
            GradePath = "uiassets/weaponlistpanelnew/icon05";
            GradePath = GameDataManager.Instance.LanguageSelect == LanguageType.EN ? GradePath : GradePath + "_CN";
        }
        else {
            GradeName = LanguageManager.Instance.GetStringForId("1011");
            GradePath = "uiassets/weaponlistpanelnew/icon07";
            GradePath = GameDataManager.Instance.LanguageSelect == LanguageType.EN ? GradePath : GradePath + "_CN";
        }
        trans.Find("ImgBG").gameObject.SetActive(true);
        trans.Find("GunInfo").gameObject.SetActive(true);
        trans.Find("GunInfo/Grade").gameObject.GetComponent<Image>().sprite = Resources.Load(GradePath, typeof(Sprite)) as Sprite;
        trans.Find("GunInfo/Grade/Text").gameObject.GetComponent<Text>().text = GradeName;
        trans.Find("GunInfo/GunBg/Gun").gameObject.GetComponent<Image>().sprite= Resources.Load("uiassets/weapons/"+ id, typeof(Sprite)) as Sprite;
        trans.Find("GunInfo/GunBg/GunOutLine").gameObject.GetComponent<Image>().sprite= Resources.Load("uiassets/weapons/"+ id+"_OutLine", typeof(Sprite)) as Sprite;

        // Trial weapons again count as level 100; otherwise the stored LV is used.
        int Level = id.Equals(WeaponManager.Instance.TryWeaponId) ? 100 : int.Parse(weaponData["LV"].ToString());
        trans.Find("GunInfo/Stars").gameObject.SetActive(true);
        for (int star = 0; star < trans.Find("GunInfo/Stars").childCount; star++) {
            trans.Find("GunInfo/Stars").GetChild(star).gameObject.SetActive(false);
        }
        trans.Find("GunInfo/Stars").GetChild(0).gameObject.SetActive(Level > 0);
        trans.Find("GunInfo/Stars").GetChild(1).gameObject.SetActive(Level > 5);
        trans.Find("GunInfo/Stars").GetChild(2).gameObject.SetActive(Level > 15);
        trans.Find("GunInfo/Stars").GetChild(3).gameObject.SetActive(Level > 30);
        trans.Find("GunInfo/Stars").GetChild(4).gameObject.SetActive(Level > 60);
        // Branches mirror initScrollView: trial, owned, or locked with one of the three unlock
        // types.
        bool canUnlock = false;
        if (id.Equals(WeaponManager.Instance.TryWeaponId)) {
            trans.Find("ImgTrialNow").gameObject.SetActive(true);
            trans.Find("GroupTrial").gameObject.SetActive(true);
            trans.Find("GroupTrial/Name").gameObject.GetComponent<Text>().text = LanguageType.CN == GameDataManager.Instance.LanguageSelect ? weaponData["CNName"].ToString() : weaponData["Name"].ToString();
            trans.Find("GroupTrial/Level").gameObject.GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1012") + Level;
            trans.Find("GroupTrial/CanTry").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1014");
            trans.Find("GroupTrial/ImgMaxLevelFreeTrial/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1044");

            if (WeaponManager.Instance.CanTryWeapon) {
                trans.Find("ImgCanTrial").gameObject.SetActive(true);
                
                trans.Find("GroupTrial/CanTry").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1015");
            }
        }
        else if (UnLock){
            trans.Find("GroupNoUnlocked").gameObject.SetActive(false);
            trans.Find("GroupOwnedInfo").gameObject.SetActive(true);
            trans.Find("GroupOwnedInfo/Name").gameObject.GetComponent<Text>().text = LanguageType.CN == GameDataManager.Instance.LanguageSelect ? weaponData["CNName"].ToString() : weaponData["Name"].ToString();
            trans.Find("GroupOwnedInfo/Level").gameObject.GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1012") + Level;
            trans.Find("GroupOwnedInfo/HaveText").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1013");

        }
        else{
            trans.Find("GunInfo/Stars").gameObject.SetActive(false);
            if (weaponData.ContainsKey("UnlockType")){
                trans.Find("GroupNoUnlocked/Name").gameObject.GetComponent<Text>().text = LanguageType.CN == GameDataManager.Instance.LanguageSelect ? weaponData["CNName"].ToString() : weaponData["Name"].ToString();
                trans.Find("GroupNoUnlocked/TobeUnlock/Tip").gameObject.GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1089");
                trans.Find("GroupNoUnlocked/TobeUnlock/MoneyInfo").gameObject.SetActive(false);
                trans.Find("GroupNoUnlocked/TobeUnlock/Name").gameObject.GetComponent<Text>().text = LanguageType.CN == GameDataManager.Instance.LanguageSelect ? weaponData["CNName"].ToString() : weaponData["Name"].ToString();

                string UnlockType = weaponData["UnlockType"].ToString();
                if (UnlockType.Equals("LoginReward")){
                    string desc = LanguageType.CN == GameDataManager.Instance.LanguageSelect
                        ? weaponData["UnlockDescCN"].ToString()
                        : weaponData["UnlockDesc"].ToString();
                    trans.Find("GroupNoUnlocked/TobeUnlock/SignImg").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/lock", typeof(Sprite)) as Sprite;
                    trans.Find("GroupNoUnlocked/TobeUnlock/Text").GetComponent<Text>().text = desc;
                }else if (UnlockType.Equals("LevelAndMoney")){
                    int lvl = int.Parse(weaponData["UnlockLevel"].ToString());
                    trans.Find("GroupNoUnlocked/TobeUnlock/MoneyInfo").gameObject.SetActive(true);
                    trans.Find("GroupNoUnlocked/TobeUnlock/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1016") + weaponData["UnlockLevel"];
                    trans.Find("GroupNoUnlocked/CanUnlockInfo/Info").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1016") + weaponData["UnlockLevel"];
                    trans.Find("GroupNoUnlocked/CanUnlockInfo/CanUnlockText").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1093");
                    if (weaponData.ContainsKey("Diamond")){
                        trans.Find("GroupNoUnlocked/TobeUnlock/SignImg").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/lock", typeof(Sprite)) as Sprite;
                        trans.Find("GroupNoUnlocked/TobeUnlock/MoneyInfo/MoneySign").GetComponent<Image>().sprite=Resources.Load("uiassets/main/dimond_icon", typeof(Sprite)) as Sprite;
                        trans.Find("GroupNoUnlocked/TobeUnlock/MoneyInfo/Num").GetComponent<Text>().text = weaponData["Diamond"].ToString();
                        trans.Find("GroupNoUnlocked/CanUnlockInfo/MoneySign").GetComponent<Image>().sprite=Resources.Load("uiassets/main/dimond_icon", typeof(Sprite)) as Sprite;
                        trans.Find("GroupNoUnlocked/CanUnlockInfo/Num").GetComponent<Text>().text = weaponData["Diamond"].ToString();
                        
                        canUnlock = lvl <= GameDataManager.Instance.Level &&
                                 int.Parse(weaponData["Diamond"].ToString()) <= GameDataManager.Instance.Diamond;

                    }
                    else if (weaponData.ContainsKey("Coins")){
                        trans.Find("GroupNoUnlocked/TobeUnlock/SignImg").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/lock", typeof(Sprite)) as Sprite;
                        trans.Find("GroupNoUnlocked/TobeUnlock/MoneyInfo/MoneySign").GetComponent<Image>().sprite=Resources.Load("uiassets/main/coin_icon", typeof(Sprite)) as Sprite;
                        trans.Find("GroupNoUnlocked/TobeUnlock/MoneyInfo/Num").GetComponent<Text>().text = weaponData["Coins"].ToString();
                        trans.Find("GroupNoUnlocked/CanUnlockInfo/MoneySign").GetComponent<Image>().sprite=Resources.Load("uiassets/main/coin_icon", typeof(Sprite)) as Sprite;
                        trans.Find("GroupNoUnlocked/CanUnlockInfo/Num").GetComponent<Text>().text = weaponData["Coins"].ToString();
                        canUnlock = lvl <= GameDataManager.Instance.Level &&
                                 int.Parse(weaponData["Coins"].ToString()) <= GameDataManager.Instance.Coins;
                    }
                }else if (UnlockType.Equals("ADTimes")){
                    string desc = LanguageType.CN == GameDataManager.Instance.LanguageSelect
                        ? weaponData["UnlockDescCN"].ToString()
                        : weaponData["UnlockDesc"].ToString();
                    string times = weaponData["UnlockADTimes"].ToString();
                    string curData = weaponData["CurAdTimes"].ToString()+times;

                    string descData = FormatStr(desc, curData);
                    
                    trans.Find("GroupNoUnlocked/TobeUnlock/SignImg").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/lock", typeof(Sprite)) as Sprite;
                    trans.Find("GroupNoUnlocked/TobeUnlock/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1016")+weaponData["UnlockLevel"]+"      "+descData;
                }
            }
            else{
                Debug.Log("unlockType null ");
            }

            // Same panel swap as at build time: cost panel while unaffordable, ready panel once
            // affordable.
            trans.Find("GroupNoUnlocked/TobeUnlock").gameObject.SetActive(!canUnlock);
            trans.Find("GroupNoUnlocked").gameObject.SetActive(!UnLock);
            trans.Find("GroupNoUnlocked/CanUnlockInfo").gameObject.SetActive(canUnlock);
        }
        // With Unlock true the weapon is also equipped: every card loses its used and equipped
        // marks and animation, the id is saved for the list's category, this card gets the marks
        // back, and the slot bar is told the new gun.
        if (Unlock){
            for (int i = 0; i < rect.content.childCount; i++){
                rect.content.GetChild(i).Find("ImgUsed").gameObject.SetActive(false);
                rect.content.GetChild(i).Find("ImgEquipped").gameObject.SetActive(false);
                rect.content.GetChild(i).Find("GunInfo/AniGunBg").GetComponent<Animation>().Stop();
            }
            // A category outside the three known values saves nothing but still moves the marks
            // and updates the slot bar.
            if (CurSelectGunStyle == WeaponCategory.MainWeapons){
                GameDataManager.Instance.MainWeaponId = CurSelectGunId;
            }else if(CurSelectGunStyle == WeaponCategory.Pistols){
                GameDataManager.Instance.PistolId = CurSelectGunId;
            }else if(CurSelectGunStyle == WeaponCategory.SecondaryWeapons){
                GameDataManager.Instance.SecondaryWeaponId = CurSelectGunId;
            }
            trans.Find("ImgUsed").gameObject.SetActive(true);
            trans.Find("ImgEquipped").gameObject.SetActive(true);
            trans.Find("GunInfo/AniGunBg").GetComponent<Animation>().Play();
            MainCanvas.transform.Find("SlotButtons").GetComponent<SlotButtons>().RefreshSlotButtonGun(CurSelectGunId);
        }
    }
    
    /// <summary>
    /// Id of the weapon shown in the detail panel. Only RefreshGroupTwoView sets it and
    /// ButtonGroupTwoCloseClick clears it; the upgrade, unlock and ad handlers all act on it.
    /// </summary>
    private string CurSelectGunId= "";
    /// <summary>
    /// Fills the detail panel for one weapon: art, grade, name, level, ammo, star progress, one row
    /// per attribute present at the current level, and the action buttons that fit its state.
    /// Storing the id first makes this weapon the target of every later panel button.
    /// </summary>
    private void RefreshGroupTwoView(string weaponId){
        CurSelectGunId = weaponId;
        JsonData weaponData = WeaponManager.Instance.allWeaponsDic[weaponId];
        // The level table needs rows for the current level, for the next level while below 100,
        // for level 100 and, for Reload, level 1, since attribute gains and bar fills read all of
        // them.
        Dictionary<string, JsonData> weaponLvData = WeaponManager.Instance.allWeaponLvDataDic[weaponId];
        
        string iconPath = "uiassets/weapons/"+weaponData["ID"];
        string outlineIconPath = "uiassets/weapons/"+weaponData["ID"]+"_OutLine";

        string gradePath="";

        Color colorBg;
        Color colorOutline;
        // Same grade styling as the list cards, applied to the panel's icon background and
        // outline.
        if (weaponData.ContainsKey("Grade") && weaponData["Grade"].Equals("Rare")){
            gradePath = "uiassets/weaponlistpanelnew/icon16";
            gradePath = GameDataManager.Instance.LanguageSelect==LanguageType.EN?gradePath:gradePath+"_CN";
            colorBg = new Color(132f / 255, 213f / 255, 245f / 255);
            colorOutline = new Color(141f / 255, 254f / 255, 1);

        }else if (weaponData.ContainsKey("Grade") && weaponData["Grade"].Equals("Epic")){
            gradePath = "uiassets/weaponlistpanelnew/icon05";
            gradePath = GameDataManager.Instance.LanguageSelect == LanguageType.EN ? gradePath : gradePath + "_CN";
            colorBg = new Color(164f / 255, 108f / 255, 181f / 255);
            colorOutline = new Color(245f / 255, 217f / 255, 254f / 255);
        }else{
            gradePath = "uiassets/weaponlistpanelnew/icon07";
            gradePath = GameDataManager.Instance.LanguageSelect == LanguageType.EN ? gradePath : gradePath + "_CN";
            colorBg = new Color(64f / 255, 167f / 255, 81f / 255);
            colorOutline = new Color(110f / 255, 246f / 255, 73f / 255);
        }
        
        // All lookups below are relative to the GroupTwo child of this panel.
        var trans = transform.Find("GroupTwo");
        
        // Button captions are localised again on every refresh, so a language change shows without
        // rebuilding the panel.
        trans.Find("ImgFreeTrial/TextTrial").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1044");
        trans.Find("BtnUpgrade/TextUpgrade").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1043");
        trans.Find("BtnUnlock/TextUnlock").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1045");
        trans.Find("BtnUnlockNow/TextUpgradeMoney").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1046");
        trans.Find("GroupCantUnlock/TextUnlock").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1039");
        // The star-up badge has separate art for Chinese and for every other language.
        string startUpImgPath = GameDataManager.Instance.LanguageSelect==LanguageType.CN?"uiassets/weaponinfopanelnew/icon03":"uiassets/weaponinfopanelnew/icon04";
        trans.Find("BtnStarUp/GroupMoney/ImgStarUp").GetComponent<Image>().sprite = Resources.Load(startUpImgPath, typeof(Sprite)) as Sprite;

        trans.Find("ImgIconOutLine").GetComponent<Image>().sprite = Resources.Load(outlineIconPath, typeof(Sprite)) as Sprite;
        trans.Find("ImgIcon").GetComponent<Image>().sprite = Resources.Load(iconPath, typeof(Sprite)) as Sprite;
        trans.Find("ImgGrade").GetComponent<Image>().sprite = Resources.Load(gradePath, typeof(Sprite)) as Sprite;
        trans.Find("TextName").GetComponent<Text>().text = LanguageType.CN== GameDataManager.Instance.LanguageSelect?weaponData["CNName"].ToString():weaponData["Name"].ToString();
        trans.Find("ImgIconBG").GetComponent<Image>().color = colorBg;
        trans.Find("ImgIconOutLine").GetComponent<Image>().color = colorOutline;
        
        // isTrial and the stored Unlock flag choose the button layout at the end; a trial weapon
        // is shown at level 100 whatever its stored level.
        bool isTrial = weaponId.Equals(WeaponManager.Instance.TryWeaponId);
        bool UnLock= weaponData["Unlock"].ToString().Equals("true");
        int Level = int.Parse(weaponData["LV"].ToString());
        if (isTrial) {
            Level = 100;
        }
        
        trans.Find("TextLevel").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1012")+Level;
        // Ammo comes from the current level's row and is previewed at level 60, where the next
        // level doubles it. For example Ammo 30 shows "(30)+30" at level 60, "(60)" at any level
        // from 61 on, and "(30)" below 60.
        int curAmmo = int.Parse(weaponLvData[Level.ToString()]["Ammo"].ToString());
        int Ammo = Level+1==61 ? curAmmo * 2 : curAmmo;
        
        string ammoData = Ammo==curAmmo? "(" + curAmmo + ")":"(" + curAmmo + ")+" + (Ammo - curAmmo);
        ammoData = Level >= 61
            ? "(" + (curAmmo * 2) + ")"
            : ammoData;
        trans.Find("TextAmmo").GetComponent<Text>().text = ammoData;

        trans.Find("ImgFreeTrial").gameObject.SetActive(isTrial);
        trans.Find("ImgStarBG/GroupStar").GetChild(0).gameObject.SetActive(Level>0);
        trans.Find("ImgStarBG/GroupStar").GetChild(1).gameObject.SetActive(Level>5);
        trans.Find("ImgStarBG/GroupStar").GetChild(2).gameObject.SetActive(Level>15);
        trans.Find("ImgStarBG/GroupStar").GetChild(3).gameObject.SetActive(Level>30);
        trans.Find("ImgStarBG/GroupStar").GetChild(4).gameObject.SetActive(Level>60);
        
        // The progress bar is hidden once all five stars are lit.
        trans.Find("ImgStarProgressBG").gameObject.SetActive(Level>60?false:true);
        float percent = 0f;
        int starUpPercent = 0;
        // Progress runs within the current star band, 1–5, 6–15, 16–30 or 31–60, each ending at a
        // star-up level. starUpPercent is the number of levels left to that end and percent the
        // filled share. For example level 20 leaves 10 levels and fills 1 - 10/15 = 0.33; level 15
        // leaves 0 and fills the bar.
        if (Level <= 60){
            if (Level > 30){
                starUpPercent = 60 - Level;
                percent = 1f - (float.Parse(starUpPercent.ToString())/30f);
            }else if (Level > 15){
                starUpPercent = 30 - Level;
                percent = 1f - (float.Parse(starUpPercent.ToString())/15f);
            }else if (Level > 5){
                starUpPercent = 15 - Level;
                percent = 1f - (float.Parse(starUpPercent.ToString())/10f);
            }else if (Level > 0){
                starUpPercent = 5 - Level;
                percent = 1f - (float.Parse(starUpPercent.ToString())/5f);
            }
        }

        trans.Find("ImgStarProgressBG/ImgStarProgress").GetComponent<Image>().fillAmount = percent;

        string textstr = LanguageManager.Instance.GetStringForId("1017");
        string eqStr= LanguageManager.Instance.GetStringForId("1018");

        // The "1018" text must contain "{0}", which is replaced by the levels left. With 0 levels
        // left the "1017" text is shown instead, which happens on each star-up level and at level
        // 0.
        int indexof = eqStr.IndexOf("{0}");
        eqStr = eqStr.Substring(0, indexof) + starUpPercent + eqStr.Substring(indexof + 3);
        trans.Find("ImgStarProgressBG/TextLevelStarUp").GetComponent<Text>().text = starUpPercent==0?textstr:eqStr ;
        string keyDesc = LanguageType.CN== GameDataManager.Instance.LanguageSelect?"CNDesc":"Desc";
        // A missing description key leaves the text empty.
        trans.Find("TextDesc").GetComponent<Text>().text = weaponData.ContainsKey(keyDesc)?weaponData[keyDesc].ToString():"";
        
        // Attribute rows are filled in the order of the blocks below. curAttr is the next free
        // child of GroupAttrs, so visible rows stack without gaps, and GroupAttrs needs as many
        // children as the most attributes any level row has.
        var curData = weaponLvData[Level.ToString()];
        int curAttr = 0;
        //隐藏已有Attrs
        for (int i = 0; i < trans.Find("GroupAttrs").childCount; i++){
            trans.Find("GroupAttrs").GetChild(i).gameObject.SetActive(false);
        }
        //根据配置绘制属性信息


        if (curData.ContainsKey("Attack")){
            trans.Find("GroupAttrs").GetChild(curAttr).gameObject.SetActive(true);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon14_01", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon14", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgAttrBG/ImgIcon").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/Attr_Attack", typeof(Sprite)) as Sprite;

            int curValue = int.Parse(curData["Attack"].ToString());
            int nextCurValue = Level >= 100?0:int.Parse(weaponLvData[(Level+1).ToString()]["Attack"].ToString())-curValue;
            string nextStr="<color=#4f682a>("+ curValue + ")</color> <color=#d0301b>+"+nextCurValue+"</color>";

            float curLevelValue = float.Parse(curData["Attack"].ToString());
            float maxLevelValue = float.Parse(weaponLvData[100.ToString()]["Attack"].ToString());
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount = curLevelValue/maxLevelValue;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrNumber").GetComponent<Text>().text = nextStr;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrName").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1019");

            curAttr++;
        }

        // Reload is shown as a speed: ReloadDuration divided by the level's Reload value, times
        // 100, truncated and then divided by 100. With ReloadDuration 2 and Reload 1.6 that is
        // 125, shown as 1.25; a next-level Reload of 1.5 gives 133, so the gain reads 0.08.
        if (curData.ContainsKey("Reload")){
            trans.Find("GroupAttrs").GetChild(curAttr).gameObject.SetActive(true);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon13_01", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon13", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgAttrBG/ImgIcon").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/Attr_Reload", typeof(Sprite)) as Sprite;
            float reloadDuration = float.Parse(weaponData["ReloadDuration"].ToString());
            float reloadValue = float.Parse(curData["Reload"].ToString());
            float curData1 = float.Parse(weaponData["ReloadDuration"].ToString())/float.Parse(curData["Reload"].ToString())*100;
            float nextData = Level >= 100 ?curData1: float.Parse(weaponData["ReloadDuration"].ToString())/float.Parse(weaponLvData[(Level+1).ToString()]["Reload"].ToString())*100;

            // max uses the level-100 row and min the level-1 row, so the fill is the speed's share
            // of the range between them. With min 100, max 200 and a current 125, 1 - (125 - 200)
            // / (100 - 200) = 0.25.
            float max = float.Parse(weaponData["ReloadDuration"].ToString())/float.Parse(weaponLvData[100.ToString()]["Reload"].ToString())*100;
            float min = float.Parse(weaponData["ReloadDuration"].ToString())/float.Parse(weaponLvData[1.ToString()]["Reload"].ToString())*100;

            float curReload = ((int)curData1)/100f;
            float nextReload = (Level < 100 ? ((int) nextData)/100f : curReload);

            float nextScaled = nextReload * 100;
            float curScaled = curReload * 100;

            int nextHundredths = (int) (nextScaled);
            int curHundredths = (int) (curScaled);
            float gain = (nextHundredths - curHundredths);
            gain = gain / 100f;
            int fulLevel = (int) (nextReload * 100 - curReload * 100)/100;
            // This gain text has no leading plus sign, unlike the other rows.
            string fulLevelStr = "<color=#4f682a>("+ curReload + ")</color> <color=#d0301b>"+gain+"</color>";
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount = 1- (curData1-max)/(min-max);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrNumber").GetComponent<Text>().text = fulLevelStr;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrName").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1020");
            curAttr++;
        }

        // BulletBuffProb is drawn here only for weapon "1007", with its own icon and caption;
        // weapon "1026" draws the same key further down with different art, and other weapons do
        // not show it at all.
        if (curData.ContainsKey("BulletBuffProb") && weaponId.Equals("1007")){
            trans.Find("GroupAttrs").GetChild(curAttr).gameObject.SetActive(true);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon12_01", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon12", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgAttrBG/ImgIcon").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/Attr_FrozenProb", typeof(Sprite)) as Sprite;

            double curValue = double.Parse(curData["BulletBuffProb"].ToString());

            double nextCurValue = Level >= 100?curValue:double.Parse(weaponLvData[(Level+1).ToString()]["BulletBuffProb"].ToString());
            // Probabilities are stored as fractions, so the gain is shown as a percentage rounded
            // to one decimal, halves away from zero: 0.12 to 0.135 gives 1.5 and reads "+1.5%". At
            // level 100 the text is "+0" with no percent sign.
            double value = System.Math.Round((nextCurValue - curValue) * 100, 1, MidpointRounding.AwayFromZero);
            string per = Level < 100 ? value+"%":"0";
            string nextStr="<color=#4f682a>("+ curValue + ")</color> <color=#d0301b>+"+per+"</color>";
            
            float curLevelValue = float.Parse(curData["BulletBuffProb"].ToString());
            float maxLevelValue = float.Parse(weaponLvData[100.ToString()]["BulletBuffProb"].ToString());
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount = curLevelValue/maxLevelValue;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrNumber").GetComponent<Text>().text = nextStr;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrName").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1021");

            curAttr++;
        }

        // Count-style attributes use whole-number gains computed the same way as Attack.
        if (curData.ContainsKey("BulletCount")){
            trans.Find("GroupAttrs").GetChild(curAttr).gameObject.SetActive(true);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon12_01", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon12", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgAttrBG/ImgIcon").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/Attr_SingleNumber", typeof(Sprite)) as Sprite;

            int curValue = int.Parse(curData["BulletCount"].ToString());
            int nextCurValue = Level >= 100?0:int.Parse(weaponLvData[(Level+1).ToString()]["BulletCount"].ToString())-curValue;
            string nextStr="<color=#4f682a>("+ curValue + ")</color> <color=#d0301b>+"+nextCurValue+"</color>";
            
            float curLevelValue = float.Parse(curData["BulletCount"].ToString());
            float maxLevelValue = float.Parse(weaponLvData[100.ToString()]["BulletCount"].ToString());
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount = curLevelValue/maxLevelValue;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrNumber").GetComponent<Text>().text = nextStr;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrName").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1022");

            curAttr++;
        }

        // BulletScale gains are rounded to one decimal but not converted to a percentage.
        if (curData.ContainsKey("BulletScale")){
            trans.Find("GroupAttrs").GetChild(curAttr).gameObject.SetActive(true);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon11_01", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon11", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgAttrBG/ImgIcon").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/Attr_BulletVolume", typeof(Sprite)) as Sprite;

            double curValue = double.Parse(curData["BulletScale"].ToString());
            double nextCurValue = System.Math.Round((Level >= 100 ? curValue : double.Parse(weaponLvData[(Level+1).ToString()]["BulletScale"].ToString())) - curValue,1,MidpointRounding.AwayFromZero);
            string number = Level < 100 ? nextCurValue.ToString():"0";
            string nextStr="<color=#4f682a>("+ curValue + ")</color> <color=#d0301b>+"+number+"</color>";
            
            float curLevelValue = float.Parse(curData["BulletScale"].ToString());
            float maxLevelValue = float.Parse(weaponLvData[100.ToString()]["BulletScale"].ToString());
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount = curLevelValue/maxLevelValue;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrNumber").GetComponent<Text>().text = nextStr;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrName").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1023");

            curAttr++;
        }

        // Same percentage display as the first BulletBuffProb block.
        if (curData.ContainsKey("BulletTraceProb")){
            trans.Find("GroupAttrs").GetChild(curAttr).gameObject.SetActive(true);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon12_01", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon12", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgAttrBG/ImgIcon").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/Attr_TrackingProb", typeof(Sprite)) as Sprite;

            double curValue = double.Parse(curData["BulletTraceProb"].ToString());

            double nextCurValue = Level >= 100?curValue:double.Parse(weaponLvData[(Level+1).ToString()]["BulletTraceProb"].ToString());
            double gainPercent = System.Math.Round((nextCurValue - curValue) * 100, 1, MidpointRounding.AwayFromZero);
            string perSign = Level < 100 ? gainPercent+"%":"0";
            string nextStr="<color=#4f682a>("+ curValue + ")</color> <color=#d0301b>+"+perSign+"</color>";
            
            float curLevelValue = float.Parse(curData["BulletTraceProb"].ToString());
            float maxLevelValue = float.Parse(weaponLvData[100.ToString()]["BulletTraceProb"].ToString());
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount = curLevelValue/maxLevelValue;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrNumber").GetComponent<Text>().text = nextStr;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrName").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1024");

            curAttr++;
        }

        // Whole-number gain, computed like BulletCount.
        if (curData.ContainsKey("BulletTraceMaxTimes")){
            trans.Find("GroupAttrs").GetChild(curAttr).gameObject.SetActive(true);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon11_01", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon11", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgAttrBG/ImgIcon").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/Attr_TrackingTimes", typeof(Sprite)) as Sprite;

            int curValue = int.Parse(curData["BulletTraceMaxTimes"].ToString());

            int nextCurValue = Level >= 100?0:int.Parse(weaponLvData[(Level+1).ToString()]["BulletTraceMaxTimes"].ToString())-curValue;
            string nextStr="<color=#4f682a>("+ curValue + ")</color> <color=#d0301b>+"+nextCurValue+"</color>";
            
            float curLevelValue = float.Parse(curData["BulletTraceMaxTimes"].ToString());
            float maxLevelValue = float.Parse(weaponLvData[100.ToString()]["BulletTraceMaxTimes"].ToString());
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount = curLevelValue/maxLevelValue;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrNumber").GetComponent<Text>().text = nextStr;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrName").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1025");

            curAttr++;
        }

        // Whole-number gain, computed like BulletCount, with its own icon and caption.
        if (curData.ContainsKey("PenetrateCount")){
            trans.Find("GroupAttrs").GetChild(curAttr).gameObject.SetActive(true);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon12_01", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon12", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgAttrBG/ImgIcon").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/Attr_PenetrateCount", typeof(Sprite)) as Sprite;

            int curValue = int.Parse(curData["PenetrateCount"].ToString());

            int nextCurValue = Level >= 100?0:int.Parse(weaponLvData[(Level+1).ToString()]["PenetrateCount"].ToString())-curValue;
            string nextStr="<color=#4f682a>("+ curValue + ")</color> <color=#d0301b>+"+nextCurValue+"</color>";

            float curLevelValue = float.Parse(curData["PenetrateCount"].ToString());
            float maxLevelValue = float.Parse(weaponLvData[100.ToString()]["PenetrateCount"].ToString());
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount = curLevelValue/maxLevelValue;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrNumber").GetComponent<Text>().text = nextStr;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrName").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1026");

            curAttr++;
        }
        
        // PenetrateRadius is parsed as an integer, so its values in the level table must be whole
        // numbers.
        if (curData.ContainsKey("PenetrateRadius")){
            trans.Find("GroupAttrs").GetChild(curAttr).gameObject.SetActive(true);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon11_01", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon11", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgAttrBG/ImgIcon").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/Attr_PenetrateRadius", typeof(Sprite)) as Sprite;

            int curValue = int.Parse(curData["PenetrateRadius"].ToString());

            string gainStr =(Level >= 100)?"0": (int.Parse(weaponLvData[(Level+1).ToString()]["PenetrateRadius"].ToString()) - curValue).ToString();
            string nextStr="<color=#4f682a>("+ curValue + ")</color> <color=#d0301b>+"+gainStr+"</color>";
            
            float curLevelValue = float.Parse(curData["PenetrateRadius"].ToString());
            float maxLevelValue = float.Parse(weaponLvData[100.ToString()]["PenetrateRadius"].ToString());
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount = curLevelValue/maxLevelValue;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrNumber").GetComponent<Text>().text = nextStr;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrName").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1027");

            curAttr++;
        }

        // Shown as a percentage gain, like the probability rows.
        if (curData.ContainsKey("AdsorptionStrength")){
            trans.Find("GroupAttrs").GetChild(curAttr).gameObject.SetActive(true);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon12_01", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon12", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgAttrBG/ImgIcon").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/Attr_AdsorptionStrength", typeof(Sprite)) as Sprite;

            double curValue = double.Parse(curData["AdsorptionStrength"].ToString());

            double nextCurValue = Level >= 100?curValue:double.Parse(weaponLvData[(Level+1).ToString()]["AdsorptionStrength"].ToString());
            double gainPercent = System.Math.Round((nextCurValue - curValue) * 100, 1, MidpointRounding.AwayFromZero);
            string perSign = Level < 100 ? gainPercent+"%":"0";
            string nextStr="<color=#4f682a>("+ curValue + ")</color> <color=#d0301b>+"+perSign+"</color>";
            
            float curLevelValue = float.Parse(curData["AdsorptionStrength"].ToString());
            float maxLevelValue = float.Parse(weaponLvData[100.ToString()]["AdsorptionStrength"].ToString());
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount = curLevelValue/maxLevelValue;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrNumber").GetComponent<Text>().text = nextStr;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrName").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1028");

            curAttr++;
        }

        // Radius gain rounded to one decimal and shown without a percent sign.
        if (curData.ContainsKey("AdsorptionRadius")){
            trans.Find("GroupAttrs").GetChild(curAttr).gameObject.SetActive(true);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon11_01", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon11", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgAttrBG/ImgIcon").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/Attr_AdsorptionRadius", typeof(Sprite)) as Sprite;

            double curValue = double.Parse(curData["AdsorptionRadius"].ToString());

            double nextCurValue = System.Math.Round((Level >= 100 ? curValue : double.Parse(weaponLvData[(Level + 1).ToString()]["AdsorptionRadius"].ToString()))-curValue,1,MidpointRounding.AwayFromZero);
            string gainStr = Level < 100 ? nextCurValue.ToString():"0";

            string nextStr="<color=#4f682a>("+ curValue + ")</color> <color=#d0301b>+"+gainStr+"</color>";
            
            float curLevelValue = float.Parse(curData["AdsorptionRadius"].ToString());
            float maxLevelValue = float.Parse(weaponLvData[100.ToString()]["AdsorptionRadius"].ToString());
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount = curLevelValue/maxLevelValue;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrNumber").GetComponent<Text>().text = nextStr;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrName").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1029");

            curAttr++;
        }

        // Duration gain computed like AdsorptionRadius, with its own bar art.
        if (curData.ContainsKey("AdsorptionDuration")){
            trans.Find("GroupAttrs").GetChild(curAttr).gameObject.SetActive(true);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon19_01", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon19", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgAttrBG/ImgIcon").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/Attr_AdsorptionDuration", typeof(Sprite)) as Sprite;

            double curValue = double.Parse(curData["AdsorptionDuration"].ToString());

            double nextCurValue = System.Math.Round((Level >= 100 ? curValue : double.Parse(weaponLvData[(Level + 1).ToString()]["AdsorptionDuration"].ToString()))-curValue,1,MidpointRounding.AwayFromZero);
            string gainStr = Level < 100 ? nextCurValue.ToString():"0";

            string nextStr="<color=#4f682a>("+ curValue + ")</color> <color=#d0301b>+"+gainStr+"</color>";
            
            float curLevelValue = float.Parse(curData["AdsorptionDuration"].ToString());
            float maxLevelValue = float.Parse(weaponLvData[100.ToString()]["AdsorptionDuration"].ToString());
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount = curLevelValue/maxLevelValue;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrNumber").GetComponent<Text>().text = nextStr;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrName").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1030");

            curAttr++;
        }
        
        // Second use of BulletBuffProb, limited to weapon "1026"; it takes whichever row position
        // is next at this point in the order.
        if (curData.ContainsKey("BulletBuffProb") && weaponId.Equals("1026")){
            trans.Find("GroupAttrs").GetChild(curAttr).gameObject.SetActive(true);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon12_01", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon12", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgAttrBG/ImgIcon").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/Attr_IgniteProb", typeof(Sprite)) as Sprite;

            double curValue = double.Parse(curData["BulletBuffProb"].ToString());

            double nextCurValue = Level >= 100?curValue:double.Parse(weaponLvData[(Level+1).ToString()]["BulletBuffProb"].ToString());
            double gainPercent = System.Math.Round((nextCurValue - curValue) * 100, 1, MidpointRounding.AwayFromZero);
            string gainStr = Level < 100 ? gainPercent+"%":"0";


            string nextStr="<color=#4f682a>("+ curValue + ")</color> <color=#d0301b>+"+gainStr+"</color>";
            
            float curLevelValue = float.Parse(curData["BulletBuffProb"].ToString());
            float maxLevelValue = float.Parse(weaponLvData[100.ToString()]["BulletBuffProb"].ToString());
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount = curLevelValue/maxLevelValue;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrNumber").GetComponent<Text>().text = nextStr;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrName").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1031");

            curAttr++;
        }

        // Percentage gain, computed like the other probability rows.
        if (curData.ContainsKey("PlasmaProb")){
            trans.Find("GroupAttrs").GetChild(curAttr).gameObject.SetActive(true);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon12_01", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon12", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgAttrBG/ImgIcon").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/Attr_PlasmaProb", typeof(Sprite)) as Sprite;

            double curValue = double.Parse(curData["PlasmaProb"].ToString());

            double nextCurValue = Level >= 100?curValue:double.Parse(weaponLvData[(Level+1).ToString()]["PlasmaProb"].ToString());
            double gainPercent = System.Math.Round((nextCurValue - curValue) * 100, 1, MidpointRounding.AwayFromZero);
            string gainStr = Level < 100 ? gainPercent+"%":"0";


            string nextStr="<color=#4f682a>("+ curValue + ")</color> <color=#d0301b>+"+gainStr+"</color>";
            
            float curLevelValue = float.Parse(curData["PlasmaProb"].ToString());
            float maxLevelValue = float.Parse(weaponLvData[100.ToString()]["PlasmaProb"].ToString());
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount = curLevelValue/maxLevelValue;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrNumber").GetComponent<Text>().text = nextStr;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrName").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1032");

            curAttr++;
        }

        if (curData.ContainsKey("PlasmaRadius")){
            trans.Find("GroupAttrs").GetChild(curAttr).gameObject.SetActive(true);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon11_01", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon11", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgAttrBG/ImgIcon").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/Attr_PlasmaRadius", typeof(Sprite)) as Sprite;

            double curValue = double.Parse(curData["PlasmaRadius"].ToString());

            // Here the subtraction sits inside the conditional, so at level 100 nextCurValue holds
            // the current value rather than zero; the displayed text is still "0" because gainStr
            // tests the level.
            double nextCurValue = Level >= 100?curValue:double.Parse(weaponLvData[(Level+1).ToString()]["PlasmaRadius"].ToString())-curValue;
            double gain = System.Math.Round(nextCurValue, 1, MidpointRounding.AwayFromZero);

            string gainStr = Level < 100 ? gain.ToString():"0";

            string nextStr="<color=#4f682a>("+ curValue + ")</color> <color=#d0301b>+"+gainStr+"</color>";
            
            float curLevelValue = float.Parse(curData["PlasmaRadius"].ToString());
            float maxLevelValue = float.Parse(weaponLvData[100.ToString()]["PlasmaRadius"].ToString());
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount = curLevelValue/maxLevelValue;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrNumber").GetComponent<Text>().text = nextStr;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrName").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1033");

            curAttr++;
        }
        
        // Percentage gain, computed like the other probability rows.
        if (curData.ContainsKey("BulletExplodeProb")){
            trans.Find("GroupAttrs").GetChild(curAttr).gameObject.SetActive(true);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon12_01", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon12", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgAttrBG/ImgIcon").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/Attr_ExplosionProb", typeof(Sprite)) as Sprite;

            double curValue = double.Parse(curData["BulletExplodeProb"].ToString());

            double nextCurValue = Level >= 100?curValue:double.Parse(weaponLvData[(Level+1).ToString()]["BulletExplodeProb"].ToString());
            double gainPercent = System.Math.Round((nextCurValue - curValue) * 100, 1, MidpointRounding.AwayFromZero);
            string gainStr = Level < 100 ? gainPercent+"%":"0";
             

            string nextStr="<color=#4f682a>("+ curValue + ")</color> <color=#d0301b>+"+gainStr+"</color>";
            
            float curLevelValue = float.Parse(curData["BulletExplodeProb"].ToString());
            float maxLevelValue = float.Parse(weaponLvData[100.ToString()]["BulletExplodeProb"].ToString());
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount = curLevelValue/maxLevelValue;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrNumber").GetComponent<Text>().text = nextStr;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrName").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1034");

            curAttr++;
        }
        
        if (curData.ContainsKey("BulletExplodeRadius")){
            trans.Find("GroupAttrs").GetChild(curAttr).gameObject.SetActive(true);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon11_01", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon11", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgAttrBG/ImgIcon").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/Attr_ExplosionRange", typeof(Sprite)) as Sprite;

            double curValue = double.Parse(curData["BulletExplodeRadius"].ToString());
            double nextCurValue = Level >= 100?curValue:double.Parse(weaponLvData[(Level+1).ToString()]["BulletExplodeRadius"].ToString())-curValue;
            // At level 100 the gain is forced to 0 before rounding, so the text reads "+0".
            double gain =System.Math.Round(Level < 100 ? nextCurValue : 0, 1, MidpointRounding.AwayFromZero);

            string nextStr="<color=#4f682a>("+ curValue + ")</color> <color=#d0301b>+"+gain+"</color>";
            
            float curLevelValue = float.Parse(curData["BulletExplodeRadius"].ToString());
            float maxLevelValue = float.Parse(weaponLvData[100.ToString()]["BulletExplodeRadius"].ToString());
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount = curLevelValue/maxLevelValue;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrNumber").GetComponent<Text>().text = nextStr;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrName").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1035");

            curAttr++;
        }
        
        // Whole-number gain, computed like BulletCount.
        if (curData.ContainsKey("LaserCount")){
            trans.Find("GroupAttrs").GetChild(curAttr).gameObject.SetActive(true);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon12_01", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon12", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgAttrBG/ImgIcon").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/Attr_LaserCount", typeof(Sprite)) as Sprite;

            int curValue = int.Parse(curData["LaserCount"].ToString());

            int nextCurValue = Level >= 100?0:int.Parse(weaponLvData[(Level+1).ToString()]["LaserCount"].ToString())-curValue;
            string nextStr="<color=#4f682a>("+ curValue + ")</color> <color=#d0301b>+"+nextCurValue+"</color>";
            
            float curLevelValue = float.Parse(curData["LaserCount"].ToString());
            float maxLevelValue = float.Parse(weaponLvData[100.ToString()]["LaserCount"].ToString());
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount = curLevelValue/maxLevelValue;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrNumber").GetComponent<Text>().text = nextStr;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrName").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1036");

            curAttr++;
        }

        // LaserRadius gain is multiplied by 100 and shown with a percent sign, as the probability
        // rows are.
        if (curData.ContainsKey("LaserRadius")){
            trans.Find("GroupAttrs").GetChild(curAttr).gameObject.SetActive(true);
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon11_01", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/icon11", typeof(Sprite)) as Sprite;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgAttrBG/ImgIcon").GetComponent<Image>().sprite=Resources.Load("uiassets/weaponlistpanelnew/Attr_LaserRadius", typeof(Sprite)) as Sprite;

            double curValue = double.Parse(curData["LaserRadius"].ToString());

            double nextCurValue = Level >= 100?curValue:double.Parse(weaponLvData[(Level+1).ToString()]["LaserRadius"].ToString());
            double gainPercent = System.Math.Round((nextCurValue - curValue) * 100,1,MidpointRounding.AwayFromZero);
            string gainStr = Level < 100 ? gainPercent+"%":"0";

            string nextStr="<color=#4f682a>("+ curValue + ")</color> <color=#d0301b>+"+gainStr+"</color>";
            
            float curLevelValue = float.Parse(curData["LaserRadius"].ToString());
            float maxLevelValue = float.Parse(weaponLvData[100.ToString()]["LaserRadius"].ToString());
            trans.Find("GroupAttrs").GetChild(curAttr).Find("ImgProgressBG/ImgProgressFG").GetComponent<Image>().fillAmount = curLevelValue/maxLevelValue;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrNumber").GetComponent<Text>().text = nextStr;
            trans.Find("GroupAttrs").GetChild(curAttr).Find("TextAttrName").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1037");

            curAttr++;
        }

        // TextMax starts hidden; only the trial case and the level-100 case turn it on.
        trans.Find("TextMax").gameObject.SetActive(false);
        // A trial weapon hides every action and the progress bar and shows the max-level text.
        if (isTrial){
            trans.Find("ImgStarProgressBG").gameObject.SetActive(false);
            trans.Find("BtnUpgrade").gameObject.SetActive(false);
            trans.Find("BtnStarUp").gameObject.SetActive(false);
            trans.Find("BtnUnlock").gameObject.SetActive(false);
            trans.Find("BtnVideoUnlock").gameObject.SetActive(false);
            trans.Find("BtnUnlockNow").gameObject.SetActive(false);
            trans.Find("TextADUnlockLevel").gameObject.SetActive(false);
            trans.Find("GroupCantUnlock").gameObject.SetActive(false);
            trans.Find("TextMax").gameObject.SetActive(true);
            trans.Find("TextMax").GetComponent<Text>().text=LanguageManager.Instance.GetStringForId("1038");
        }
        else if (UnLock){
            trans.Find("ImgStarProgressBG").gameObject.SetActive(true);
            trans.Find("BtnUpgrade").gameObject.SetActive(false);
            trans.Find("BtnStarUp").gameObject.SetActive(false);
            trans.Find("BtnUnlock").gameObject.SetActive(false);
            trans.Find("BtnVideoUnlock").gameObject.SetActive(false);
            trans.Find("BtnUnlockNow").gameObject.SetActive(false);
            trans.Find("TextADUnlockLevel").gameObject.SetActive(false);
            trans.Find("GroupCantUnlock").gameObject.SetActive(false);
            if (curData.ContainsKey("Diamond")){
                trans.Find("BtnUpgrade/ImgUpgradeMoney").GetComponent<Image>().sprite=Resources.Load("uiassets/main/dimond_icon", typeof(Sprite)) as Sprite;
                trans.Find("BtnUpgrade/TextUpgradeMoney").GetComponent<Text>().text = curData["Diamond"].ToString();
                trans.Find("BtnStarUp/GroupMoney/ImgStarUpMoney").GetComponent<Image>().sprite=Resources.Load("uiassets/main/dimond_icon", typeof(Sprite)) as Sprite;
                trans.Find("BtnStarUp/GroupMoney/TextStarUpMoney").GetComponent<Text>().text = curData["Diamond"].ToString();

            }
            else if (curData.ContainsKey("Coins")){
                trans.Find("BtnUpgrade/ImgUpgradeMoney").GetComponent<Image>().sprite=Resources.Load("uiassets/main/coin_icon", typeof(Sprite)) as Sprite;
                trans.Find("BtnUpgrade/TextUpgradeMoney").GetComponent<Text>().text = curData["Coins"].ToString();
                trans.Find("BtnStarUp/GroupMoney/ImgStarUpMoney").GetComponent<Image>().sprite=Resources.Load("uiassets/main/coin_icon", typeof(Sprite)) as Sprite;
                trans.Find("BtnStarUp/GroupMoney/TextStarUpMoney").GetComponent<Text>().text = curData["Coins"].ToString();
            }

            // Level 100 shows the max text; levels 5, 15, 30 and 60, the ends of the star bands,
            // offer star-up; any other level offers a normal upgrade. Both buttons charge the same
            // current-level cost.
            if (Level == 100){
                trans.Find("TextMax").gameObject.SetActive(true);
                trans.Find("TextMax").GetComponent<Text>().text=LanguageManager.Instance.GetStringForId("1038");
            }else if (Level == 5 || Level == 15 || Level == 30 || Level == 60){
                trans.Find("BtnStarUp").gameObject.SetActive(true);
            }
            else{
                trans.Find("BtnUpgrade").gameObject.SetActive(true);
            }
        }
        else{
            // Locked weapons hide every action and every part of GroupCantUnlock, then the unlock
            // type turns on only the parts it needs.
            trans.Find("ImgStarProgressBG").gameObject.SetActive(false);
            
            trans.Find("BtnUpgrade").gameObject.SetActive(false);
            trans.Find("BtnStarUp").gameObject.SetActive(false);
            trans.Find("BtnUnlock").gameObject.SetActive(false);
            trans.Find("BtnVideoUnlock").gameObject.SetActive(false);
            trans.Find("BtnUnlockNow").gameObject.SetActive(false);
            trans.Find("TextADUnlockLevel").gameObject.SetActive(false);
            trans.Find("GroupCantUnlock").gameObject.SetActive(false);
            trans.Find("TextMax").gameObject.SetActive(false);
            trans.Find("TextMax").GetComponent<Text>().text=LanguageManager.Instance.GetStringForId("1038");
            trans.Find("GroupCantUnlock/TextUnlock").gameObject.SetActive(false);
            trans.Find("GroupCantUnlock/TextUnlockLevel").gameObject.SetActive(false);
            trans.Find("GroupCantUnlock/ImgMoney").gameObject.SetActive(false);
            trans.Find("GroupCantUnlock/TextMoney").gameObject.SetActive(false);
            trans.Find("GroupCantUnlock/TextUnlockDesc").gameObject.SetActive(false);

            if (weaponData.ContainsKey("UnlockType")){
                string UnlockType = weaponData["UnlockType"].ToString();
                // LoginReward shows only a description; the weapon cannot be bought from this
                // panel.
                if (UnlockType.Equals("LoginReward")){
                    string desc = LanguageType.CN == GameDataManager.Instance.LanguageSelect
                        ? weaponData["UnlockDescCN"].ToString()
                        : weaponData["UnlockDesc"].ToString();
                    trans.Find("GroupCantUnlock").gameObject.SetActive(true); 
                    trans.Find("GroupCantUnlock/TextUnlockDesc").gameObject.SetActive(true);   
                    trans.Find("GroupCantUnlock/TextUnlockDesc").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1039") + 
                                                                                              desc;
                }else if (UnlockType.Equals("LevelAndMoney")){
                    // From here UnLock is reused to mean "affordable now": the player's level must
                    // reach UnlockLevel and the balance must cover the price. If the record has
                    // neither Diamond nor Coins it stays false and the cannot-unlock group shows.
                    int lvl = int.Parse(weaponData["UnlockLevel"].ToString());

                    trans.Find("BtnUnlock/TextUnlockLevel").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1016") + lvl;
                    trans.Find("GroupCantUnlock/TextUnlockLevel").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1016") + lvl;
                    
                    if (weaponData.ContainsKey("Diamond")){
                        trans.Find("BtnUnlock/ImgUnlockMoney").GetComponent<Image>().sprite=Resources.Load("uiassets/main/dimond_icon", typeof(Sprite)) as Sprite;
                        trans.Find("BtnUnlock/TextUnlockMoney").GetComponent<Text>().text = weaponData["Diamond"].ToString();
                        trans.Find("GroupCantUnlock/ImgMoney").GetComponent<Image>().sprite=Resources.Load("uiassets/main/dimond_icon", typeof(Sprite)) as Sprite;
                        trans.Find("GroupCantUnlock/TextMoney").GetComponent<Text>().text = weaponData["Diamond"].ToString();

                        UnLock = lvl <= GameDataManager.Instance.Level &&
                                                 int.Parse(weaponData["Diamond"].ToString()) <=
                                                 GameDataManager.Instance.Diamond;
                    }
                    else if (weaponData.ContainsKey("Coins")){
                        trans.Find("BtnUnlock/ImgUnlockMoney").GetComponent<Image>().sprite=Resources.Load("uiassets/main/coin_icon", typeof(Sprite)) as Sprite;
                        trans.Find("BtnUnlock/TextUnlockMoney").GetComponent<Text>().text = weaponData["Coins"].ToString();
                        trans.Find("GroupCantUnlock/ImgMoney").GetComponent<Image>().sprite=Resources.Load("uiassets/main/coin_icon", typeof(Sprite)) as Sprite;
                        trans.Find("GroupCantUnlock/TextMoney").GetComponent<Text>().text = weaponData["Coins"].ToString();

                        UnLock = lvl <= GameDataManager.Instance.Level &&
                                                 int.Parse(weaponData["Coins"].ToString()) <=
                                                 GameDataManager.Instance.Coins;
                    }

                    // Affordable weapons get the unlock button; the others get the requirement
                    // group with level and price.
                    if (UnLock){
                        trans.Find("BtnUnlock").gameObject.SetActive(true);
                    }
                    else{
                        trans.Find("GroupCantUnlock").gameObject.SetActive(true); 
                        trans.Find("GroupCantUnlock/TextUnlock").gameObject.SetActive(true);
                        trans.Find("GroupCantUnlock/TextUnlockLevel").gameObject.SetActive(true);
                        trans.Find("GroupCantUnlock/ImgMoney").gameObject.SetActive(true);
                        trans.Find("GroupCantUnlock/TextMoney").gameObject.SetActive(true);
                        trans.Find("GroupCantUnlock/TextUnlockDesc").gameObject.SetActive(false);
                    }
                }else if (UnlockType.Equals("ADTimes")){
                    // The ADTimes panel reads the Chinese description whatever the language, and
                    // the button caption shows views as "(current/required)".
                    string desc = weaponData["UnlockDescCN"].ToString();
                    string times = weaponData["UnlockADTimes"].ToString();
                    string curData1 = weaponData["CurAdTimes"].ToString();
                    string lvl = weaponData["UnlockLevel"].ToString();

                    string curDataStr = curData1+times;

                    string descData = FormatStr(desc, curDataStr);
                    trans.Find("BtnVideoUnlock/TextUpgradeMoney").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1040")+"("+curData1+"/"+times+")";
                    trans.Find("BtnVideoUnlock").gameObject.SetActive(true);


                    // Once enough views are counted and the level is met, the free unlock button
                    // replaces the video button. With views done but the level too low, the video
                    // button stays, dimmed to 0.8 alpha, beside the level requirement. Before the
                    // views are done, the requirement only shows if the level is also short.
                    if (int.Parse(curData1) >= int.Parse(times)){

                        if (GameDataManager.Instance.Level >= int.Parse(lvl)){
                            trans.Find("BtnUnlockNow").gameObject.SetActive(true);
                            trans.Find("BtnVideoUnlock").gameObject.SetActive(false);
                        }
                        else{
                            trans.Find("BtnVideoUnlock").GetComponent<Image>().color = new Color(1, 1, 1, 0.8f);
                            trans.Find("BtnVideoUnlock").GetComponent<Button>().enabled = true;
                            trans.Find("TextADUnlockLevel").gameObject.SetActive(true);
                            trans.Find("TextADUnlockLevel").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1041")+lvl;
                        }
                    }else{
                        if(GameDataManager.Instance.Level<int.Parse(lvl)) {
                            trans.Find("TextADUnlockLevel").gameObject.SetActive(true);
                            trans.Find("TextADUnlockLevel").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1041") + lvl;
                        }
                    }
                }
            }
            else{
                Debug.Log("unlockType null ");
            }
        }
        
    }
    
    /// <summary>
    /// Closes the list: the out animation plays, the panel deactivates 0.1 seconds later, and the
    /// slot bar's selection marks and its current index are cleared.
    /// </summary>
    public void ButtonPanelClose(){
        MainCanvas.transform.Find("GroupWeaponListNew").GetComponent<Animation>().Play("WeaponListOut");
        // Invoke resolves WeaponListClose by its name string, so the two must stay in step.
        Invoke("WeaponListClose",0.1f);

        var slotbutton = MainCanvas.transform.Find("SlotButtons");
        for (int i = 0; i < slotbutton.transform.childCount; i++){
            // Each slot button needs an ImgSelected child.
            slotbutton.transform.GetChild(i).transform.Find("ImgSelected").gameObject.SetActive(false);
        }
        MainCanvas.transform.Find("SlotButtons").GetComponent<SlotButtons>().ClearCurSelectIndex();
    }


    /// <summary>
    /// Deactivates the whole panel; reached through the delayed Invoke in ButtonPanelClose.
    /// </summary>
    private void WeaponListClose(){
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Handles a card click. The selection mark always moves to the clicked card. The trial weapon
    /// then either requests an ad or is equipped for trial, an owned weapon is equipped for the
    /// list's category, and a locked one is only shown. Every path except the ad request opens the
    /// detail panel.
    /// </summary>
    public void ButtonItemClick(int index,string weaponId){
        // Stored first so that the trial-ad result and RefreshScrollViewItem later find this card.
        CurSelectItemIndex = index;
        RectTransform rt = rect.content;
        foreach (Transform child in rt){
            child.Find("ImgSelected").gameObject.SetActive(false);
        }

        rt.GetChild(index).Find("ImgSelected").gameObject.SetActive(true);
        if (weaponId.Equals(WeaponManager.Instance.TryWeaponId)){
            // Without a granted trial, ad code 6 is requested and nothing else changes;
            // PanelVideoResult case 6 finishes the job.
            if (!WeaponManager.Instance.CanTryWeapon) showVideo(6);
            else {
                transform.Find("GroupTwo").gameObject.SetActive(true);
                RefreshGroupTwoView(weaponId);
                // A granted trial puts the weapon on the slot bar but not in GameDataManager, and
                // the used mark on the saved weapon's card is left in place.
                MainCanvas.transform.Find("SlotButtons").GetComponent<SlotButtons>().RefreshSlotButtonGun(weaponId);
                
                foreach (Transform child in rt){
                    child.Find("ImgEquipped").gameObject.SetActive(false);
                    child.Find("GunInfo/AniGunBg").GetComponent<Animation>().Stop();

                }
                rt.GetChild(index).Find("GunInfo/AniGunBg").GetComponent<Animation>().Play();
                rt.GetChild(index).Find("ImgEquipped").gameObject.SetActive(true);
            }
            // Returns so the trial weapon is not also handled as owned or locked below.
            return;
        }
        else if (WeaponManager.Instance.allWeaponsDic[weaponId]["Unlock"].ToString().Equals("true")){
            if (CurSelectGunStyle == WeaponCategory.MainWeapons){
                GameDataManager.Instance.MainWeaponId = weaponId;
            }else if(CurSelectGunStyle == WeaponCategory.Pistols){
                GameDataManager.Instance.PistolId = weaponId;
            }else if(CurSelectGunStyle == WeaponCategory.SecondaryWeapons){
                GameDataManager.Instance.SecondaryWeaponId = weaponId;
            }
            foreach (Transform child in rt){
                child.Find("ImgUsed").gameObject.SetActive(false);
                child.Find("ImgEquipped").gameObject.SetActive(false);
                child.Find("GunInfo/AniGunBg").GetComponent<Animation>().Stop();
            }
            rt.GetChild(index).Find("ImgUsed").gameObject.SetActive(true);
            rt.GetChild(index).Find("ImgEquipped").gameObject.SetActive(true);
            rt.GetChild(index).Find("GunInfo/AniGunBg").GetComponent<Animation>().Play();
            // The level-up hint is only turned on here, never off.
            if (EnoughLevelUp(weaponId)){
                rt.GetChild(index).Find("ImgLvUp").gameObject.SetActive(true);
            }
            MainCanvas.transform.Find("SlotButtons").GetComponent<SlotButtons>().RefreshSlotButtonGun(weaponId);
        }
        
        // Owned and locked weapons both reach the detail panel; locked ones skip the equip steps
        // above.
        transform.Find("GroupTwo").gameObject.SetActive(true);
        RefreshGroupTwoView(weaponId);
    }

    /// <summary>
    /// Closing clears the panel's weapon id, so the panel buttons have no target until a card is
    /// clicked again.
    /// </summary>
    public void ButtonGroupTwoCloseClick(){
        CurSelectGunId = "";
        transform.Find("GroupTwo").gameObject.SetActive(false);
    }

    //升级武器
    public void ButtonGroupTwoUpgradeClick(){
        // Charges the current level's cost and adds one level; Coins are checked before Diamond
        // here. For example LV 14 with a Coins cost of 500 and a balance of 800 spends 500 and
        // stores LV 15, which makes star-up the next offer. Too little currency opens the
        // ad-upgrade popup instead.
        string LV = WeaponManager.Instance.allWeaponsDic[CurSelectGunId]["LV"].ToString();
        JsonData curLvData = WeaponManager.Instance.allWeaponLvDataDic[CurSelectGunId][LV];

        if (curLvData.ContainsKey("Coins")){
            int coins = int.Parse(curLvData["Coins"].ToString());
            if (coins <= GameDataManager.Instance.Coins){
                // Currency is deducted through CoinAndDiamondGroup before the level is written.
                CoinAndDiamondGroup.instance.RefreshCoinData(coins,"-",true, false);
                int TarLv = int.Parse(LV) + 1;
                // The new level is stored as text, matching how LV is parsed everywhere in this
                // class.
                WeaponManager.Instance.ChangeWeaponPropertyData(CurSelectGunId, "LV", TarLv.ToString());
                RefreshGroupTwoView(CurSelectGunId);
                SAudio.Instance().PlayEffect("upgrade.ogg", 1, -1);
            }else{
                InitUpgradeWeaponPanel();
            }
            
        }else if(curLvData.ContainsKey("Diamond")){
            int diamon = int.Parse(curLvData["Diamond"].ToString());
            if (diamon <= GameDataManager.Instance.Diamond){
                CoinAndDiamondGroup.instance.RefreshDiamondData(diamon, "-", true);
                int TarLv = int.Parse(LV) + 1;
                WeaponManager.Instance.ChangeWeaponPropertyData(CurSelectGunId, "LV", TarLv.ToString());
                RefreshGroupTwoView(CurSelectGunId);
                SAudio.Instance().PlayEffect("upgrade.ogg", 1, -1);
            }else{
                InitUpgradeWeaponPanel();
            }

        }
        // Runs after either outcome, and also when the row has neither cost key; it redraws the
        // card without equipping it.
        RefreshScrollViewItem();
    }

    public void ButtonGroupTwoStarUpClick(){
        // Same charge-and-advance flow as the normal upgrade, with its own sound; the GetData call
        // runs before LV is read.
        WeaponManager.Instance.GetData(CurSelectGunId, false);
        string LV = WeaponManager.Instance.allWeaponsDic[CurSelectGunId]["LV"].ToString();
        JsonData curLvData = WeaponManager.Instance.allWeaponLvDataDic[CurSelectGunId][LV];
        
        if (curLvData.ContainsKey("Coins")){
            int coins = int.Parse(curLvData["Coins"].ToString());

            if (coins <= GameDataManager.Instance.Coins){
                CoinAndDiamondGroup.instance.RefreshCoinData(coins,"-",true, false);
                int TarLv = int.Parse(LV) + 1;
                WeaponManager.Instance.ChangeWeaponPropertyData(CurSelectGunId, "LV", TarLv.ToString());
                RefreshGroupTwoView(CurSelectGunId);
                SAudio.Instance().PlayEffect("starUp.ogg", 1, -1);
            }else{
                InitUpgradeWeaponPanel();
            }
        }else if(curLvData.ContainsKey("Diamond")){
            int diamon = int.Parse(curLvData["Diamond"].ToString());
            if (diamon <= GameDataManager.Instance.Diamond){
                CoinAndDiamondGroup.instance.RefreshDiamondData(diamon, "-", true);
                int TarLv = int.Parse(LV) + 1;
                WeaponManager.Instance.ChangeWeaponPropertyData(CurSelectGunId, "LV", TarLv.ToString());
                RefreshGroupTwoView(CurSelectGunId);
                SAudio.Instance().PlayEffect("starUp.ogg", 1, -1);
            }else{
                InitUpgradeWeaponPanel();
            }
        }
        RefreshScrollViewItem();
    }

    /// <summary>
    /// Buys a locked weapon with the price stored on the weapon record, not on a level row; Coins
    /// are checked before Diamond. On success the weapon is marked unlocked, the panel redraws, and
    /// RefreshScrollViewItem(true) also equips it. A record with neither key does nothing.
    /// </summary>
    public void ButtonGroupTwoUnlockClick(){
        
        JsonData weaponData = WeaponManager.Instance.allWeaponsDic[CurSelectGunId];

        if (weaponData.ContainsKey("Coins")){
            int coins = int.Parse(weaponData["Coins"].ToString());
            if (coins <= GameDataManager.Instance.Coins)
            {
                CoinAndDiamondGroup.instance.RefreshCoinData(coins, "-", true, false);
                WeaponManager.Instance.ChangeWeaponPropertyData(CurSelectGunId, "Unlock", "true");
                RefreshGroupTwoView(CurSelectGunId);
                RefreshScrollViewItem(true);
            }
            else
            {
                InitUpgradeWeaponPanel();
            }
        }
        else if (weaponData.ContainsKey("Diamond")){
            int diamond = int.Parse(weaponData["Diamond"].ToString());
            if (diamond <= GameDataManager.Instance.Diamond)
            {
                CoinAndDiamondGroup.instance.RefreshDiamondData(diamond, "-", true);
                WeaponManager.Instance.ChangeWeaponPropertyData(CurSelectGunId, "Unlock", "true");
                RefreshGroupTwoView(CurSelectGunId);
                RefreshScrollViewItem(true);
            }
            else
            {
                InitUpgradeWeaponPanel();
            }
        }
    }

    /// <summary>
    /// Requests ad 8 to count one more view. The early return covers views complete with the level
    /// short; when both are met RefreshGroupTwoView has already hidden this button in favour of
    /// BtnUnlockNow.
    /// </summary>
    public void ButtonGroupTwoVideoUnlockClick(){
        
        JsonData weaponData = WeaponManager.Instance.allWeaponsDic[CurSelectGunId];
        int times = int.Parse(weaponData["UnlockADTimes"].ToString());
        int curtimes = int.Parse(weaponData["CurAdTimes"].ToString());
        int lvl = int.Parse(weaponData["UnlockLevel"].ToString());
        
        if (curtimes >= times && GameDataManager.Instance.Level < lvl){
            return;
        }
        showVideo(8);
    }

    /// <summary>
    /// Free unlock reached through ad views; it does not check the counts or level again, relying
    /// on RefreshGroupTwoView showing the button only when both are met. The weapon is also
    /// equipped.
    /// </summary>
    public void ButtonGroupTwoUnlockNowClick(){
        WeaponManager.Instance.ChangeWeaponPropertyData(CurSelectGunId, "Unlock", "true");
        RefreshGroupTwoView(CurSelectGunId);
        RefreshScrollViewItem(true);
    }

    /// <summary>
    /// Popup shown when an upgrade, star-up or purchase cannot be paid;
    /// ButtonUpgradeWeaponUpgradeClick requests ad 7 for it.
    /// </summary>
    private void InitUpgradeWeaponPanel(){
        MainCanvas.transform.Find("PanelUpgradeWeapon").gameObject.SetActive(true);
        MainCanvas.transform.Find("PanelUpgradeWeapon/ImageBG/TextTitle").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1079");
        MainCanvas.transform.Find("PanelUpgradeWeapon/ImageBG/TextDesc").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1080");
        MainCanvas.transform.Find("PanelUpgradeWeapon/ImageBG/BtnUpgrade/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1081");
    }

    public void ButtonUpgradeWeaponPanelCloseClick(){
        MainCanvas.transform.Find("PanelUpgradeWeapon").gameObject.SetActive(false);
    }

    /// <summary>
    /// Requests ad 7, whose reward raises the panel's weapon by five levels through upgradeWeapon.
    /// </summary>
    public void ButtonUpgradeWeaponUpgradeClick(){
        showVideo(7);
    }

    /// <summary>
    /// Adds five levels at once, for example LV 42 becomes 47, then redraws the panel and the card.
    /// Reached through Invoke by name from ad result 7.
    /// </summary>
    private void upgradeWeapon(){
        int lvl = int.Parse(WeaponManager.Instance.allWeaponsDic[CurSelectGunId]["LV"].ToString())+5;
        
        WeaponManager.Instance.ChangeWeaponPropertyData(CurSelectGunId, "LV", lvl.ToString());
        RefreshGroupTwoView(CurSelectGunId);
        RefreshScrollViewItem();
    }
    /// <summary>
    /// The codes 6, 7 and 8 passed here are the ones PanelVideoResult switches on. Without a ready
    /// ad, a message box is shown with its OK button hidden and only a close button, which hides
    /// the box.
    /// </summary>
    private void showVideo(int i){
        if (AndroidFunc.Instance.HasRewardAd()){
            AndroidFunc.Instance.ShowRewardAd(i);
        }
        else{
            MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(true);
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextTitle").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1084");
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextContent").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1088");
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1086");
            // Listeners are removed first so repeated calls do not stack handlers on the shared
            // message box buttons.
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").GetComponent<Button>().onClick
                .RemoveAllListeners();;
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick
                .RemoveAllListeners();;
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick
                .AddListener(() =>{ ButtonMessageBoxCancel(); });
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").gameObject.SetActive(false);
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").gameObject.SetActive(true);
        }
    }
    
    private void ButtonMessageBoxOk(){
        MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(false);
        
    }

    private void ButtonMessageBoxCancel(){
        MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(false);
    }

    /// <summary>
    /// Applies a finished reward ad by its code. 6 grants the trial: the panel opens for the trial
    /// weapon, the slot bar takes it, and the equipped mark moves to the card at
    /// CurSelectItemIndex, set by ButtonItemClick before the ad. 7 closes the popup and upgrades
    /// half a second later. 8 counts one view and redraws. Other codes do nothing.
    /// </summary>
    public void PanelVideoResult(int id){
        switch (id){
                case 6:
                WeaponManager.Instance.CanTryWeapon = true;
                transform.Find("GroupTwo").gameObject.SetActive(true);
                // RefreshGroupTwoView sets CurSelectGunId to the trial id, which the
                // RefreshScrollViewItem call below relies on.
                RefreshGroupTwoView(WeaponManager.Instance.TryWeaponId);
                MainCanvas.transform.Find("SlotButtons").GetComponent<SlotButtons>().RefreshSlotButtonGun(WeaponManager.Instance.TryWeaponId);
                RectTransform rt = rect.content;
                foreach (Transform child in rt){
                    child.Find("ImgEquipped").gameObject.SetActive(false);
                    child.Find("ImgUsed").gameObject.SetActive(false);
                    child.Find("GunInfo/AniGunBg").GetComponent<Animation>().Stop();
                }
                rt.GetChild(CurSelectItemIndex).Find("GunInfo/AniGunBg").GetComponent<Animation>().Play();
                rt.GetChild(CurSelectItemIndex).Find("ImgEquipped").gameObject.SetActive(true);
                RefreshScrollViewItem();
                break;
                case 7:
                MainCanvas.transform.Find("PanelUpgradeWeapon").gameObject.SetActive(false);
                // The upgrade runs 0.5 seconds later, after the popup has been hidden.
                Invoke("upgradeWeapon",0.5f);
                break;
                case 8:
                JsonData weaponData = WeaponManager.Instance.allWeaponsDic[CurSelectGunId];
                int times = int.Parse(weaponData["UnlockADTimes"].ToString());
                int curtimes = int.Parse(weaponData["CurAdTimes"].ToString());
                // The new count is written back as text; once it reaches UnlockADTimes, the
                // redrawn panel swaps in the free unlock button if the level allows.
                curtimes++;
                WeaponManager.Instance.ChangeWeaponPropertyData(CurSelectGunId, "CurAdTimes", curtimes.ToString());
                RefreshGroupTwoView(CurSelectGunId);
                break;
        }
            
    }

    /// <summary>
    /// Closing an ad without a reward changes nothing for any of the three codes.
    /// </summary>
    public void PanelVieoClose(int id){
        switch (id){
			case 6:
			    break;
			case 7:
				break;
		    case 8:
                break;
        }
    }
}
