/*
 * Drives the main menu screen: it shows level numbers, accrues idle earnings, runs a UFO bonus,
 * new-weapon and weapon-trial offers, login and tutorial popups, and preloads the gameplay scene
 * until Play is pressed. Start does all setup once, and Update keeps the earnings bars moving each
 * frame. Reward-video offers go through showVideo, which stores an id in curAdValue;
 * PanelVideoResult pays out by id, and PanelVieoClose hides the matching panel. curSecneIndex,
 * picked in Start from the scene table, sets the scene to preload and scales the idle and UFO
 * rewards. ButtonPlayGameClick needs the load started by LoadSceneAsync, then tears the menu down
 * once that load completes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuPanel : MonoBehaviour
{
    /// <summary>
    /// Id of the weapon offered by the new-weapon panel, set only when InitNewWeaponPanel finds a
    /// locked weapon for the level; both the money buy and the video buy unlock this id.
    /// </summary>
    private string curNewWeaponId = "";
    /// <summary>
    /// Id of the reward video now playing (1 to 4, matching showVideo callers), or -1 when none is
    /// pending; PanelVieoClose reads it to know which panel to hide.
    /// </summary>
    private int curAdValue = -1;
    /// <summary>
    /// Root canvas found by name in Start; nearly every panel lookup in this class is a path under
    /// it, so Start must run before any button handler.
    /// </summary>
    private GameObject MainCanvas;
    [SerializeField]
    public Text CurrentLevel;
    [SerializeField]
    public Text LastLevel;
    [SerializeField]
    public Text NextLevel;
    [SerializeField] private Image ImgPbBig;
    [SerializeField] private Image ImgPbSmall;
    [SerializeField] private Text Earning;

    /// <summary>
    /// Coins offered by the current UFO bonus, rolled in ufoOnClick and paid by PanelVideoResult
    /// case 2.
    /// </summary>
    private int UfoReward;
    /// <summary>
    /// Scene load started by LoadSceneAsync with activation held back; null until that coroutine
    /// passes its first wait.
    /// </summary>
    private AsyncOperation async;
    private int curReward;
    /// <summary>
    /// Cap on stored idle earnings, (curSecneIndex + 1) * 21600, set in Start and used by
    /// UpdateEarnings.
    /// </summary>
    private int limitReward;
    /// <summary>
    /// Idle earnings added per tick, (curSecneIndex + 1) * 5; Start multiplies it by whole seconds
    /// away, and UpdateEarnings adds it once per filled small bar.
    /// </summary>
    private int secendReward;
    /// <summary>
    /// Index into SceneInfoManager.Instance.sceneDataArr of the scene row that holds the current
    /// level; stays 0 if no row matches.
    /// </summary>
    private int curSecneIndex;
    /// <summary>
    /// Slot index (SlotLimit[0]) of the weapon in the new-weapon panel, used to pick which
    /// equipped-weapon id to replace after purchase.
    /// </summary>
    private int newWeaponPanelSlot;

    // Start is called before the first frame update
    void Start()
    {
        // Setup order matters: the canvas is fetched first because every later step finds panels
        // under it, and LastLoginTime is overwritten only near the end, after the offline-earnings
        // and login-reward checks have read the old value.
        MainCanvas = GameObject.Find("Canvas");

        CurrentLevel.text = GameDataManager.Instance.Level.ToString();
        LastLevel.text = (GameDataManager.Instance.Level - 1).ToString();
        NextLevel.text = (GameDataManager.Instance.Level+1).ToString();

        // At level 1 the previous level would be 0, so its label's parent is hidden.
        LastLevel.transform.parent.gameObject.SetActive(!(GameDataManager.Instance.Level-1 == 0));
        
        if (GameDataManager.Instance.SoundOpen)
        {
            SAudio.Instance().PlayBgm("BGM.ogg");
        }

        // The return of InitNewWeaponPanel decides what becomes of a pending trial flag of 3: if a
        // new-weapon offer is shown, the flag drops to 2 and no trial panel appears; otherwise it
        // drops to 0 and the max-level trial panel is opened instead, so at most one of the two
        // offers shows per visit.
        InitUfo();
        if (InitNewWeaponPanel())
        {
            if (GameDataManager.Instance.RandomTryWeapon == 3)
            {
                GameDataManager.Instance.RandomTryWeapon = 2;
            }
        }
        else
        {
            if (GameDataManager.Instance.RandomTryWeapon == 3)
            {
                GameDataManager.Instance.RandomTryWeapon = 0;
                InitPanelMaxLevelWeaponTrial();
            }
        }

        // The login reward is only offered while fewer than 7 days are claimed and the player is
        // past level 3. It shows either on the first day of play with index 0, or when the last
        // sign-in was not today, and only if the "loginN" entry for the current index is still
        // false.
        if (GameDataManager.Instance.LoginDataIndex<7 && GameDataManager.Instance.Level>3)
        {
            if ((GameDataManager.Instance.FirstLoginTime.Date == GameDataManager.Instance.LastLoginTime.Date &&
                GameDataManager.Instance.LoginDataIndex == 0) ||
                GameDataManager.Instance.SignTime.Date!=System.DateTime.Now.Date)
            {
                var param = "login"+GameDataManager.Instance.LoginDataIndex;
                bool canGet = GameDataManager.Instance.LoginData[param];
                if (!canGet)
                {
                    MainCanvas.transform.Find("LoginRewardPanel").gameObject.SetActive(true);
                }
            }
        }

        // Picks the first scene row whose UnlockLevel to ClearLevel range, inclusive at both ends,
        // holds the level. For example, rows 1–10 and 11–20 at level 10 give index 0, and at level
        // 11 give index 1.
        for (int i = 0; i < SceneInfoManager.Instance.sceneDataArr.Count; i++)
        {
            JsonData sceneData = (JsonData)SceneInfoManager.Instance.sceneDataArr[i];
            int unlockLevel = int.Parse(sceneData["UnlockLevel"].ToString());
            int clearLevel = int.Parse(sceneData["ClearLevel"].ToString());
            if (GameDataManager.Instance.Level>=unlockLevel&& GameDataManager.Instance.Level <= clearLevel)
            {
                curSecneIndex = i;
                break;
            }
        }
        
        
        
        // Offline idle earnings: one tick's worth for every whole second away.
        var elapsedTime = System.DateTime.Now - GameDataManager.Instance.LastLoginTime;
        var curElapsedTime = (int)elapsedTime.TotalSeconds;
        // Worked example at scene index 0: the cap is 21600 and the rate is 5, so 100 seconds away
        // adds 500; a total above 21600 is clamped back to 21600.
        limitReward = (curSecneIndex+1) * 21600;
        secendReward = (curSecneIndex+1) * 5;
        GameDataManager.Instance.EarningReward = GameDataManager.Instance.EarningReward+curElapsedTime * secendReward;
        if (GameDataManager.Instance.EarningReward>=limitReward)
        {
            GameDataManager.Instance.EarningReward = limitReward;
        }
        Earning.text = GameDataManager.Instance.EarningReward.ToString();

        // Both sides are scaled by 100 and then divided, so the fill is just stored / cap; 10800
        // of 21600 gives a fill of 0.5.
        var cur = GameDataManager.Instance.EarningReward * 100f;
        var lim = limitReward * 100f;
        ImgPbBig.GetComponent<Image>().fillAmount = cur / lim;
        
        
        RefreshLanguageView();
        
        if (RateUs.Instance.ShouldShowRateUs())
        {
            GameObject.Find("GameCamera/Canvas/CommentPanel").GetComponent<RateUsControl>().Show();
        }

        // Each tutorial is marked as seen and saved before it is shown, so it appears only once,
        // at level 1 or level 5, even if the game closes while it is open.
        if (GameDataManager.Instance.Level==1)
        {
            string param = "teach1";
            bool isTeach = GameDataManager.Instance.TeachData[param];
            if (!isTeach)
            {
                GameDataManager.Instance.TeachData[param] = true;
                GameDataManager.Instance.SaveData();
                MainCanvas.transform.Find("Teaching").GetComponent<TeachingControl>().Show(1);
            }
        }else if (GameDataManager.Instance.Level==5)
        {
            string param = "teach5";
            bool isTeach = GameDataManager.Instance.TeachData[param];
            if (!isTeach)
            {
                GameDataManager.Instance.TeachData[param] = true;
                GameDataManager.Instance.SaveData();
                MainCanvas.transform.Find("Teaching").GetComponent<TeachingControl>().Show(5);
            }
        }

        GameDataManager.Instance.LastLoginTime = System.DateTime.Now;

        // The gameplay scene starts loading here in the background; ButtonPlayGameClick later lets
        // it activate.
        StartCoroutine(LoadSceneAsync());

        // Interstitial check runs last, after the menu popups have been set up.
        showAd();
    }

    /// <summary>
    /// Repeats the scene pick from Start and starts another background load. The range test here is
    /// strict at ClearLevel, so a level equal to a row's ClearLevel does not match that row and
    /// falls through to a later one or leaves the index unchanged.
    /// </summary>
    public void testLoadScene()
    {
        for (int i = 0; i < SceneInfoManager.Instance.sceneDataArr.Count; i++)
        {
            JsonData sceneData = (JsonData) SceneInfoManager.Instance.sceneDataArr[i];
            int unlockLevel = int.Parse(sceneData["UnlockLevel"].ToString());
            int clearLevel = int.Parse(sceneData["ClearLevel"].ToString());
            if (GameDataManager.Instance.Level>=unlockLevel&& GameDataManager.Instance.Level <clearLevel)
            {
                curSecneIndex = i;
                break;
            }
        }
        
        StartCoroutine(LoadSceneAsync());
    }

    /// <summary>
    /// Waits one end of frame before calling SceneManager.LoadSceneAsync, then stores the operation
    /// with allowSceneActivation false, so the scene loads but does not replace the menu until Play
    /// is pressed.
    /// </summary>
    private IEnumerator LoadSceneAsync()
    {
        yield return new WaitForEndOfFrame();
        JsonData sceneData = (JsonData)SceneInfoManager.Instance.sceneDataArr[curSecneIndex];
        Debug.Log("name:"+sceneData["SceneName"]);
        async = SceneManager.LoadSceneAsync(sceneData["SceneName"].ToString());
        async.allowSceneActivation = false;
    }

    /// <summary>
    /// Plays a full-screen ad on even levels from 6 up (6, 8, 10…), only while isCanShowAd is true;
    /// clearing the flag stops a second ad until something sets it again.
    /// </summary>
    void showAd()
    {
        if (GameDataManager.Instance.Level>=6 && GameDataManager.Instance.Level % 2 ==0 && GameDataManager.Instance.isCanShowAd==true)
        {
            AndroidFunc.Instance.ShowFullAd();
            GameDataManager.Instance.isCanShowAd = false;
        }
    }
    
    #region UFO
    /// <summary>
    /// Creates the UFO button from a Resources prefab and parents it under GroupUFO/UFOPath at
    /// waypoint Image0. A DOTween sequence then flies it linearly to Image1…Image6 and back from
    /// Image6 to Image0, 13 two-second legs (26 seconds; the first return leg starts where it
    /// already is), and finally hides it.
    /// </summary>
    void InitUfo()
    {
        var ufo = Instantiate(Resources.Load("uiprefab/UFO")) as GameObject;
        ufo.transform.GetComponent<Button>().onClick.AddListener(() =>
        {
            ufoOnClick();
        });
        ufo.transform.parent = MainCanvas.transform.Find("GroupUFO/UFOPath");
        ufo.transform.position = MainCanvas.transform.Find("GroupUFO/UFOPath/Image0").position;
        ufo.transform.localScale = new Vector3(1, 1, 1);

        var sequence = DOTween.Sequence();
        for (int i = 1; i < 7; i++)
        {
            sequence.Append(ufo.transform.DOMove(MainCanvas.transform.Find("GroupUFO/UFOPath/Image"+i).position, 2f).SetEase(Ease.Linear));
        }
        for (int i = 6; i >= 0; i--)
        {
            sequence.Append(ufo.transform.DOMove(MainCanvas.transform.Find("GroupUFO/UFOPath/Image"+i).position, 2f).SetEase(Ease.Linear));
        }
        sequence.AppendCallback(() =>
        {
            ufo.SetActive(false);
        });
    }

    public void ufoOnClick()
    {
        // Hides the UFO by child index: setting transform.parent adds it as the last child, so
        // index 7 is the UFO only when UFOPath holds exactly the seven waypoints Image0 to Image6.
        MainCanvas.transform.Find("GroupUFO/UFOPath").GetChild(7).gameObject.SetActive(false);
        // Random.Range with ints excludes the upper bound, so the multiplier is 1, 2 or 3; at
        // scene index 0 with a roll of 2 the bonus is 2160 * 2 = 4320.
        int randNum = UnityEngine.Random.Range(1, 4);
        MainCanvas.transform.Find("UFOBonusPanel").gameObject.SetActive(true);
        UfoReward = (curSecneIndex + 1) * 2160;
        UfoReward *= randNum;
        MainCanvas.transform.Find("UFOBonusPanel/ImgBG/TextDesc").GetComponent<Text>().text = UfoReward.ToString();
        MainCanvas.transform.Find("UFOBonusPanel/ImgBG/BtnGet/Text").GetComponent<Text>().text =
            LanguageManager.Instance.GetStringForId("1067");
    }

    /// <summary>
    /// The UFO reward is paid only through a reward video; payment happens in PanelVideoResult case
    /// 2.
    /// </summary>
    public void ButtonUfoRewardGetClick()
    {
        showVideo(2);
    }

    public void ButtonUfoRewardCloseClick()
    {
        MainCanvas.transform.Find("UFOBonusPanel").gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Fills the two menu texts from LanguageManager by string id; can be called again after a
    /// language change.
    /// </summary>
    public void RefreshLanguageView()
    {
        MainCanvas.transform.Find("MenuPanel/BtnEarnings/TextGet").GetComponent<Text>().text =
            LanguageManager.Instance.GetStringForId("1067");
        MainCanvas.transform.Find("MenuPanel/TextTitle").GetComponent<Text>().text =
            LanguageManager.Instance.GetStringForId("1068");

    }

    private void Update()
    {
        UpdateEarnings();
    }

    /// <summary>
    /// The small bar gains 0.002 per frame, so a tick completes after about 500 frames, which
    /// depends on frame rate, not on clock time. Each tick adds secendReward, clamps to
    /// limitReward, saves, updates the label and big bar, and resets the small bar. Saving happens
    /// on every tick, even when the value is already at the cap.
    /// </summary>
    void UpdateEarnings()
    {
        if (ImgPbSmall.GetComponent<Image>().fillAmount < 1)
        {
            ImgPbSmall.GetComponent<Image>().fillAmount += 0.002f;
        }
        else
        {
            GameDataManager.Instance.EarningReward = GameDataManager.Instance.EarningReward + secendReward;
            if (GameDataManager.Instance.EarningReward>=limitReward)
            {
                GameDataManager.Instance.EarningReward = limitReward;
            }
            
            GameDataManager.Instance.SaveData();
            
            Earning.text = GameDataManager.Instance.EarningReward.ToString();
            
            var cur = GameDataManager.Instance.EarningReward * 100f;
            var lim = limitReward * 100f;
            ImgPbBig.GetComponent<Image>().fillAmount = cur/lim;
            ImgPbSmall.GetComponent<Image>().fillAmount = 0;
        }
    }

    /// <summary>
    /// Builds a list of IDs of weapons whose "Unlock" field is not the string "true", then returns
    /// one at random, or "" if the list is empty. The pool grows with progress: below level 5 only
    /// pistols; below 10, or while secondaries are locked, main weapons and pistols; otherwise all
    /// three categories.
    /// </summary>
    string GetRandomWeaponId()
    {
        ArrayList canUnlockWeaponList = new ArrayList();

        if (GameDataManager.Instance.Level < 5)
        {
            for (int i = 0; i < WeaponManager.Instance.Pistols.Count; i++)
            {
                JsonData WeaponData = (JsonData) WeaponManager.Instance.Pistols[i];
                if (!WeaponData["Unlock"].ToString().Equals("true"))
                {
                    canUnlockWeaponList.Add(WeaponData["ID"].ToString());
                }
            }
        }
        else if (GameDataManager.Instance.Level < 10 || !GameDataManager.Instance.SecondaryIsUnlock)
        {
            for (int i = 0; i < WeaponManager.Instance.MainWeapons.Count; i++)
            {
                JsonData weaponData = (JsonData) WeaponManager.Instance.MainWeapons[i];
                if (!weaponData["Unlock"].ToString().Equals("true"))
                {
                    canUnlockWeaponList.Add(weaponData["ID"].ToString());
                }
            }
            for (int i = 0; i < WeaponManager.Instance.Pistols.Count; i++)
            {
                JsonData WeaponData = (JsonData) WeaponManager.Instance.Pistols[i];
                if (!WeaponData["Unlock"].ToString().Equals("true"))
                {
                    canUnlockWeaponList.Add(WeaponData["ID"].ToString());
                }
            }
        }
        else
        {
            for (int i = 0; i < WeaponManager.Instance.MainWeapons.Count; i++)
            {
                JsonData weaponData = (JsonData) WeaponManager.Instance.MainWeapons[i];
                if (!weaponData["Unlock"].ToString().Equals("true"))
                {
                    canUnlockWeaponList.Add(weaponData["ID"].ToString());
                }
            }
            for (int i = 0; i < WeaponManager.Instance.Pistols.Count; i++)
            {
                JsonData WeaponData = (JsonData) WeaponManager.Instance.Pistols[i];
                if (!WeaponData["Unlock"].ToString().Equals("true"))
                {
                    canUnlockWeaponList.Add(WeaponData["ID"].ToString());
                }
            }
            for (int i = 0; i < WeaponManager.Instance.SecondaryWeapons.Count; i++)
            {
                JsonData weaponData = (JsonData) WeaponManager.Instance.SecondaryWeapons[i];
                if (!weaponData["Unlock"].ToString().Equals("true"))
                {
                    canUnlockWeaponList.Add(weaponData["ID"].ToString());
                }
            }
        }

        if (canUnlockWeaponList.Count==0)
        {
            return "";
        }

        // Random.Range with ints excludes the upper bound, so any index from 0 to Count - 1 can be
        // picked.
        int randNum = UnityEngine.Random.Range(0, canUnlockWeaponList.Count);

        return canUnlockWeaponList[randNum].ToString();
    }
    
    /// <summary>
    /// Opens the free-trial panel for a random locked weapon and records it in WeaponManager as
    /// TryWeaponId, with its slot from SlotLimit[0] as TryWeaponType. It does nothing if
    /// GetRandomWeaponId returns "". Grade "Rare" and "Epic" get their own badge and colours; any
    /// other or missing grade gets the third style.
    /// </summary>
    void InitPanelMaxLevelWeaponTrial()
    {
        var tryWeaponId = GetRandomWeaponId();
        if (tryWeaponId.Equals(""))
        {
            return;
        }
        WeaponManager.Instance.TryWeaponId = tryWeaponId;
        var panel = MainCanvas.transform.Find("PanelMaxLevelWeaponTrial");
        panel.gameObject.SetActive(true);
        panel.Find("TextTitle").GetComponent<Text>().text =
            LanguageManager.Instance.GetStringForId("1071");
        panel.Find("BtnTrial/Text").GetComponent<Text>().text =
            LanguageManager.Instance.GetStringForId("1072");
        
        JsonData nowweaponData = WeaponManager.Instance.allWeaponsDic[tryWeaponId];
        var slotLimit = (int)nowweaponData["SlotLimit"][0];
        WeaponManager.Instance.TryWeaponType = slotLimit;

        string gradeUrl = "";
        var weaponIconUrl = "uiassets/weapons/" + tryWeaponId;
        var weaponIconGroupName = "uiassets/weapons/" + tryWeaponId+ "_OutLine";
        
        Color bgColor;
        Color borderColor;
        if (nowweaponData.ContainsKey("Grade") && nowweaponData["Grade"].ToString().Equals("Rare"))
        {
            gradeUrl = "uiassets/weaponlistpanelnew/icon16";
            // Any language other than EN loads the "_CN" badge sprite, while the weapon name below
            // uses CNName only for CN and Name for every other language.
            gradeUrl = GameDataManager.Instance.LanguageSelect == LanguageType.EN ? gradeUrl : gradeUrl + "_CN";
            bgColor = new Color(132/255f, 213/255f, 245/255f, 255/255f);
            borderColor = new Color(141/255f, 254/255f, 1, 255/255f);
        }
        else if (nowweaponData.ContainsKey("Grade") && nowweaponData["Grade"].ToString().Equals("Epic"))
        {
            gradeUrl = "uiassets/weaponlistpanelnew/icon05";
            gradeUrl = GameDataManager.Instance.LanguageSelect == LanguageType.EN ? gradeUrl : gradeUrl + "_CN";
            bgColor = new Color(164/255f,108/255f,181/255f);
            borderColor = new Color(245/255f,217/255f,254/255f);
        }
        else
        {
            gradeUrl = "uiassets/weaponlistpanelnew/icon07";
            gradeUrl = GameDataManager.Instance.LanguageSelect == LanguageType.EN ? gradeUrl : gradeUrl + "_CN";
            bgColor = new Color(64/255f,167/255f,81/255f,255/255f);
            borderColor = new Color(110/255f,246/255f,73/255f,255/255f);
        }
        
        Image ImgWeaponBG = panel.Find("ImgWeaponBG").GetComponent<Image>();
        ImgWeaponBG.color = bgColor;
        Image ImgWeaponIconOutline = panel.Find("ImgWeaponIconOutline").GetComponent<Image>();
        ImgWeaponIconOutline.color = borderColor;
        ImgWeaponIconOutline.sprite = Resources.Load(weaponIconGroupName, typeof(Sprite)) as Sprite;
        Image ImgWeaponIcon = panel.Find("ImgWeaponIcon").GetComponent<Image>();
        ImgWeaponIcon.sprite = Resources.Load(weaponIconUrl, typeof(Sprite)) as Sprite;
        Image ImgGrade = panel.Find("ImgGrade").GetComponent<Image>();
        ImgGrade.sprite = Resources.Load(gradeUrl, typeof(Sprite)) as Sprite;
        var cnName = panel.Find("TextWeaponName");
        cnName.GetComponent<Text>().text = GameDataManager.Instance.LanguageSelect==LanguageType.CN ? nowweaponData["CNName"].ToString() : nowweaponData["Name"].ToString();
        // The slot button shows the trial weapon as soon as the panel opens; the trial itself is
        // only enabled by PanelVideoResult case 4.
        MainCanvas.transform.Find("SlotButtons").GetComponent<SlotButtons>()
                .RefreshSlotButtonGun(WeaponManager.Instance.TryWeaponId, WeaponManager.Instance.TryWeaponType);
    }

    public void ButtonPanelMaxLevelWeaponTrialCloseClick()
    {
        var panel = MainCanvas.transform.Find("PanelMaxLevelWeaponTrial");
        panel.gameObject.SetActive(false);
    }

    public void ButtonPanelMaxLevelWeaponTrialTryClick()
    {
        showVideo(4);
    }

    

    #region NewWeaponPanel

    /// <summary>
    /// Offers the level's unlockable weapon once per level. UnlockNewWeaponLevel is set to the
    /// current level before the table lookup, so a second call on the same level returns false even
    /// if the level has no entry. Returns true only when the level maps to a weapon whose "Unlock"
    /// is "false" and the panel was shown; Start uses this to choose between this offer and the
    /// trial panel.
    /// </summary>
    public bool InitNewWeaponPanel()
    {
        if (GameDataManager.Instance.UnlockNewWeaponLevel==GameDataManager.Instance.Level)
        {
            return false;
        }

        GameDataManager.Instance.UnlockNewWeaponLevel = GameDataManager.Instance.Level;
        
        if (!WeaponManager.Instance.LevelUnlockNewWeaponDic.ContainsKey(GameDataManager.Instance.UnlockNewWeaponLevel.ToString()))
        {
            return false;
        }

        var nowChange = WeaponManager.Instance.LevelUnlockNewWeaponDic[GameDataManager.Instance.UnlockNewWeaponLevel.ToString()];
        JsonData nowChangeData = WeaponManager.Instance.allWeaponsDic[nowChange];
        if (nowChangeData["Unlock"].ToString().Equals("false"))
        {
            curNewWeaponId = nowChange;
        
            var slotLimit = (int)nowChangeData["SlotLimit"][0];
            newWeaponPanelSlot = slotLimit;
            // Marks the slot button for this weapon's slot with the new-weapon badge;
            // ButtonPanelNewWeaponMoneyBuyClck, PanelVideoResult and ButtonPlayGameClick clear
            // these badges on slots 0 to 2.
            MainCanvas.transform.Find("SlotButtons").GetChild(slotLimit).Find("ImgNewWeapon").gameObject.SetActive(true);
        
            string gradeUrl = "";
            var weaponIconUrl = "uiassets/weapons/" + nowChange;
            
            Color bgColor;
            if (nowChangeData.ContainsKey("Grade") && nowChangeData["Grade"].ToString().Equals("Rare"))
            {
                gradeUrl = "uiassets/weaponlistpanelnew/icon16";
                gradeUrl = GameDataManager.Instance.LanguageSelect == LanguageType.EN ? gradeUrl : gradeUrl + "_CN";
                bgColor = new Color(132/255f, 213/255f, 245/255f, 255/255f);
            }
            else if (nowChangeData.ContainsKey("Grade") && nowChangeData["Grade"].ToString().Equals("Epic"))
            {
                gradeUrl = "uiassets/weaponlistpanelnew/icon05";
                gradeUrl = GameDataManager.Instance.LanguageSelect == LanguageType.EN ? gradeUrl : gradeUrl + "_CN";
                bgColor = new Color(164/255f,108/255f,181/255f);
            }
            else
            {
                gradeUrl = "uiassets/weaponlistpanelnew/icon07";
                gradeUrl = GameDataManager.Instance.LanguageSelect == LanguageType.EN ? gradeUrl : gradeUrl + "_CN";
                bgColor = new Color(64/255f,167/255f,81/255f,255/255f);
            }
            MainCanvas.transform.Find("PanelNewWeapon").gameObject.SetActive(true);
            
            Image ImgWeaponBG = MainCanvas.transform.Find("PanelNewWeapon/ImageBG/ImgWeaponBG").GetComponent<Image>();
            ImgWeaponBG.color = bgColor;
            
            MainCanvas.transform.Find("PanelNewWeapon/ImageBG/TextTitle").GetComponent<Text>().text =
                LanguageManager.Instance.GetStringForId("1073");
            MainCanvas.transform.Find("PanelNewWeapon/ImageBG/GroupMoneyBuy/BtnMoneyBuy/Text").GetComponent<Text>().text =
                LanguageManager.Instance.GetStringForId("1046");
            MainCanvas.transform.Find("PanelNewWeapon/ImageBG/BtnVideoBuy/Text").GetComponent<Text>().text =
                LanguageManager.Instance.GetStringForId("1046");
            MainCanvas.transform.Find("PanelNewWeapon/ImageBG/BtnVideoBuy/Text1").GetComponent<Text>().text =
                LanguageManager.Instance.GetStringForId("1092");
        
        
            // A "Diamond" key means a diamond price; otherwise the price is read from "Coins". For
            // a weapon with both keys, diamonds win here.
            string spritePath = nowChangeData.ContainsKey("Diamond") ? "uiassets/main/dimond_icon" : "uiassets/main/coin_icon";
            string moneyTypeName = nowChangeData.ContainsKey("Diamond") ? "Diamond" : "Coins";
            var cnName = MainCanvas.transform.Find("PanelNewWeapon/ImageBG/TextWeaponName");
            cnName.GetComponent<Text>().text = GameDataManager.Instance.LanguageSelect==LanguageType.CN ? nowChangeData["CNName"].ToString() : nowChangeData["Name"].ToString();
            Image ImgWeaponIcon = MainCanvas.transform.Find("PanelNewWeapon/ImageBG/ImgWeaponIcon").GetComponent<Image>();
            ImgWeaponIcon.sprite = Resources.Load(weaponIconUrl, typeof(Sprite)) as Sprite;
            var moneyIcon = MainCanvas.transform.Find("PanelNewWeapon/ImageBG/GroupMoneyBuy/ImgMoney");
            moneyIcon.GetComponent<Image>().sprite = Resources.Load(spritePath, typeof(Sprite)) as Sprite;
            MainCanvas.transform.Find("PanelNewWeapon/ImageBG/GroupMoneyBuy/TextMoney").GetComponent<Text>().text =
                nowChangeData[moneyTypeName].ToString();
        
            // Exactly one buy path is shown: the money button when the player can afford the
            // price, otherwise the video button. With neither price key, canBuy stays false and
            // only the video option appears.
            bool canBuy = false;
            if (nowChangeData.ContainsKey("Diamond"))
            {
                var needD = int.Parse(nowChangeData["Diamond"].ToString());
                canBuy = needD <= GameDataManager.Instance.Diamond;
            }
            else if (nowChangeData.ContainsKey("Coins"))
            {
                var needC = int.Parse(nowChangeData["Coins"].ToString());
                canBuy = needC <= GameDataManager.Instance.Coins;
            }
        
            MainCanvas.transform.Find("PanelNewWeapon/ImageBG/GroupMoneyBuy").gameObject.SetActive(canBuy);
            MainCanvas.transform.Find("PanelNewWeapon/ImageBG/BtnVideoBuy").gameObject.SetActive(!canBuy);
            
            return true;
        }
        else
        {
            return false;
        }
        
        
    }

    public void ButtonPanelNewWeaponCloseClik()
    {
        MainCanvas.transform.Find("PanelNewWeapon").gameObject.SetActive(false);
    }

    /// <summary>
    /// Buys the offered weapon with currency. This handler checks the "Coins" key before "Diamond".
    /// On success it subtracts the price, sets "Unlock" to "true" and falls through to equip the
    /// weapon. If funds are short or there is no price key, it shows the message box with only a
    /// Close button and returns without unlocking.
    /// </summary>
    public void ButtonPanelNewWeaponMoneyBuyClck()
    {
        JsonData nowweaponData = WeaponManager.Instance.allWeaponsDic[curNewWeaponId];
        if (nowweaponData.ContainsKey("Coins"))
        {
            var needCoin = int.Parse(nowweaponData["Coins"].ToString());
            if (needCoin<=GameDataManager.Instance.Coins)
            {
                CoinAndDiamondGroup.instance.RefreshCoinData(needCoin, "-",true);
                WeaponManager.Instance.ChangeWeaponPropertyData(curNewWeaponId, "Unlock", "true");
            }
            else
            {
                MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(true);
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextTitle").GetComponent<Text>().text =
                    LanguageManager.Instance.GetStringForId("1084");
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextContent").GetComponent<Text>().text =
                    LanguageManager.Instance.GetStringForId("1079");
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK/Text").GetComponent<Text>().text =
                    LanguageManager.Instance.GetStringForId("1086");
                // Listeners are cleared before the Close handler is added, since the message box
                // is shared and reused by other callers; without this, handlers would pile up on
                // each showing.
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").GetComponent<Button>().onClick.RemoveAllListeners();
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.RemoveAllListeners();
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.AddListener(()=>
                {
                    ButtonMessageBoxCancel();
                });
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").gameObject.SetActive(false);
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").gameObject.SetActive(true);
                return;
            }
        }
        else if (nowweaponData.ContainsKey("Diamond"))
        {
            var needD = int.Parse(nowweaponData["Diamond"].ToString());
            if (needD <= GameDataManager.Instance.Diamond)
            {
                CoinAndDiamondGroup.instance.RefreshDiamondData(needD, "-",true);
                WeaponManager.Instance.ChangeWeaponPropertyData(curNewWeaponId, "Unlock", "true");
            }
            else
            {
                MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(true);
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextTitle").GetComponent<Text>().text =
                    LanguageManager.Instance.GetStringForId("1084");
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextContent").GetComponent<Text>().text =
                    LanguageManager.Instance.GetStringForId("1079");
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK/Text").GetComponent<Text>().text =
                    LanguageManager.Instance.GetStringForId("1086");
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").GetComponent<Button>().onClick.RemoveAllListeners();
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.RemoveAllListeners();
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.AddListener(()=>
                {
                    ButtonMessageBoxCancel();
                });
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").gameObject.SetActive(false);
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").gameObject.SetActive(true);
                return;
            }
        }
        else
        {
            MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(true);
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextTitle").GetComponent<Text>().text =
                LanguageManager.Instance.GetStringForId("1084");
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextContent").GetComponent<Text>().text =
                LanguageManager.Instance.GetStringForId("1079");
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK/Text").GetComponent<Text>().text =
                LanguageManager.Instance.GetStringForId("1086");
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").GetComponent<Button>().onClick.RemoveAllListeners();
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.RemoveAllListeners();
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.AddListener(()=>
            {
                ButtonMessageBoxCancel();
            });
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").gameObject.SetActive(false);
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").gameObject.SetActive(true);
            return;
        }
        MainCanvas.transform.Find("PanelNewWeapon").gameObject.SetActive(false);

        for (int i = 0; i < 3; i++)
        {
            MainCanvas.transform.Find("SlotButtons").GetChild(i).Find("ImgNewWeapon").gameObject.SetActive(false);
        }

        // Equips the bought weapon into the slot it belongs to; a slot value matching none of the
        // three categories leaves the equipped ids unchanged but still refreshes the slot button.
        if (newWeaponPanelSlot == WeaponCategory.MainWeapons)
        {
            GameDataManager.Instance.MainWeaponId = curNewWeaponId;
        }
        else if (newWeaponPanelSlot == WeaponCategory.Pistols)
        {
            GameDataManager.Instance.PistolId = curNewWeaponId;
        }
        else if (newWeaponPanelSlot == WeaponCategory.SecondaryWeapons)
        {
            GameDataManager.Instance.SecondaryWeaponId = curNewWeaponId;
        }
        MainCanvas.transform.Find("SlotButtons").GetComponent<SlotButtons>()
            .RefreshSlotButtonGun(curNewWeaponId, newWeaponPanelSlot);
    }

    public void ButtonPanelNewWeaponVideoBuyClck()
    {
        showVideo(3);
    }
    #endregion
    public void ButtonSettingClick()
    {
        MainCanvas.transform.Find("PanelSetting").gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Starts the level: it clears all badge icons on slots 0 to 2, passes the equipped ids to
    /// PlayerData, prepares drops, and lets the preloaded scene activate. It needs async to be set,
    /// which only happens after LoadSceneAsync has passed its first frame. The play button is
    /// hidden so it cannot be pressed twice.
    /// </summary>
    public void ButtonPlayGameClick()
    {
        for (int i = 0; i < 3; i++)
        {
            MainCanvas.transform.Find("SlotButtons").GetChild(i).Find("ImgNewWeapon").gameObject.SetActive(false);
            MainCanvas.transform.Find("SlotButtons").GetChild(i).Find("ImgMaxLevelFreeTrial").gameObject.SetActive(false);
            MainCanvas.transform.Find("SlotButtons").GetChild(i).Find("ImgCanUpgrade").gameObject.SetActive(false);
            MainCanvas.transform.Find("SlotButtons").GetChild(i).Find("ImgLvUp").gameObject.SetActive(false);
        }
        

        
        var curMain = GameDataManager.Instance.MainWeaponId;
        var curSub = GameDataManager.Instance.PistolId;
        var curSecondary = GameDataManager.Instance.SecondaryWeaponId;
        PlayerData.Instance.SetPlayerData(curMain, curSub, curSecondary, null);

        WaveControl.InitRandDropItem();
        
        async.allowSceneActivation = true;
        Resources.UnloadUnusedAssets();
        MainCanvas.transform.Find("MenuPanel/BtnPlay").gameObject.SetActive(false);
        StartCoroutine(DestroyMenuPanel());
    }

    /// <summary>
    /// The wait ends when the load progress reaches 1, which Unity reports only after activation is
    /// allowed, so this runs after ButtonPlayGameClick. It then starts the waves, stops the menu
    /// music, shows the HUD and destroys the menu-only panels. Each Find must succeed, or the
    /// chained gameObject access throws and the steps after it are skipped.
    /// </summary>
    IEnumerator DestroyMenuPanel()
    {
        yield return new WaitUntil(CurAnimIsWalk);
        GameObject.Find("zombiePanel").GetComponent<WaveControl>().Init();
        yield return new WaitForEndOfFrame();
        SAudio.Instance().StopBgm();
        MainCanvas.transform.Find("HUD").gameObject.SetActive(true);
        MainCanvas.transform.Find("MenuPanel").gameObject.SetActive(false);
        Destroy(MainCanvas.transform.Find("MenuPanel").gameObject);
        Destroy(MainCanvas.transform.Find("GroupUFO").gameObject);
        Destroy(MainCanvas.transform.Find("GroupWeaponListNew").gameObject);
        Destroy(MainCanvas.transform.Find("ShopPanel").gameObject);
        Destroy(MainCanvas.transform.Find("UFOBonusPanel").gameObject);
        Destroy(MainCanvas.transform.Find("PanelSetting").gameObject);
        Destroy(MainCanvas.transform.Find("PanelNewWeapon").gameObject);
        Destroy(MainCanvas.transform.Find("PanelGetNewWeapon").gameObject);
        Destroy(MainCanvas.transform.Find("PanelWeaponUpgradeOver").gameObject);
        Destroy(MainCanvas.transform.Find("PanelMaxLevelWeaponTrial").gameObject);
        Destroy(MainCanvas.transform.Find("PanelUpgradeWeapon").gameObject);
        Destroy(MainCanvas.transform.Find("CommentPanel").gameObject);
        Destroy(MainCanvas.transform.Find("MultiplicityEarningPanel").gameObject);
        Destroy(MainCanvas.transform.Find("LoginRewardPanel").gameObject);
        Destroy(MainCanvas.transform.Find("PanelChangeMap").gameObject);
        var androidNode = Instantiate(Resources.Load("prefabs/androidNode")) as GameObject;
        // Renamed so the instance does not keep the "(Clone)" suffix Unity adds to instantiated
        // objects.
        androidNode.name = "androidNode";
    }

    /// <summary>
    /// Despite its name, this only reports whether the scene load has finished (progress at or
    /// above 1).
    /// </summary>
    bool CurAnimIsWalk()
    {
        return async.progress >= 1f;
    }
    
    /// <summary>
    /// Shows the idle-earnings claim panel with the stored amount for a normal claim and three
    /// times that amount for the video claim; 500 stored shows 500 and 1500. With nothing stored,
    /// the normal button is disabled and the video button hidden.
    /// </summary>
    void InitMultiplicityEarningPanel()
    {
        MainCanvas.transform.Find("MultiplicityEarningPanel").gameObject.SetActive(true);
        MainCanvas.transform.Find("MultiplicityEarningPanel/ImgBG/BtnNormalGet/TextEarnings").GetComponent<Text>().text =
            GameDataManager.Instance.EarningReward.ToString();
        MainCanvas.transform.Find("MultiplicityEarningPanel/ImgBG/VideoGet/TextEarnings").GetComponent<Text>().text =
            (GameDataManager.Instance.EarningReward*3).ToString();
        MainCanvas.transform.Find("MultiplicityEarningPanel/ImgBG/BtnNormalGet/Text").GetComponent<Text>().text =
            LanguageManager.Instance.GetStringForId("1067");
        MainCanvas.transform.Find("MultiplicityEarningPanel/ImgBG/BtnVideoGet/Text").GetComponent<Text>().text =
            LanguageManager.Instance.GetStringForId("1070");
        MainCanvas.transform.Find("MultiplicityEarningPanel/ImgBG/TextTitle").GetComponent<Text>().text =
            LanguageManager.Instance.GetStringForId("1069");
        // Reads the amount back from the label it just wrote, so the label text must stay a plain
        // integer for int.Parse to succeed.
        if (int.Parse(MainCanvas.transform
                .Find("MultiplicityEarningPanel/ImgBG/BtnNormalGet/TextEarnings").GetComponent<Text>().text) == 0)
        {
            MainCanvas.transform.Find("MultiplicityEarningPanel/ImgBG/BtnNormalGet").GetComponent<Button>().interactable =
                false;
            MainCanvas.transform.Find("MultiplicityEarningPanel/ImgBG/BtnVideoGet").gameObject.SetActive(false);
        }
        else
        {
            MainCanvas.transform.Find("MultiplicityEarningPanel/ImgBG/BtnNormalGet").GetComponent<Button>().interactable =
                true;
            MainCanvas.transform.Find("MultiplicityEarningPanel/ImgBG/BtnVideoGet").gameObject.SetActive(true);
        }
        
    }

    public void ButtonMultiplicityClose()
    {
        MainCanvas.transform.Find("MultiplicityEarningPanel").gameObject.SetActive(false);
    }

    /// <summary>
    /// Pays the amount shown on the normal-claim label, not a fresh read of EarningReward, then
    /// empties the store and updates the menu label.
    /// </summary>
    public void ButtonMultiplicityEarningPanelNormalGet()
    {
        int addCoin = int.Parse(MainCanvas.transform.Find("MultiplicityEarningPanel/ImgBG/BtnNormalGet/TextEarnings").GetComponent<Text>().text);
        GameDataManager.Instance.EarningReward = 0;
        Earning.text = GameDataManager.Instance.EarningReward.ToString();
        CoinAndDiamondGroup.instance.RefreshCoinData(addCoin, "+",true,true);
        MainCanvas.transform.Find("MultiplicityEarningPanel").gameObject.SetActive(false);
    }

    public void ButtonMultiplicityEarningPanelVideoGet()
    {
        showVideo(1);
    }
    
    public void ButtonEarningsClick()
    {
        InitMultiplicityEarningPanel();
    }

    public void ButtonActivityClick()
    {
        Debug.Log(" this is activity click");
    }

    /// <summary>
    /// Hides the shared message box; the int argument is not used.
    /// </summary>
    private void ButtonMessageBoxOk(int i=0)
    {
        MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(false);
    }

    private void ButtonMessageBoxCancel()
    {
        MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays a reward video when one is ready and records which offer it belongs to in curAdValue
    /// (1 earnings x3, 2 UFO, 3 new weapon, 4 weapon trial). Otherwise it shows the shared message
    /// box with only a Close button, and curAdValue is left unchanged.
    /// </summary>
    private void showVideo(int i)
    {
        if (AndroidFunc.Instance.HasRewardAd())
        {
            AndroidFunc.Instance.ShowRewardAd(i);
            curAdValue = i;
        }
        else
        {
            MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(true);
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextTitle").GetComponent<Text>().text =
                LanguageManager.Instance.GetStringForId("1084");
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextContent").GetComponent<Text>().text =
                LanguageManager.Instance.GetStringForId("1088");
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK/Text").GetComponent<Text>().text =
                LanguageManager.Instance.GetStringForId("1086");
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").GetComponent<Button>().onClick.RemoveAllListeners();
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.RemoveAllListeners();
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.AddListener(()=>
            {
                ButtonMessageBoxCancel();
            });
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").gameObject.SetActive(false);
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Grants the reward for a finished video, keyed by the same ids showVideo takes; ids outside 1
    /// to 4 do nothing. It does not reset curAdValue.
    /// </summary>
    public void PanelVideoResult(int id)
    {
        switch (id)
        {
            case 1:
                // Case 1 pays the tripled amount from the video label set by
                // InitMultiplicityEarningPanel, so that panel must have been opened first.
                int addCoin = int.Parse(MainCanvas.transform.Find("MultiplicityEarningPanel/ImgBG/VideoGet/TextEarnings").GetComponent<Text>().text);
                GameDataManager.Instance.EarningReward = 0;
                Earning.text = GameDataManager.Instance.EarningReward.ToString();
                CoinAndDiamondGroup.instance.RefreshCoinData(addCoin, "+",true,true);
                MainCanvas.transform.Find("MultiplicityEarningPanel").gameObject.SetActive(false);
                break;
            case 2:
                CoinAndDiamondGroup.instance.RefreshCoinData(UfoReward, "+",true,true);
                MainCanvas.transform.Find("UFOBonusPanel").gameObject.SetActive(false);
                break;
            case 3:
                // Case 3 unlocks the offered weapon with no currency check, then clears badges and
                // equips it exactly as a successful money buy does.
                WeaponManager.Instance.ChangeWeaponPropertyData(curNewWeaponId, "Unlock", "true");
                MainCanvas.transform.Find("PanelNewWeapon").gameObject.SetActive(false);
                for (int k = 0; k < 3; k++)
                {
                    MainCanvas.transform.Find("SlotButtons").GetChild(k).Find("ImgNewWeapon").gameObject.SetActive(false);
                }
                if (newWeaponPanelSlot == WeaponCategory.MainWeapons)
                {
                    GameDataManager.Instance.MainWeaponId = curNewWeaponId;
                }
                else if (newWeaponPanelSlot == WeaponCategory.Pistols)
                {
                    GameDataManager.Instance.PistolId = curNewWeaponId;
                }
                else if (newWeaponPanelSlot == WeaponCategory.SecondaryWeapons)
                {
                    GameDataManager.Instance.SecondaryWeaponId = curNewWeaponId;
                }
                MainCanvas.transform.Find("SlotButtons").GetComponent<SlotButtons>()
                    .RefreshSlotButtonGun(curNewWeaponId, newWeaponPanelSlot);
                break;
            case 4:
                // Case 4 turns the trial on for the weapon chosen by InitPanelMaxLevelWeaponTrial
                // and shows it on its slot button.
                WeaponManager.Instance.CanTryWeapon = true;
                MainCanvas.transform.Find("SlotButtons").GetComponent<SlotButtons>()
                    .RefreshSlotButtonGun(WeaponManager.Instance.TryWeaponId, WeaponManager.Instance.TryWeaponType);
                var panel = MainCanvas.transform.Find("PanelMaxLevelWeaponTrial");
                panel.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Called when a video is closed; hides the panel belonging to the pending offer and resets
    /// curAdValue to -1, so a repeated call hides nothing.
    /// </summary>
    public void PanelVieoClose()
    {
        switch (curAdValue)
        {
            case 1:
                MainCanvas.transform.Find("MultiplicityEarningPanel").gameObject.SetActive(false);
                break;
            case 2:
                MainCanvas.transform.Find("UFOBonusPanel").gameObject.SetActive(false);
                break;
            case 3:
                MainCanvas.transform.Find("PanelNewWeapon").gameObject.SetActive(false);
                break;
            case 4:
                MainCanvas.transform.Find("PanelMaxLevelWeaponTrial").gameObject.SetActive(false);
                break;
        }
        curAdValue = -1;
    }
}
