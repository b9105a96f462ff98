/*
 * Drives the in-level battle overlay and its end-of-level panels. Start fills the level badges,
 * life bar, enemy gauge, throw slot and language-specific sprites, then equips the selected
 * weapon, or the trial weapon when its category matches. Update runs three one-minute buff timers
 * and fades the head-shot banner. Gameplay code reports damage, kills and drops through
 * RefreshLife, SubEnemy/RefreshEnemyNum, HeadKill and RefreshDropGoods; life reaching zero opens
 * the lose panel at once, and enemies reaching zero open the win panel five seconds later. Reward
 * ads follow a fixed order: showVideo records curAdValue, PanelVideoResult sets a per-id flag, and
 * PanelVieoClose acts on that flag and resets curAdValue to -1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HUD : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it points to the most recently awakened HUD; other scripts reach the
    /// overlay through it.
    /// </summary>
    public static HUD instance;
    /// <summary>
    /// Looked up by the name "Canvas" in Start. Drop feedback, the win, lose and message panels,
    /// and the tutorials all go through it, so they need Start to have run first.
    /// </summary>
    private GameObject MainCanvas;
    /// <summary>
    /// Per-level tallies that only RefreshDropGoods adds to. InitWinPanel shows them on the win
    /// panel, and PanelVieoClose passes them to the double-reward view.
    /// </summary>
    private int curLevelDropDiamonds, curLevelNormlKillCoins, curLevelHeadKillCoins;
    /// <summary>
    /// Ranges up to 5. Healing in RefreshLife clamps it there, and RefreshLifeGroup shows life / 5
    /// as the bar fill, so life 3 gives a fill of 0.6.
    /// </summary>
    private int life = 5;
    /// <summary>
    /// Both counts start equal so the gauge reads 100% until InitAllEnemy replaces them with the
    /// real number of wave children.
    /// </summary>
    private int curEnemyNum = 100;
    private int allEnemyNum = 100;
    /// <summary>
    /// Cleared whenever the game pauses or an end panel opens, and set again when play resumes.
    /// </summary>
    private bool perspectiveIsCanMove = true;
    /// <summary>
    /// The setter writes the raw value. It skips the clamp to 5, the lose check and the bar refresh
    /// that RefreshLife performs.
    /// </summary>
    public int Life
    {
        get
        {
            return life;
        }

        set
        {
            life = value;
        }
    }

    public bool PerspectiveIsCanMove
    {
        get
        {
            return this.perspectiveIsCanMove;
        }

        set
        {
            this.perspectiveIsCanMove = value;
        }
    }

    /// <summary>
    /// -1 means no reward ad is pending. showVideo stores 9, 10 or 11 here, and PanelVieoClose
    /// consumes it and sets it back to -1.
    /// </summary>
    private int curAdValue = -1;

    void Awake()
    {
        // Set in Awake rather than Start so other objects can use HUD.instance from their own
        // Start.
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Counts one more battle start each time this HUD starts.
        GameDataManager.Instance.RandomTryWeapon++;
        MainCanvas = GameObject.Find("Canvas");
        // Fills the previous, current and next level numbers. At Level 1 the previous badge would
        // read 0, so the check below hides it.
        Transform LevelGroupTransForm = transform.Find("HUDTitle/ImgLevelGroup");
        Text textCurrentLevel = LevelGroupTransForm.Find("TextCurrentLevel").GetComponent<Text>();
        textCurrentLevel.text = GameDataManager.Instance.Level.ToString();
        Text lastLevelText = LevelGroupTransForm.Find("ImgLastLevel/TextLastLevel").GetComponent<Text>();
        lastLevelText.text = (GameDataManager.Instance.Level - 1).ToString();
        Text nextLevelText = LevelGroupTransForm.Find("ImgNextLevel/TextLastLevel").GetComponent<Text>();
        nextLevelText.text = (GameDataManager.Instance.Level + 1).ToString();
        if (GameDataManager.Instance.Level - 1 == 0)
        {
            LevelGroupTransForm.Find("ImgLastLevel").gameObject.SetActive(false);
        }
        else
        {
            LevelGroupTransForm.Find("ImgLastLevel").gameObject.SetActive(true);
        }

        // The child image marks the fixed-perspective mode. ButtonGenSuiClick keeps it in sync
        // when the mode is toggled.
        transform.Find("BtnGenSui/Image").gameObject.SetActive(GameDataManager.Instance.IsFixedPerspective);


        // Brings every gauge in line with the starting field values and the saved data before the
        // first frame is drawn.
        RefreshLifeGroup();
        RefreshEnemyUi();
        RefreshThrowSlotView();
        RefreshViewForLanguage();

        // Picks the saved weapon for the selected category. An active trial weapon replaces it
        // only when the trial's category is the one selected, so a trial pistol does not override
        // a selected main weapon.
        string weaponid = "";
        if (GameDataManager.Instance.CurSelectWeaponType == WeaponCategory.MainWeapons)
        {
            weaponid = GameDataManager.Instance.MainWeaponId;
            if (WeaponManager.Instance.CanTryWeapon)
            {
                if (WeaponManager.Instance.TryWeaponType == WeaponCategory.MainWeapons)
                {
                    weaponid = WeaponManager.Instance.TryWeaponId;
                }
            }
        }
        else if (GameDataManager.Instance.CurSelectWeaponType == WeaponCategory.Pistols)
        {
            weaponid = GameDataManager.Instance.PistolId;
            if (WeaponManager.Instance.CanTryWeapon)
            {
                if (WeaponManager.Instance.TryWeaponType == WeaponCategory.Pistols)
                {
                    weaponid = WeaponManager.Instance.TryWeaponId;
                }
            }
        }
        else if (GameDataManager.Instance.CurSelectWeaponType == WeaponCategory.SecondaryWeapons)
        {
            weaponid = GameDataManager.Instance.SecondaryWeaponId;
            if (WeaponManager.Instance.CanTryWeapon)
            {
                if (WeaponManager.Instance.TryWeaponType == WeaponCategory.SecondaryWeapons)
                {
                    weaponid = WeaponManager.Instance.TryWeaponId;
                }
            }
        }
        Weapon.ChangeWeapon(weaponid, true);

        // Level 1 shows tutorial step 3 after 1 second. Level 5 with a pistol selected first
        // presses slot 0, then shows step 6 after 1.5 seconds. Invoke runs on scaled time, so a
        // pause delays these.
        if (GameDataManager.Instance.Level == 1)
        {
            Invoke("initTeaching", 1);
        }
        else if (GameDataManager.Instance.Level == 5)
        {
            if (GameDataManager.Instance.CurSelectWeaponType == WeaponCategory.Pistols)
            {
                GameObject.Find("SlotButtons").GetComponent<SlotButtons>().ButtonSlotClick(0);
                Invoke("initTeaching2", 1.5f);
            }
        }

    }

    void Update()
    {
        // The three buff timers measure wall-clock UTC time, so they keep counting while
        // Time.timeScale is 0.
        if (IsOpenFence)
        {
            updateFence();
        }
        if (IsOpenInfinityAmmo)
        {
            updateInfinityAmmo();
        }
        if (IsOpenRapidReload)
        {
            updateRapidReload();
        }
        // Fades the head-shot banner by 0.005 alpha per frame, so a full fade from 1 takes 200
        // frames, about 3.3 s at 60 fps. When it reaches 0 the combo count resets, which means a
        // combo lasts only while the banner is still visible.
        if (isStartHeadKill)
        {
            CanvasGroup headShotGroup = transform.Find("GroupHeadShot").GetComponent<CanvasGroup>();
            headShotGroup.alpha = headShotGroup.alpha - 0.005f;
            if (headShotGroup.alpha <= 0)
            {
                headKillBatterNum = 0;
                isStartHeadKill = false;
            }
        }
    }

    private void initTeaching()
    {
        //教学第三步
        string teachKey = "teach3";
        // The flag is set and saved before the panel is shown, so each tutorial step appears only
        // once per save.
        if (!GameDataManager.Instance.TeachData[teachKey])
        {
            GameDataManager.Instance.TeachData[teachKey] = true;
            GameDataManager.Instance.SaveData();
            MainCanvas.transform.Find("Teaching").GetComponent<TeachingControl>().Show(3);
        }

    }


    private void initTeaching2()
    {
        string teachKey = "teach6";
        if (!GameDataManager.Instance.TeachData[teachKey])
        {
            GameDataManager.Instance.TeachData[teachKey] = true;
            GameDataManager.Instance.SaveData();
            MainCanvas.transform.Find("Teaching").GetComponent<TeachingControl>().Show(6);
        }
    }

    /// <summary>
    /// Chooses the _CN sprite variants when the language is CN and the default sprites otherwise.
    /// It then fills the buff, auto-fire and temporary-slot labels from LanguageManager string ids.
    /// </summary>
    private void RefreshViewForLanguage()
    {
        string reloadImgName = GameDataManager.Instance.LanguageSelect == LanguageType.CN ? "uiassets/battle/reload_CN" : "uiassets/battle/reload";
        transform.Find("BtnReloadWeapon").GetComponent<Image>().sprite = Resources.Load(reloadImgName, typeof(Sprite)) as Sprite;

        string warningImgName = GameDataManager.Instance.LanguageSelect == LanguageType.CN ? "uiassets/battle/boss_level_tips_CN" : "uiassets/battle/boss_level_tips";
        transform.Find("BossWarning/Image").GetComponent<Image>().sprite = Resources.Load(warningImgName, typeof(Sprite)) as Sprite;

        string autoOnImgName = GameDataManager.Instance.LanguageSelect == LanguageType.CN ? "uiassets/battle/lianshe_CN" : "uiassets/battle/lianshe";
        transform.Find("BtnAUTOFire").GetComponent<Image>().sprite = Resources.Load(autoOnImgName, typeof(Sprite)) as Sprite;


        string autoOffImgName = GameDataManager.Instance.LanguageSelect == LanguageType.CN ? "uiassets/battle/lianshe_CN_1" : "uiassets/battle/lianshe_1";
        transform.Find("BtnAUTOFire/BtnAUTOFire").GetComponent<Image>().sprite = Resources.Load(autoOffImgName, typeof(Sprite)) as Sprite;


        string fixedImgName = GameDataManager.Instance.LanguageSelect == LanguageType.CN ? "uiassets/battle/gensui_h_CN" : "uiassets/battle/gensui_h";
        transform.Find("BtnGenSui").GetComponent<Image>().sprite = Resources.Load(fixedImgName, typeof(Sprite)) as Sprite;


        string fixedOnImgName = GameDataManager.Instance.LanguageSelect == LanguageType.CN ? "uiassets/battle/gensui_CN" : "uiassets/battle/gensui";
        transform.Find("BtnGenSui/Image").GetComponent<Image>().sprite = Resources.Load(fixedOnImgName, typeof(Sprite)) as Sprite;


        string hpImgName = GameDataManager.Instance.LanguageSelect == LanguageType.CN ? "uiassets/battle/life_2_CN" : "uiassets/battle/life_2";
        transform.Find("GroupLife").GetComponent<Image>().sprite = Resources.Load(hpImgName, typeof(Sprite)) as Sprite;

        this.transform.Find("BuffTimerGroup/InfinityAmmoGroup/TextInfinityAmmo").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1051");
        this.transform.Find("BuffTimerGroup/RapidReloadGroup/TextRapidReload").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1052");
        this.transform.Find("BuffTimerGroup/FenceGroup/TextFence").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1053");
        this.transform.Find("BtnAUTOFire/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1054");
        this.transform.Find("BtnTempWeaponSlot/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1055");

    }

    /// <summary>
    /// good must match one of three exact keys; any other string changes nothing. Only normal-kill
    /// coins play the gem sound. Each branch adds to its per-level tally, plays the counter
    /// animation and adds num to the shared coin/diamond display.
    /// </summary>
    public void RefreshDropGoods(int num, string good)
    {
        if (good.Equals("NormlKillCoin"))
        {
            SAudio.Instance().PlayEffect("OGG/gem.ogg", 1, -1);
            curLevelNormlKillCoins += num;
            MainCanvas.transform.Find("CoinAndDiamondGroup/CoinGroup").GetComponent<Animation>().Play();
            CoinAndDiamondGroup.instance.RefreshCoinData(num, "+");
        }
        else if (good.Equals("HeadKillCoin"))
        {
            curLevelHeadKillCoins += num;
            MainCanvas.transform.Find("CoinAndDiamondGroup/CoinGroup").GetComponent<Animation>().Play();
            MainCanvas.transform.Find("CoinAndDiamondGroup").GetComponent<CoinAndDiamondGroup>().RefreshCoinData(num, "+");
        }
        else if (good.Equals("Diamond"))
        {
            curLevelDropDiamonds += num;
            MainCanvas.transform.Find("CoinAndDiamondGroup/DiamondGroup").GetComponent<Animation>().Play();
            CoinAndDiamondGroup.instance.RefreshDiamondData(num, "+");
        }


    }

    /// <summary>
    /// Activates the boss banner with a warning sound; no code in this class hides it again.
    /// </summary>
    public void BossWarning()
    {
        SAudio.Instance().PlayEffect("warning.ogg", 1, -1);
        transform.Find("BossWarning").gameObject.SetActive(true);
    }

    /// <summary>
    /// Current head-shot combo. HeadKill raises it by one and Update resets it to 0 when the banner
    /// has fully faded.
    /// </summary>
    private int headKillBatterNum = 0;
    /// <summary>
    /// Highest combo reached in this level, shown on the GroupHeadShot2 label. It is never lowered.
    /// </summary>
    private int headKillMax = 0;
    private bool isStartHeadKill = false;

    /// <summary>
    /// Raises the combo, updates both counters, then builds a DOTween sequence: shrink to 0 in 0.1
    /// s, make the banner opaque, then pulse three times (0.05 s up, 0.1 s back), about 0.55 s in
    /// total. After that the fade starts and the coin flies. The coin is worth num times the combo,
    /// so num 10 on the third head shot pays 30.
    /// </summary>
    public void HeadKill(int num)
    {
        headKillBatterNum++;
        headKillMax = headKillBatterNum >= headKillMax ? headKillBatterNum : headKillMax;
        this.transform.Find("GroupHeadShot2/Text").GetComponent<Text>().text = "X" + headKillMax;
        this.transform.Find("GroupHeadShot/Image/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1066");
        this.transform.Find("GroupHeadShot/Image/TextCoin").GetComponent<Text>().text = "X" + headKillBatterNum;
        Transform headKillTransForm = this.transform.Find("GroupHeadShot");
        Sequence seq = DOTween.Sequence();
        seq.Append(headKillTransForm.DOScale(new Vector3(0, 0, 0), 0.1f));
        float[] bigScales = new float[] { 1.5f, 1.3f, 1.1f };
        float normalScale = 1;
        // Later combos pulse larger and rest larger. Combo 1 uses 1.5/1.3/1.1 with rest 1; combo 2
        // uses 1.7/1.5/1.3 with rest 1.2; combo 3 uses 1.9/1.7/1.5 with rest 1.4; combo 4 and
        // above use 2.1/1.9/1.7 with rest 1.6.
        if (headKillBatterNum == 2)
        {
            bigScales[0] = 1.7f;
            bigScales[1] = 1.5f;
            bigScales[2] = 1.3f;
            normalScale = 1.2f;
        }
        else if (headKillBatterNum == 3)
        {
            bigScales[0] = 1.9f;
            bigScales[1] = 1.7f;
            bigScales[2] = 1.5f;
            normalScale = 1.4f;
        }
        else if (headKillBatterNum > 3)
        {
            bigScales[0] = 2.1f;
            bigScales[1] = 1.9f;
            bigScales[2] = 1.7f;
            normalScale = 1.6f;
        }

        // The coin is created and placed at the banner immediately, but StartMove is only called
        // by the final callback, after the pulses finish.
        GameObject coinObj = (GameObject)Instantiate(Resources.Load("props/CoinNoRigidbody"));
        coinObj.GetComponent<CoinPrefabControl>().Init(num * headKillBatterNum, headKillTransForm.position);
        seq.AppendCallback(() =>
        {
            // Restores full opacity in case an earlier banner was partly faded by Update.
            headKillTransForm.GetComponent<CanvasGroup>().alpha = 1;
        });
        seq.Append(headKillTransForm.DOScale(new Vector3(bigScales[0], bigScales[0], bigScales[0]), 0.05f));
        seq.Append(headKillTransForm.DOScale(new Vector3(normalScale, normalScale, normalScale), 0.1f));
        seq.Append(headKillTransForm.DOScale(new Vector3(bigScales[1], bigScales[1], bigScales[1]), 0.05f));
        seq.Append(headKillTransForm.DOScale(new Vector3(normalScale, normalScale, normalScale), 0.1f));
        seq.Append(headKillTransForm.DOScale(new Vector3(bigScales[2], bigScales[2], bigScales[2]), 0.05f));
        seq.Append(headKillTransForm.DOScale(new Vector3(normalScale, normalScale, normalScale), 0.1f));
        seq.AppendCallback(() =>
        {
            // Lets Update start fading the banner. The combo keeps counting until that fade
            // reaches 0.
            isStartHeadKill = true;
        });
        seq.AppendCallback(() =>
        {
            coinObj.GetComponent<CoinPrefabControl>().StartMove();
        });
    }

    /// <summary>
    /// Shakes the banner for 0.5 s, then restores unit scale and starts the same fade that HeadKill
    /// starts.
    /// </summary>
    private void HeadKillEnd()
    {
        Debug.Log(this.transform.Find("GroupHeadShot"));
        Sequence seq = DOTween.Sequence();
        seq.Append(this.transform.Find("GroupHeadShot").DOShakeScale(0.5f, 1, 10, 90, true));
        seq.AppendCallback(() =>
        {
            this.transform.Find("GroupHeadShot").localScale = new Vector3(1, 1, 1);
            isStartHeadKill = true;
        });
    }

    public void BrokenScreen(Vector3 vec)
    {

        // Once the lose panel has been triggered, new screen damage effects are ignored until a
        // revive clears the latch.
        if (isInitLosePanel)
        {
            return;
        }
        SAudio.Instance().PlayEffect("brokenGrass.ogg", 1, -1);
        // Places the crack at the given position and resets its colour to opaque white, so a crack
        // that was fading reappears at full strength.
        this.transform.Find("GroupBroKenScreen").GetComponent<RectTransform>().position = vec;
        this.transform.Find("GroupBroKenScreen/Image").GetComponent<Image>().color = Color.white;
        StartCoroutine(BrokenScreenFadeOut());
    }

    public void SplashScreen()
    {
        this.transform.Find("GroupSplashScreen/Image").GetComponent<Image>().color = Color.white;
        StartCoroutine(SplashScreenFadeOut());
    }

    /// <summary>
    /// Holds the crack for 1 s of scaled time, then fades it out over 1 s.
    /// </summary>
    IEnumerator BrokenScreenFadeOut()
    {
        yield return new WaitForSeconds(1);
        this.transform.Find("GroupBroKenScreen/Image").GetComponent<Image>().DOFade(0, 1);
    }

    IEnumerator SplashScreenFadeOut()
    {
        yield return new WaitForSeconds(1);
        this.transform.Find("GroupSplashScreen/Image").GetComponent<Image>().DOFade(0, 1);
    }

    /// <summary>
    /// Ignored after the lose panel has been triggered. Stops the reload prompt animation and
    /// places a claw mark on a random side.
    /// </summary>
    public void ClawMark()
    {
        if (isInitLosePanel)
        {
            return;
        }

        this.transform.Find("GroupReload").GetComponent<Animation>().Stop();
        // The integer overload excludes its upper bound, so side is 0 or 1. Side 1 mirrors the
        // mark with an x scale of -1 and uses its own x range.
        int side = UnityEngine.Random.Range(0, 2);
        float x, y;
        // y is drawn from -50 to 160. x is drawn from -84 to 196 on side 0 and from -217 to 10 on
        // side 1, both in anchored UI units.
        y = UnityEngine.Random.Range(-50.0f, 160);

        if (side == 0)
        {
            this.transform.Find("GroupClawMark").localScale = new Vector3(1, 1, 1);
            x = UnityEngine.Random.Range(-84.0f, 196);
        }
        else
        {
            this.transform.Find("GroupClawMark").localScale = new Vector3(-1, 1, 1);
            x = UnityEngine.Random.Range(-217.0f, 10);
        }
        this.transform.Find("GroupClawMark").GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        SAudio.Instance().PlayEffect("clawMark.ogg", 1, -1);
        this.transform.Find("GroupClawMark").GetComponent<Animation>().Play();
    }

    /// <summary>
    /// Each buff timer stores its start time when opened. Calling Open again restarts the full
    /// minute from that moment.
    /// </summary>
    bool IsOpenInfinityAmmo = false;
    DateTime InfinityAmmoTime;
    public void OpenInfinityAmmo()
    {
        InfinityAmmoTime = DateTime.UtcNow;
        IsOpenInfinityAmmo = true;
        transform.Find("BuffTimerGroup/InfinityAmmoGroup").gameObject.SetActive(true);
    }

    void updateInfinityAmmo()
    {
        if (!IsOpenInfinityAmmo)
        {
            return;
        }
        DateTime now = DateTime.UtcNow;
        TimeSpan sub = now - InfinityAmmoTime;
        // Fills the bar with the fraction of the minute used, so 15 s gives 0.25. The bar rises
        // toward full until the buff ends at 60000 ms.
        if (sub.TotalMilliseconds < 60000)
        {
            float fen = float.Parse((sub.TotalMilliseconds / 60000).ToString());
            this.transform.Find("BuffTimerGroup/InfinityAmmoGroup/PBInfinityAmmo").GetComponent<Image>().fillAmount = fen;
        }
        else
        {
            // On expiry the flag is cleared first so this branch runs once. The timer panel is
            // then hidden and the current weapon is told the buff is over.
            IsOpenInfinityAmmo = false;
            transform.Find("BuffTimerGroup/InfinityAmmoGroup").gameObject.SetActive(false);
            Weapon.CurUseWeapon.OnInfiniteAmmoEnd();
        }

    }

    bool IsOpenRapidReload = false;
    DateTime RapidReloadTime;
    public void OpenRapidReload()
    {
        RapidReloadTime = DateTime.UtcNow;
        IsOpenRapidReload = true;
        transform.Find("BuffTimerGroup/RapidReloadGroup").gameObject.SetActive(true);
    }

    void updateRapidReload()
    {
        if (!IsOpenRapidReload)
        {
            return;
        }
        DateTime now = DateTime.UtcNow;
        TimeSpan sub = now - RapidReloadTime;
        if (sub.TotalMilliseconds < 60000)
        {
            float fen = float.Parse((sub.TotalMilliseconds / 60000).ToString());
            this.transform.Find("BuffTimerGroup/RapidReloadGroup/PBRapidReload").GetComponent<Image>().fillAmount = fen;
        }
        else
        {
            IsOpenRapidReload = false;
            transform.Find("BuffTimerGroup/RapidReloadGroup").gameObject.SetActive(false);
            Weapon.CurUseWeapon.OnFastReloadEnd();
        }
    }

    bool IsOpenFence = false;
    DateTime FenceTime;
    public void OpenFence()
    {
        FenceTime = DateTime.UtcNow;
        IsOpenFence = true;
        transform.Find("BuffTimerGroup/FenceGroup").gameObject.SetActive(true);
    }

    void updateFence()
    {
        if (!IsOpenFence)
        {
            return;
        }
        DateTime now = DateTime.UtcNow;
        TimeSpan sub = now - FenceTime;
        if (sub.TotalMilliseconds < 60000)
        {
            float fen = float.Parse((sub.TotalMilliseconds / 60000).ToString());
            this.transform.Find("BuffTimerGroup/FenceGroup/PBFence").GetComponent<Image>().fillAmount = fen;
        }
        else
        {
            IsOpenFence = false;
            // The fence object is found by name when the buff ends and hidden through its
            // FenceItemControl.
            GameObject fenceBtn = GameObject.Find("Prop_Fence_01");
            fenceBtn.GetComponent<FenceItemControl>().Hide();
            transform.Find("BuffTimerGroup/FenceGroup").gameObject.SetActive(false);
        }
    }

    private int curWeaponState = 0;//0隐藏 1出现

    /// <summary>
    /// Read-only outside this class; ButtonAutoFireClick is the only place that flips it.
    /// </summary>
    public bool AutoFireState
    {
        get
        {
            return this.autoFireState;
        }
    }

    public bool IsPause
    {
        get
        {
            return IsPasue;
        }

        set
        {
            IsPasue = value;
        }
    }

    private bool autoFireState = false;
    private bool IsPasue = false;

    /// <summary>
    /// Does nothing if the requested state is already active. State 0 slides the slot bar in and
    /// makes it clickable, and slides the temporary slot out. State 1 does the reverse and makes
    /// the temporary slot clickable.
    /// </summary>
    public void ChangeMenuState(int i = 0)
    {
        if (curWeaponState == i)
        {
            return;
        }

        curWeaponState = i;
        if (i == 0)
        {
            GameObject.Find("SlotButtons").GetComponent<Animation>().Play("WeaponSlotIn");
            GameObject.Find("SlotButtons").GetComponent<CanvasGroup>().interactable = true;
            GameObject.Find("SlotButtons").GetComponent<CanvasGroup>().blocksRaycasts = true;

            transform.Find("BtnTempWeaponSlot").GetComponent<Animation>().Play("WeaponSlotOut");
        }
        else
        {
            GameObject.Find("SlotButtons").GetComponent<Animation>().Play("WeaponSlotOut");
            transform.Find("BtnTempWeaponSlot").GetComponent<Animation>().Play("WeaponSlotIn");
            transform.Find("BtnTempWeaponSlot").GetComponent<CanvasGroup>().interactable = true;
            transform.Find("BtnTempWeaponSlot").GetComponent<CanvasGroup>().blocksRaycasts = true;
        }

    }

    /// <summary>
    /// One-way latch. Once set, SubEnemy and RefreshEnemyNum return early, so the win panel is
    /// scheduled only once per level.
    /// </summary>
    private bool isInitWinPanel = false;

    /// <summary>
    /// Sets both the total and the remaining count to the current number of wave children, so the
    /// gauge restarts at 100%.
    /// </summary>
    public void InitAllEnemy(int i = 0)
    {
        this.allEnemyNum = this.curEnemyNum = this.GetAllZombiesCount();
        this.RefreshEnemyUi();
    }
    public void SubEnemy(int i)
    {
        if (isInitWinPanel)
        {
            Debug.Log(" you is win ");
            return;
        }
        // Clamps at zero and schedules the win panel 5 s later on scaled time. For example, with 3
        // enemies left, SubEnemy(5) gives -2, which becomes 0, and the win is scheduled.
        this.curEnemyNum -= i;
        if (this.curEnemyNum <= 0)
        {
            curEnemyNum = 0;
            isInitWinPanel = true;
            Invoke("InitWinPanel", 5);
        }
        this.RefreshEnemyUi();
    }


    public void RefreshEnemyNum()
    {
        if (isInitWinPanel)
        {
            Debug.Log(" you is win ");
            return;
        }
        // Recounts the enemies from the scene instead of subtracting. It uses the same zero check
        // and win scheduling as SubEnemy.
        curEnemyNum = this.GetAllZombiesCount();
        if (this.curEnemyNum <= 0)
        {
            curEnemyNum = 0;
            isInitWinPanel = true;
            Invoke("InitWinPanel", 5);
        }
        this.RefreshEnemyUi();
    }

    private int GetAllZombiesCount()
    {
        // Counts every direct child under the three wave containers, whether or not it is still
        // active.
        int wave1Count = GameObject.Find("zombiePanel/Wave1").transform.childCount;
        int wave2Count = GameObject.Find("zombiePanel/Wave2").transform.childCount;
        int wave3Count = GameObject.Find("zombiePanel/Wave3").transform.childCount;
        return wave1Count + wave2Count + wave3Count;
    }

    /// <summary>
    /// Set when life drops to 0. It blocks RefreshLife, BrokenScreen and ClawMark until
    /// PanelVieoClose clears it on a revive.
    /// </summary>
    bool isInitLosePanel = false;
    public void RefreshLife(int i, string sign = "-")
    {

        if (isInitLosePanel)
        {
            return;
        }
        // "+" heals and caps life at 5, so 4 + 5 gives 5. "-" deals damage unless the player is
        // invincible. Any other sign changes nothing but still refreshes the bar.
        if (sign.Equals("+"))
        {
            life += i;
            GameObject.Find("PoliceTape").GetComponent<PoliceTapeControl>().PlayNormal();

            if (life > 5)
            {
                life = 5;
            }
        }
        else if (sign.Equals("-"))
        {
            if (isInvincible)
            {
                return;
            }

            life -= i;
            SAudio.Instance().PlayEffect("hurt.ogg", 1, -1);
            this.transform.Find("ImgHurt").GetComponent<Animation>().Play();
            this.transform.Find("HurtSupLife").GetComponent<Animation>().Play();
            // The danger cue fires only when life lands exactly on 1. A hit that takes life from 2
            // straight to 0 skips it.
            if (life == 1)
            {
                SAudio.Instance().PlayEffect("heartbeat.ogg", 1, -1);
                GameObject.Find("PoliceTape").GetComponent<PoliceTapeControl>().PlayDanger();
            }
            // The latch is set before InitLosePanel so that hits arriving while the panel opens
            // are ignored.
            if (life <= 0)
            {
                isInitLosePanel = true;
                InitLosePanel();
            }
        }
        this.RefreshLifeGroup();
    }
    /// <summary>
    /// Converts to float so the ratio is not integer division. With 37 of 120 left, per is 0.308,
    /// the text reads 30% after truncation, and the zombie icon tweens over 0.2 s to y = -512 ×
    /// 0.692 ≈ -354.
    /// </summary>
    private void RefreshEnemyUi()
    {
        float curf = this.curEnemyNum;
        float allf = this.allEnemyNum;
        float per = curf / allf;
        int percent = (int)(per * 100);

        this.transform.Find("GroupEnemyRemain/ImgRemain").GetComponent<Image>().fillAmount = per;
        if (percent <= 0)
        {
            percent = 0;
        }
        this.transform.Find("GroupEnemyRemain/TextRemain").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1050") + percent + "%";
        RectTransform rt = this.transform.Find("GroupEnemyRemain/Zombie").GetComponent<RectTransform>();
        // The icon slides from y 0 when every enemy remains down to y -512 when none remain.
        float targetY = -512.0f * (1 - per);
        Vector3 p = new Vector3(this.transform.Find("GroupEnemyRemain/Zombie").GetComponent<RectTransform>().anchoredPosition3D.x, targetY, this.transform.Find("GroupEnemyRemain/Zombie").GetComponent<RectTransform>().anchoredPosition3D.z);
        this.transform.Find("GroupEnemyRemain/Zombie").GetComponent<RectTransform>().DOAnchorPos3D(p, 0.2f);

    }

    private void RefreshLifeGroup()
    {

        float lifef = this.life;
        // Float division is needed here; integer life / 5 would give 0 for every value below 5.
        transform.Find("GroupLife/Life/Image").GetComponent<Image>().fillAmount = lifef / 5;
    }

    public void RefreshThrowSlotView()
    {
        Transform trans = this.transform.Find("BtnThrowSlot");
        // An empty id disables the button and shows only the empty background. Otherwise the icon
        // is loaded from uiassets/weapons/<id> and the remaining count is shown as "X<count>".
        if (GameDataManager.Instance.CurSpecialWeaponId == "")
        {
            trans.GetComponent<Button>().enabled = false;
            trans.Find("ImgBack").gameObject.SetActive(true);
            trans.Find("ImgIcon").gameObject.SetActive(false);
            trans.Find("TextRemain").gameObject.SetActive(false);
        }
        else
        {
            trans.GetComponent<Button>().enabled = true;
            trans.Find("ImgBack").gameObject.SetActive(false);
            trans.Find("ImgIcon").gameObject.SetActive(true);
            trans.Find("TextRemain").gameObject.SetActive(true);
            string weaponName = GameDataManager.Instance.CurSpecialWeaponId;
            string imgPath = "uiassets/weapons/" + weaponName;
            trans.Find("ImgIcon").GetComponent<Image>().sprite = Resources.Load(imgPath, typeof(Sprite)) as Sprite;
            trans.Find("TextRemain").GetComponent<Text>().text = "X" + GameDataManager.Instance.CurSpecialWeaponNum;
        }
    }

    /// <summary>
    /// Last current-ammo value reported to RefreshAmmoText. ButtonReloadWeaponClick refuses to
    /// reload while it is 0 or less.
    /// </summary>
    int curWeaponAmmo = 0;
    public void RefreshAmmoText(int curAmmoNum, int allAmmoNum, bool isInfiniteAmmo = false)
    {
        // Clearing the flag and stopping the prompt lets PlayReloadUiAni play it again after the
        // next reload request.
        isPlayReloadAni = false;
        this.transform.Find("GroupReload").GetComponent<Animation>().Stop();
        string AmmoStr = "";
        float curPer = 1;
        if (isInfiniteAmmo)
        {
            AmmoStr = GameDataManager.Instance.LanguageSelect == LanguageType.CN ? "无限\n弹药" : "Infinite\nAmmo";

        }
        else
        {
            AmmoStr = curAmmoNum + "/" + allAmmoNum;
        }
        curWeaponAmmo = curAmmoNum;
        // The ring fill is cur / all, computed by scaling by 100 and back; 7 of 30 gives 700 / 30
        // = 23.33, then 0.2333. In infinite mode the text changes, but the fill still comes from
        // the counts.
        curPer = (float)(curAmmoNum * 100) / allAmmoNum;
        curPer = curPer / 100;
        this.transform.Find("GroupReload/Image/Image").GetComponent<Image>().fillAmount = curPer;
        this.transform.Find("GroupReload/BG").GetComponent<Image>().fillAmount = 1;
        this.transform.Find("GroupReload/Text").GetComponent<Text>().text = AmmoStr;


    }
    bool isPlayReloadAni = false;
    /// <summary>
    /// Plays the reload prompt once and ignores repeat calls until RefreshAmmoText clears the flag.
    /// </summary>
    public void PlayReloadUiAni()
    {
        if (isPlayReloadAni)
        {
            return;
        }
        isPlayReloadAni = true;
        this.transform.Find("GroupReload").GetComponent<Animation>().Play();
    }

    /// <summary>
    /// Set by a completed ad with id 9. From then on the super-fire button switches weapons
    /// directly for the rest of this HUD's life.
    /// </summary>
    private bool isCanUseJiaTeLin = false;

    /// <summary>
    /// When locked, pauses the game and opens the shared message box. If an ad is available, OK
    /// goes to ButtonMessageBoxOk(1), which starts ad 9, and Close goes to
    /// ButtonMessageBoxCancel(1), which resumes. With no ad only Close is shown.
    /// </summary>
    public void ButtonSuperFireClick()
    {
        if (isCanUseJiaTeLin)
        {
            Weapon.ChangeWeapon("1052");
            ChangeMenuState(1);
        }
        else
        {
            bool isHasVideoAd = AndroidFunc.Instance.HasRewardAd();
            Time.timeScale = 0;
            IsPasue = true;
            PerspectiveIsCanMove = false;
            if (isHasVideoAd)
            {
                MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(true);
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextTitle").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1084");
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextContent").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1090");
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1086");

                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").gameObject.SetActive(true);
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").gameObject.SetActive(true);
                // Listeners are removed before new ones are added, so reopening the shared box
                // never stacks handlers from earlier uses.
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").GetComponent<Button>().onClick.RemoveAllListeners();
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.RemoveAllListeners();
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").GetComponent<Button>().onClick.AddListener(() =>
                {
                    ButtonMessageBoxOk(1);
                });
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.AddListener(() =>
                {
                    ButtonMessageBoxCancel(1);
                });
            }
            else
            {
                MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(true);
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextTitle").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1084");
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextContent").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1088");
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1086");
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").gameObject.SetActive(false);
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").gameObject.SetActive(true);
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").GetComponent<Button>().onClick.RemoveAllListeners();
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.RemoveAllListeners();
                MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.AddListener(() =>
                {
                    ButtonMessageBoxCancel(1);
                });
            }
        }
    }


    public void ButtonThrowSlotClick()
    {
        // Needs a non-null id and a positive count. Id "1098" is consumed and then heals by 5,
        // which the cap makes a full heal. Id "1099" triggers PlaneBoom and is consumed. Any other
        // id is equipped as a weapon.
        if (GameDataManager.Instance.CurSpecialWeaponId != null && GameDataManager.Instance.CurSpecialWeaponNum > 0)
        {
            if (GameDataManager.Instance.CurSpecialWeaponId.Equals("1098"))
            {
                WeaponManager.Instance.UsedSpecialWeapon(GameDataManager.Instance.CurSpecialWeaponId);
                RefreshLife(5, "+");
            }
            else if (GameDataManager.Instance.CurSpecialWeaponId.Equals("1099"))
            {
                PlaneControl.PlaneBoom();
                WeaponManager.Instance.UsedSpecialWeapon(GameDataManager.Instance.CurSpecialWeaponId);
            }
            else
            {
                Weapon.ChangeWeapon(GameDataManager.Instance.CurSpecialWeaponId);
            }
        }

    }
    /// <summary>
    /// Reload is refused during infinite ammo, at full ammo, while the temporary weapon is out, and
    /// when the last reported ammo count is 0 or less.
    /// </summary>
    public void ButtonReloadWeaponClick()
    {
        if (IsOpenInfinityAmmo)
        {
            return;
        }
        if (Weapon.CurUseWeapon.IsMaxAmmo())
        {
            return;
        }

        if (curWeaponState == 1)//备用武器不能装填
        {
            return;
        }

        if (curWeaponAmmo <= 0)
        {
            return;
        }

        Weapon.CurUseWeapon.Reload();

    }
    public void ButtonAutoFireClick()
    {
        // The weapon is notified before the flag flips. The overlay image shows while auto fire is
        // on.
        Weapon.CurUseWeapon.OnUpdateAimControl();
        autoFireState = !autoFireState;
        transform.Find("BtnAUTOFire/BtnAUTOFire").gameObject.SetActive(autoFireState);
    }
    /// <summary>
    /// Switches back to the weapon of the selected category; any category other than main weapon or
    /// pistol is treated as secondary. A trial weapon of the same category takes precedence.
    /// </summary>
    public void ButtonThrowAway()
    {
        string weaponid;
        if (GameDataManager.Instance.CurSelectWeaponType == WeaponCategory.MainWeapons)
        {
            weaponid = GameDataManager.Instance.MainWeaponId;
        }
        else if (GameDataManager.Instance.CurSelectWeaponType == WeaponCategory.Pistols)
        {
            weaponid = GameDataManager.Instance.PistolId;
        }
        else
        {
            weaponid = GameDataManager.Instance.SecondaryWeaponId;
        }

        if (WeaponManager.Instance.CanTryWeapon)
        {
            if (WeaponManager.Instance.TryWeaponType == GameDataManager.Instance.CurSelectWeaponType)
            {
                weaponid = WeaponManager.Instance.TryWeaponId;
            }
        }

        Weapon.ChangeWeapon(weaponid);
    }

    public void ButtonBackClick()
    {
        // Pausing sets three things together: IsPause, PerspectiveIsCanMove and Time.timeScale.
        // ButtonStayClick undoes all three.
        this.IsPause = true;
        this.PerspectiveIsCanMove = false;
        Time.timeScale = 0;
        GC.Collect();
        transform.Find("BackPanel").gameObject.SetActive(true);
        transform.Find("BackPanel/ImageBG/TextTitle").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1075");
        transform.Find("BackPanel/ImageBG/TextDesc").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1076");
        transform.Find("BackPanel/ImageBG/BtnStay/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1077");
        transform.Find("BackPanel/ImageBG/BtnQuit/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1078");
    }

    public void ButtonStayClick()
    {
        Time.timeScale = 1;
        IsPause = false;
        PerspectiveIsCanMove = true;
        transform.Find("BackPanel").gameObject.SetActive(false);
    }

    public void ButtonQuitClick()
    {
        // Time.timeScale is global and survives LoadScene, so it is restored before leaving. Trial
        // weapon state is also cleared so it does not carry into the next scene.
        Time.timeScale = 1;
        WeaponManager.Instance.TryWeaponId = "";
        WeaponManager.Instance.CanTryWeapon = false;
        WeaponManager.Instance.TryWeaponType = -1;
        Weapon.OnClearAllWeapon();
        SceneManager.LoadScene("MainScene");
    }



    /// <summary>
    /// Invoked 5 s after the last enemy is counted. The level badges show the level just cleared,
    /// because Level is only incremented after they are filled. The game is not paused here.
    /// </summary>
    private void InitWinPanel()
    {
        this.PerspectiveIsCanMove = false;
        Transform panelTrans = MainCanvas.transform.Find("WinPanel");
        panelTrans.gameObject.SetActive(true);
        panelTrans.Find("Next").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1060");

        string spinImgName = GameDataManager.Instance.LanguageSelect == LanguageType.CN ? "uiassets/doubleReward/btn_8_CN" : "uiassets/doubleReward/btn_8";
        panelTrans.Find("BtnSpinWheel/ImgBtn").GetComponent<Image>().sprite = Resources.Load(spinImgName, typeof(Sprite)) as Sprite;

        float lifef = this.life;
        panelTrans.Find("ImgLife/ImgLife").GetComponent<Image>().fillAmount = lifef / 5;


        Transform RecordTransForm = panelTrans.Find("GroupRecordShow");
        RecordTransForm.Find("DiamondGroup").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1056");
        RecordTransForm.Find("HeadKillGroup").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1057");
        RecordTransForm.Find("NormalKillGroup").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1058");
        RecordTransForm.Find("TotalGroup").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1059");
        RecordTransForm.Find("DiamondGroup/TextDiamondCount").GetComponent<Text>().text = this.curLevelDropDiamonds.ToString();
        RecordTransForm.Find("HeadKillGroup/TextHeadKillCoinCount").GetComponent<Text>().text = this.curLevelHeadKillCoins.ToString();
        RecordTransForm.Find("NormalKillGroup/TextNormlKillCoinCount").GetComponent<Text>().text = this.curLevelNormlKillCoins.ToString();
        // The diamond total equals the diamonds dropped, and the coin total is head-kill coins
        // plus normal-kill coins.
        RecordTransForm.Find("TotalGroup/TextTotalDiamondCount").GetComponent<Text>().text = this.curLevelDropDiamonds.ToString();
        RecordTransForm.Find("TotalGroup/TextTotalCoinCount").GetComponent<Text>().text = (this.curLevelHeadKillCoins + this.curLevelNormlKillCoins).ToString();

        Transform LevelGroupTransForm = panelTrans.Find("ImgLevelGroup");
        Text textCurrentLevel = LevelGroupTransForm.Find("TextCurrentLevel").GetComponent<Text>();
        textCurrentLevel.text = GameDataManager.Instance.Level.ToString();
        Text lastLevelText = LevelGroupTransForm.Find("ImgLastLevel/TextLastLevel").GetComponent<Text>();
        lastLevelText.text = (GameDataManager.Instance.Level - 1).ToString();
        Text nextLevelText = LevelGroupTransForm.Find("ImgNextLevel/TextLastLevel").GetComponent<Text>();
        nextLevelText.text = (GameDataManager.Instance.Level + 1).ToString();
        if (GameDataManager.Instance.Level - 1 == 0)
        {
            LevelGroupTransForm.Find("ImgLastLevel").gameObject.SetActive(false);
        }
        else
        {
            LevelGroupTransForm.Find("ImgLastLevel").gameObject.SetActive(true);
        }

        SAudio.Instance().PlayEffect("win.ogg", 1, -1);

        // Advances the saved level and clears the trial weapon before saving, so leaving from the
        // win panel keeps the progress.
        GameDataManager.Instance.Level++;
        WeaponManager.Instance.TryWeaponId = "";
        WeaponManager.Instance.TryWeaponType = -1;
        WeaponManager.Instance.CanTryWeapon = false;
        GameDataManager.Instance.SaveData();
        Weapon.CurUseWeapon.OnGameOver();
    }

    /// <summary>
    /// Saves again, releases the weapons and allows an ad before returning to MainScene.
    /// </summary>
    public void ButtonWinPanelContinue()
    {
        GameDataManager.Instance.SaveData();
        Weapon.OnClearAllWeapon();
        GameDataManager.Instance.isCanShowAd = true;
        SceneManager.LoadScene("MainScene");
    }

    /// <summary>
    /// With an ad available, starts ad 10 for the double reward. Otherwise shows a close-only box
    /// using cancel mode 0, which hides the box without touching the time scale.
    /// </summary>
    public void ButtonWinPanelStartWheel()
    {
        bool isHasVideoAd = AndroidFunc.Instance.HasRewardAd();
        if (isHasVideoAd)
        {
            showVideo(10);
        }
        else
        {
            MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(true);
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextTitle").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1084");
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextContent").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1088");
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1086");
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").gameObject.SetActive(false);
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").gameObject.SetActive(true);
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").GetComponent<Button>().onClick.RemoveAllListeners();
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.RemoveAllListeners();
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.AddListener(() =>
            {
                ButtonMessageBoxCancel(0);
            });
        }
    }

    /// <summary>
    /// Called once, from RefreshLife. Shows the remaining-enemy share, clears the trial weapon and
    /// sets the time scale to 0. Because of that pause, the four animations run through Play on
    /// real time.
    /// </summary>
    private void InitLosePanel()
    {
        this.PerspectiveIsCanMove = false;
        Transform panelTrans = MainCanvas.transform.Find("LosePanel");
        panelTrans.gameObject.SetActive(true);
        string dieImageName = GameDataManager.Instance.LanguageSelect == LanguageType.CN ? "uiassets/battle/die_txt_CN" : "uiassets/battle/die_txt";
        panelTrans.Find("ImgDie").GetComponent<Image>().sprite = Resources.Load(dieImageName, typeof(Sprite)) as Sprite;

        panelTrans.Find("Image/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1061");
        panelTrans.Find("BtnContinue/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1062");
        panelTrans.Find("Retry/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1063");
        panelTrans.Find("ImgLevelGroup/TextCurrentLevel").GetComponent<Text>().text = GameDataManager.Instance.Level.ToString();

        float curf = this.curEnemyNum;
        float allf = this.allEnemyNum;
        float per = curf / allf;
        int percent = (int)(per * 100);

        panelTrans.Find("GroupEnemyRemain/ImgRemain").GetComponent<Image>().fillAmount = per;
        panelTrans.Find("GroupEnemyRemain/TextRemain").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1050") + percent + "%";

        Debug.Log(" hud  lose panel ");
        SAudio.Instance().PlayEffect("lose.ogg", 1, -1);

        WeaponManager.Instance.TryWeaponId = "";
        WeaponManager.Instance.TryWeaponType = -1;
        WeaponManager.Instance.CanTryWeapon = false;
        Time.timeScale = 0;
        IsPasue = true;

        StartCoroutine(Play(panelTrans.GetComponent<Animation>(), "LosePanel", false, null));
        StartCoroutine(Play(panelTrans.Find("BtnContinue").GetComponent<Animation>(), "BtnScale", false, null));
        StartCoroutine(Play(MainCanvas.transform.Find("HUD/HurtSupLife").GetComponent<Animation>(), "HPLost", false, null));
        StartCoroutine(Play(MainCanvas.transform.Find("HUD/GroupClawMark").GetComponent<Animation>(), "ClawMark", false, null));
        Weapon.CurUseWeapon.OnGameOver();
    }


    /// <summary>
    /// With useTimeScale false, advances the clip by hand using realtimeSinceStartup deltas and
    /// Sample, so it plays while Time.timeScale is 0. For a 0.5 s clip, 0.25 s of real time sets
    /// normalizedTime to 0.5. Looping clips restart at 0 and never finish, so onComplete runs only
    /// for non-looping clips. With true, it simply plays on scaled time.
    /// </summary>
    static IEnumerator Play(Animation animation, string clipName, bool useTimeScale, Action onComplete)
    {
        if (!useTimeScale)
        {
            AnimationState _currState = animation[clipName];
            bool isPlaying = true;
            float _progressTime = 0F;
            float _timeAtLastFrame = 0F;
            float _timeAtCurrentFrame = 0F;
            float deltaTime = 0F;

            animation.Play(clipName);
            _timeAtLastFrame = Time.realtimeSinceStartup;
            while (isPlaying)
            {
                _timeAtCurrentFrame = Time.realtimeSinceStartup;
                deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
                _timeAtLastFrame = _timeAtCurrentFrame;

                _progressTime += deltaTime;
                _currState.normalizedTime = _progressTime / _currState.length;
                animation.Sample();
                if (_progressTime >= _currState.length)
                {
                    if (_currState.wrapMode != WrapMode.Loop)
                    {
                        isPlaying = false;
                    }
                    else
                    {
                        _progressTime = 0.0f;
                    }
                }
                yield return new WaitForEndOfFrame();
            }

            yield return null;

            if (onComplete != null)
            {
                onComplete();
            }
        }
        else
        {
            animation.Play(clipName);
        }

    }

    /// <summary>
    /// Set for 5 s after a revive. While it is true, damage through RefreshLife is ignored;
    /// ChangeInvincible clears it through Invoke on scaled time.
    /// </summary>
    private bool isInvincible = false;
    private void ChangeInvincible()
    {
        isInvincible = false;
    }

    /// <summary>
    /// With an ad available, starts ad 11 for a revive. Otherwise the close-only box uses mode 0,
    /// so the game stays paused with the lose panel open.
    /// </summary>
    public void ButtonLosePanelRevive()
    {
        bool isHasVideoAd = AndroidFunc.Instance.HasRewardAd();
        if (isHasVideoAd)
        {
            showVideo(11);
        }
        else
        {
            MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(true);
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextTitle").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1084");
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextContent").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1088");
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1086");
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").gameObject.SetActive(false);
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").gameObject.SetActive(true);
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").GetComponent<Button>().onClick.RemoveAllListeners();
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.RemoveAllListeners();
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.AddListener(() =>
            {
                ButtonMessageBoxCancel(0);
            });
        }
    }

    public void ButtonLosePanelRetry()
    {
        // The lose panel left the time scale at 0, so it is restored before loading. Level is not
        // changed on this path.
        Time.timeScale = 1;
        Weapon.OnClearAllWeapon();
        GameDataManager.Instance.isCanShowAd = true;
        SceneManager.LoadScene("MainScene");
    }

    /// <summary>
    /// Flips the saved fixed-perspective setting, shows or hides its marker image and tells the
    /// weapon to update its aim movement mode.
    /// </summary>
    public void ButtonGenSuiClick()
    {
        GameDataManager.Instance.IsFixedPerspective = !GameDataManager.Instance.IsFixedPerspective;
        transform.Find("BtnGenSui/Image").gameObject.SetActive(GameDataManager.Instance.IsFixedPerspective);
        Weapon.CurUseWeapon.OnSetAimControlMoveMode();
    }


    /// <summary>
    /// Mode 1 starts ad 9; showVideo hides the box itself only when an ad is available, so the box
    /// is hidden here in every case.
    /// </summary>
    private void ButtonMessageBoxOk(int i = 0)
    {
        if (i == 1)
        {
            showVideo(9);
        }
        MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(false);
    }
    /// <summary>
    /// Mode 1 undoes the pause made by ButtonSuperFireClick. Mode 0 only hides the box, leaving any
    /// win or lose state as it was.
    /// </summary>
    private void ButtonMessageBoxCancel(int i = 0)
    {
        MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(false);
        if (i == 1)
        {
            Time.timeScale = 1;
            IsPause = false;
            PerspectiveIsCanMove = true;
        }
    }

    private void showVideo(int i)
    {
        // Availability is checked again. If no ad is ready nothing happens, and curAdValue stays
        // unchanged.
        bool isHasVideoAd = AndroidFunc.Instance.HasRewardAd();
        if (isHasVideoAd)
        {
            AndroidFunc.Instance.ShowRewardAd(i);
            MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(false);
            curAdValue = i;
            // Both result flags are cleared so that success from an earlier ad cannot carry over
            // to this one.
            isVideoReviveFinish = false;
            isVideoDoubleReward = false;

            // Id 9 is started from gameplay, so the game is kept paused while the ad runs. Ids 10
            // and 11 start from panels, and the time scale is not touched here.
            if (i == 9)
            {
                IsPasue = true;
                Time.timeScale = 0;
            }
        }
    }
    private bool isVideoReviveFinish = false;
    private bool isVideoDoubleReward = false;
    /// <summary>
    /// Receives the id of a rewarded ad. Id 9 takes effect at once: it unlocks the weapon, equips
    /// it and shows the temporary slot. Ids 10 and 11 only set flags that PanelVieoClose acts on.
    /// Other ids just hide the box.
    /// </summary>
    public void PanelVideoResult(int id)
    {
        MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(false);
        switch (id)
        {
            case 9:
                {
                    isCanUseJiaTeLin = true;
                    Weapon.ChangeWeapon("1052");
                    MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(false);
                    ChangeMenuState(1);
                }
                break;
            case 10:
                {
                    isVideoDoubleReward = true;
                }
                break;
            case 11:
                {
                    isVideoReviveFinish = true;
                }
                break;
        }

    }

    /// <summary>
    /// Acts on the ad recorded by showVideo. Id 9 resumes play whether or not it was rewarded. Id
    /// 10 shows the double reward only if it was rewarded. Id 11 revives only if rewarded;
    /// otherwise the lose panel and the pause stay as they were.
    /// </summary>
    public void PanelVieoClose()
    {
        if (curAdValue == -1)
        {
            return;
        }

        switch (curAdValue)
        {
            case 9:
                {
                    Time.timeScale = 1;
                    IsPause = false;
                    PerspectiveIsCanMove = true;
                    MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(false);
                    break;
                }

            case 10:
                {
                    if (isVideoDoubleReward)
                    {
                        int totalCoinNum = this.curLevelHeadKillCoins + this.curLevelNormlKillCoins;
                        MainCanvas.transform.Find("WinPanel/doubleReward").GetComponent<DoubleRewardControl>().Show(totalCoinNum, this.curLevelDropDiamonds);
                    }
                    break;

                }

            case 11:
                {
                    if (isVideoReviveFinish)
                    {
                        Time.timeScale = 1;
                        IsPause = false;
                        SAudio.Instance().StopEffect();
                        // The lose latch must be cleared before RefreshLife, because RefreshLife
                        // returns early while it is set and the heal to 5 would be lost.
                        // Invincibility then covers the next 5 s.
                        isInitLosePanel = false;
                        isInvincible = true;
                        Invoke("ChangeInvincible", 5);
                        this.RefreshLife(5, "+");
                        PlaneControl.PlaneBoom();
                        PerspectiveIsCanMove = true;
                        GameObject.Find("zombiePanel").GetComponent<WaveControl>().AllZombieYunXuan();
                        MainCanvas.transform.Find("LosePanel").gameObject.SetActive(false);
                    }
                    break;
                }
        }
        // Reset in every case, so a second close event without a new ad does nothing.
        curAdValue = -1;
    }
}
