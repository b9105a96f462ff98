/*
 * Runs a three-reel multiplier spin that scales a pending coin and diamond reward, counts the
 * result into on-screen totals and then loads MainScene. Show stores the base reward and calls
 * ClickUse, which resets state through Init and starts the StartMachine coroutine. Every frame,
 * Update scrolls and wraps the reel images while the startMove flags are set, and spawns coin
 * effects while startShowCoin is set. StartMachine rolls a stop image for each reel and waits on
 * StopMachine until every reel has snapped onto its image. It then multiplies the reward by the
 * sum of the rolls and waits on CreateCoinAndUpdateNum to tick the displayed totals up before
 * changing scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using UnityEngine.SceneManagement;
using SimpleAudio;
using UnityEngine.Networking;
using LitJson;

public class DoubleRewardControl : MonoBehaviour {

    /// <summary>
    /// Per-reel motion flags: UpdatePos moves only the reels whose flag is set, and the stop
    /// predicates clear each flag when its reel lands.
    /// </summary>
    private bool startMove1;
    private bool startMove2;
    private bool startMove3;
    /// <summary>
    /// Per-reel step in local units per frame, not scaled by deltaTime; StopMachine lowers each by
    /// 2 per call down to a floor of 5.
    /// </summary>
    private float speed1;
    private float speed2;
    private float speed3;

    private int curStopIndex;
    private int curRandStopValue;
    /// <summary>
    /// Seconds accumulated by StopMachine and StopImmediately, which both add Time.deltaTime to it;
    /// it gates when each reel is allowed to land.
    /// </summary>
    private float durationTime;

    /// <summary>
    /// Which of img_x1, img_x2 or img_x3 each reel lands on; Random.Range(1, 4) with int arguments
    /// excludes 4, so each value is 1, 2 or 3.
    /// </summary>
    private int randStopValue1;
    private int randStopValue2;
    private int randStopValue3;

    /// <summary>
    /// Number of coin effects spawned this spin; CreateCoin stops spawning at 100 and Init resets
    /// the count.
    /// </summary>
    private int coinNum;
    /// <summary>
    /// Sum of the three rolls, so 3 to 9, and the final multiplier; it stays 0 from Init until
    /// StartMachine rolls.
    /// </summary>
    private int totalRate;
    /// <summary>
    /// Running sum of the reels that have landed, shown in lab_bonus; it equals totalRate once
    /// StopMachine has landed all three.
    /// </summary>
    private int totalBouns;

    private SkeletonGraphic skeletonAnimation;

    private Text curCoin;
    private Text curDiamond;
    private Text addCoin;
    private Text addDiamond;
    /// <summary>
    /// Totals shown in the TextCount labels; Init reads them from GameDataManager and
    /// CreateCoinAndUpdateNum raises them locally.
    /// </summary>
    private int curCoinNum;
    private int curDiamondNum;
    /// <summary>
    /// Pending reward amounts. Init does not reset these, so Show must set them before ClickUse
    /// runs; StartMachine multiplies them and CreateCoinAndUpdateNum drains them to 0.
    /// </summary>
    private int addCoinNum;
    private int addDiamondNum;

    private int extraAddCoin;
    private int extraAddDiamond;

    private bool startShowCoin;

    /// <summary>
    /// Frame countdown for coin spawning: starting from 2 it reaches 0 every second frame, so one
    /// coin appears per two frames.
    /// </summary>
    private int durCoinTime;

	// Use this for initialization
	void Start () {
        Init();
    }

    /// <summary>
    /// Resets all spin state and rereads the wallet totals; it runs on Start and again at each
    /// ClickUse, so any state meant to persist across a spin must not be reset here.
    /// </summary>
    private void Init() {
        startMove1 = false;
        startMove2 = false;
        startMove3 = false;

        speed1 = 50.0f;
        speed2 = 50.0f;
        speed3 = 50.0f;

        curStopIndex = 1;
        curRandStopValue = 1;
        durationTime = 0f;
        coinNum = 0;
        totalRate = 0;
        totalBouns = 0;

        extraAddCoin = 0;
        extraAddDiamond = 0;

        startShowCoin = false;
        durCoinTime = 2;

        // Children are looked up by fixed paths; if a child is renamed, Find returns null and the
        // GetComponent call on it throws.
        curCoin = transform.Find("CoinGroup/TextCount").GetComponent<Text>();
        curDiamond = transform.Find("DiamondGroup/TextCount").GetComponent<Text>();
        addCoin = transform.Find("CoinGroup/TextAdd").GetComponent<Text>();
        addDiamond = transform.Find("DiamondGroup/TextAdd").GetComponent<Text>();

        curCoinNum = GameDataManager.Instance.Coins;
        curDiamondNum = GameDataManager.Instance.Diamond;

        curCoin.text = curCoinNum.ToString();
        curDiamond.text = curDiamondNum.ToString();
        // Init leaves addCoinNum and addDiamondNum alone, so these labels show whatever Show last
        // stored.
        addCoin.text = "+ " + addCoinNum.ToString();
        addDiamond.text = "+ " + addDiamondNum.ToString();

        skeletonAnimation = transform.Find("anim_ba").GetComponent<SkeletonGraphic>();
    }

    /// <summary>
    /// Stores the base reward, applies the localized sprites, shows the panel and starts a spin at
    /// once through ClickUse, which hides BtnStart again within the same call.
    /// </summary>
    public void Show(int coinNum,int diamondNum) {
        addCoinNum = coinNum;
        addDiamondNum = diamondNum;
        SetWithLanguage();
        gameObject.SetActive(true);
        transform.Find("BtnStart").gameObject.SetActive(true);
        ClickUse();
    }

    /// <summary>
    /// Uses the _CN sprite variant only when LanguageSelect is CN and the plain variant for every
    /// other language; this covers the three multiplier images on all three reels and the BtnStart
    /// image.
    /// </summary>
    private void SetWithLanguage() {
        string xSpritePath1X = GameDataManager.Instance.LanguageSelect == LanguageType.CN
            ? "uiassets/doubleReward/x1_CN" : "uiassets/doubleReward/x1";
        transform.Find("img_nei/node_1/img_x1").GetComponent<Image>().sprite = Resources.Load(xSpritePath1X, typeof(Sprite)) as Sprite;
        transform.Find("img_nei/node_2/img_x1").GetComponent<Image>().sprite = Resources.Load(xSpritePath1X, typeof(Sprite)) as Sprite;
        transform.Find("img_nei/node_3/img_x1").GetComponent<Image>().sprite = Resources.Load(xSpritePath1X, typeof(Sprite)) as Sprite;

        string xSpritePath2X = GameDataManager.Instance.LanguageSelect == LanguageType.CN
            ? "uiassets/doubleReward/x2_CN" : "uiassets/doubleReward/x2";
        transform.Find("img_nei/node_1/img_x2").GetComponent<Image>().sprite = Resources.Load(xSpritePath2X, typeof(Sprite)) as Sprite;
        transform.Find("img_nei/node_2/img_x2").GetComponent<Image>().sprite = Resources.Load(xSpritePath2X, typeof(Sprite)) as Sprite;
        transform.Find("img_nei/node_3/img_x2").GetComponent<Image>().sprite = Resources.Load(xSpritePath2X, typeof(Sprite)) as Sprite;

        string xSpritePath3X = GameDataManager.Instance.LanguageSelect == LanguageType.CN
            ? "uiassets/doubleReward/x3_CN" : "uiassets/doubleReward/x3";
        transform.Find("img_nei/node_1/img_x3").GetComponent<Image>().sprite = Resources.Load(xSpritePath3X, typeof(Sprite)) as Sprite;
        transform.Find("img_nei/node_2/img_x3").GetComponent<Image>().sprite = Resources.Load(xSpritePath3X, typeof(Sprite)) as Sprite;
        transform.Find("img_nei/node_3/img_x3").GetComponent<Image>().sprite = Resources.Load(xSpritePath3X, typeof(Sprite)) as Sprite;

        string btnSpritePath8 = GameDataManager.Instance.LanguageSelect == LanguageType.CN
            ? "uiassets/doubleReward/btn_8_CN" : "uiassets/doubleReward/btn_8";
        transform.Find("BtnStart").GetComponent<Image>().sprite = Resources.Load(btnSpritePath8, typeof(Sprite)) as Sprite;
    }

    /// <summary>
    /// Init has to run first: it resets the move flags, speeds, durationTime, coin count and bonus
    /// sum that the spin depends on.
    /// </summary>
    public void ClickUse(){
        Init();
        transform.Find("BtnStart").gameObject.SetActive(false);
        StartCoroutine(StartMachine());
    }

    /// <summary>
    /// Re-rolls the stop values and lands the reels through StopImmediately, which uses a tighter
    /// landing window and never updates the bonus label.
    /// </summary>
    public void ClickStop(){
        StartCoroutine(StopMachineInCurPos());
    }

    private IEnumerator StartMachine(){
        
        // The first animation plays once. After 0.3 s the looping animation starts at double
        // speed, together with the reels and the coin spawning in Update.
        skeletonAnimation.AnimationState.SetAnimation(0, "laxia", false);
        yield return new WaitForSeconds(0.3f);
        startShowCoin = true;
        skeletonAnimation.AnimationState.SetAnimation(0, "jiesu", true);
        skeletonAnimation.timeScale = 2;
        startMove1 = true;
        startMove2 = true;
        startMove3 = true;

        // The reels run for 0.5 s before the rolls are made, and GetTotalRate returns 0 until
        // then.
        yield return new WaitForSeconds(0.5f);

        randStopValue1 = UnityEngine.Random.Range(1,4);
        randStopValue2 = UnityEngine.Random.Range(1,4);
        randStopValue3 = UnityEngine.Random.Range(1,4);

        // Example: rolls of 2, 3 and 1 give a multiplier of 6.
        totalRate = randStopValue1 + randStopValue2 + randStopValue3;

        // WaitUntil takes a Func<bool>, so it evaluates the parameterless StopMachine, once per
        // frame, until that method reports that all reels have landed.
        yield return new WaitUntil(StopMachine);
        startShowCoin = false;

        // Example: a base of 100 coins with a totalRate of 6 becomes 600, which matches the last
        // preview that UpdateBonusLabel wrote.
        addCoinNum *= totalRate;
        addDiamondNum *= totalRate;

        CoinAndDiamondGroup.instance.RefreshCoinData(addCoinNum, "+", true, false);
        CoinAndDiamondGroup.instance.RefreshDiamondData(addDiamondNum, "+", true);

        yield return new WaitForSeconds(1.0f);

        skeletonAnimation.AnimationState.SetAnimation(0, "stand", false);

        // Holds back the scene change until both pending amounts have been counted down to 0 into
        // the displayed totals.
        yield return new WaitUntil(CreateCoinAndUpdateNum);


        Weapon.OnClearAllWeapon();
        SceneManager.LoadScene("MainScene");
    }

    /// <summary>
    /// Adds one reel's roll to the running sum and previews the reward as base times sum. With a
    /// base of 100 and rolls of 2, 3 and 1, the preview reads 200, then 500, then 600. It runs
    /// before StartMachine multiplies addCoinNum, so the base used here is still unmultiplied.
    /// </summary>
    private void UpdateBonusLabel(int bonus) {
        totalBouns += bonus;
        // The English prefix is used only when LanguageSelect is EN; every other language gets
        // this prefix, unlike the sprites, which switch on CN.
        string wordBouns = "奖励 X ";
        if (GameDataManager.Instance.LanguageSelect == LanguageType.EN) {
            wordBouns = "Bonus X ";
        }
        transform.Find("lab_bonus").GetComponent<Text>().text = wordBouns + totalBouns;
        // Killing the running tween and resetting the scale first means a back-to-back shake never
        // starts from a scale left over by the previous one.
        transform.Find("lab_bonus").DOKill();
        transform.Find("lab_bonus").localScale = Vector3.one;
        transform.Find("lab_bonus").DOShakeScale(0.5f,1.0f, 10, 90, true);
        
        addCoin.text = "+ " + (addCoinNum * totalBouns);
        addDiamond.text = "+ " + (addDiamondNum * totalBouns);
    }

    public int GetTotalRate() {
        return totalRate;
    }

    /// <summary>
    /// Spawns one coin effect at local (0, 250) under coinPos and passes transform.parent to it
    /// through SetNewParent; a sound plays on every third coin, which is once every six frames at
    /// the spawn rate.
    /// </summary>
    private void CreateCoin() {
        if (coinNum < 100) {
            GameObject coinGO = Instantiate((GameObject)Resources.Load("uiprefab/coinSpineAnim"));
            coinGO.transform.SetParent(transform.Find("coinPos"));
            coinGO.GetComponent<CoinSpineAnimControl>().SetNewParent(transform.parent);
            coinGO.transform.localPosition = new Vector3(0, 250, 0);

            ++coinNum;
            if (coinNum % 3 == 0) {
                SAudio.Instance().PlayEffect("kanegaderu.ogg", 1.0f, -1);
            }
        }
    }

    /// <summary>
    /// WaitUntil predicate, called once per frame. It moves one chunk of each pending amount into
    /// its displayed total, taking the largest of 10000, 1000, 100 or 10 that the remainder
    /// strictly exceeds, and 1 otherwise. Example: 1234 goes to 234, 134, 34, 24, 14, 4, then 3, 2,
    /// 1 and 0, which takes 10 frames. Because the comparisons are strict, a remainder of exactly
    /// 100 drains in steps of 10. It returns true only when both remainders are 0.
    /// </summary>
    private bool CreateCoinAndUpdateNum() {

        if (addCoinNum > 0) {
            if (addCoinNum > 10000) {
                curCoinNum += 10000;
                addCoinNum -= 10000;
            }
            else if (addCoinNum > 1000) {
                curCoinNum += 1000;
                addCoinNum -= 1000;
            }
            else if (addCoinNum > 100) {
                curCoinNum += 100;
                addCoinNum -= 100;
            }
            else if (addCoinNum > 10) {
                curCoinNum += 10;
                addCoinNum -= 10;
            }
            else {
                curCoinNum += 1;
                addCoinNum -= 1;
            }
            curCoin.text = curCoinNum.ToString();
            addCoin.text = "+ " + addCoinNum.ToString();
        }

        if (addDiamondNum > 0) {
            if (addDiamondNum > 10000) {
                curDiamondNum += 10000;
                addDiamondNum -= 10000;
            }
            else if (addDiamondNum > 1000) {
                curDiamondNum += 1000;
                addDiamondNum -= 1000;
            }
            else if (addDiamondNum > 100) {
                curDiamondNum += 100;
                addDiamondNum -= 100;
            }
            else if (addDiamondNum > 10) {
                curDiamondNum += 10;
                addDiamondNum -= 10;
            }
            else {
                curDiamondNum += 1;
                addDiamondNum -= 1;
            }
            curDiamond.text = curDiamondNum.ToString();
            addDiamond.text = "+ " + addDiamondNum.ToString();
        }

        if (addDiamondNum == 0 && addCoinNum == 0) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// WaitUntil predicate for the normal spin. Reel 1 may land once durationTime reaches 0.5 s,
    /// reel 2 at 0.75 s and reel 3 at 1.0 s. A reel lands when its chosen image is within 10 units
    /// of y 0, and the bonus label is updated for it. Returns true once all three flags are
    /// cleared.
    /// </summary>
    private bool StopMachine(){
        durationTime += Time.deltaTime;

        if (durationTime >= 0.5 && startMove1){
            Transform thisTra = transform.Find("img_nei/node_1");
            // Landing subtracts the chosen image's current y from img_x1, img_x2 and img_x3 in
            // turn, which puts the chosen image exactly at y 0.
            if (thisTra.Find("img_x"+randStopValue1).localPosition.y < 10 && thisTra.Find("img_x" + randStopValue1).localPosition.y > -10){
                startMove1 = false;
                UpdateBonusLabel(randStopValue1);
                thisTra.Find("img_x1").localPosition = new Vector2(thisTra.Find("img_x1").localPosition.x,
                thisTra.Find("img_x1").localPosition.y - thisTra.Find("img_x"+randStopValue1).localPosition.y);

                thisTra.Find("img_x2").localPosition = new Vector2(thisTra.Find("img_x2").localPosition.x,
                thisTra.Find("img_x2").localPosition.y - thisTra.Find("img_x" + randStopValue1).localPosition.y);

                thisTra.Find("img_x3").localPosition = new Vector2(thisTra.Find("img_x3").localPosition.x,
                thisTra.Find("img_x3").localPosition.y - thisTra.Find("img_x" + randStopValue1).localPosition.y);
            }
        }

        if (durationTime >= 0.75f && startMove2) {
            Transform thisTra = transform.Find("img_nei/node_2");
            if (thisTra.Find("img_x" + randStopValue2).localPosition.y < 10 && thisTra.Find("img_x" + randStopValue2).localPosition.y > -10) {
                startMove2 = false;
                UpdateBonusLabel(randStopValue2);
                thisTra.Find("img_x1").localPosition = new Vector2(thisTra.Find("img_x1").localPosition.x,
                thisTra.Find("img_x1").localPosition.y - thisTra.Find("img_x" + randStopValue2).localPosition.y);

                thisTra.Find("img_x2").localPosition = new Vector2(thisTra.Find("img_x2").localPosition.x,
                thisTra.Find("img_x2").localPosition.y - thisTra.Find("img_x" + randStopValue2).localPosition.y);

                thisTra.Find("img_x3").localPosition = new Vector2(thisTra.Find("img_x3").localPosition.x,
                thisTra.Find("img_x3").localPosition.y - thisTra.Find("img_x" + randStopValue2).localPosition.y);
            }
        }
        if (durationTime >= 1.0f && startMove3) {
            Transform tra = transform.Find("img_nei/node_3");
            if (tra.Find("img_x" + randStopValue3).localPosition.y < 10 && tra.Find("img_x" + randStopValue3).localPosition.y > -10) {
                startMove3 = false;
                UpdateBonusLabel(randStopValue3);
                tra.Find("img_x1").localPosition = new Vector2(tra.Find("img_x1").localPosition.x,
                tra.Find("img_x1").localPosition.y - tra.Find("img_x" + randStopValue3).localPosition.y);

                tra.Find("img_x2").localPosition = new Vector2(tra.Find("img_x2").localPosition.x,
                tra.Find("img_x2").localPosition.y - tra.Find("img_x" + randStopValue3).localPosition.y);

                tra.Find("img_x3").localPosition = new Vector2(tra.Find("img_x3").localPosition.x,
                tra.Find("img_x3").localPosition.y - tra.Find("img_x" + randStopValue3).localPosition.y);
            }
        }

        // Speeds drop by 2 per call: starting from 50 they reach 6 after 22 calls and clamp to 5
        // on the 23rd. At a step of 5 a reel cannot jump over the 20-unit landing window, so the
        // chosen image always meets the window as it passes y 0.
        speed1 -= 2;
        if(speed1 < 5.0f){
            speed1 = 5.0f;
        }

        speed2 -= 2;
        if (speed2 < 5.0f) {
            speed2 = 5.0f;
        }

        speed3 -= 2;
        if (speed3 < 5.0f) {
            speed3 = 5.0f;
        }

        if(!startMove1 && !startMove2 && !startMove3){
            return true;
        }

        return false;
    }

    public bool StopMachine(int index, int stopValue)
    {
        return true;
    }

    /// <summary>
    /// Replaces the rolls and totalRate made by StartMachine; if this runs before StartMachine
    /// multiplies the reward, that multiplication uses these new values.
    /// </summary>
    private IEnumerator StopMachineInCurPos() {
        randStopValue1 = UnityEngine.Random.Range(1, 4);
        randStopValue2 = UnityEngine.Random.Range(1, 4);
        randStopValue3 = UnityEngine.Random.Range(1, 4);
        totalRate = randStopValue1 + randStopValue2 + randStopValue3;

        yield return new WaitUntil(StopImmediately);
    }


    /// <summary>
    /// Lands reel 1 at once, and reels 2 and 3 after 0.5 s and 1.0 s of durationTime, each when its
    /// chosen image is within 5 units of y 0. Unlike StopMachine, it neither slows the reels nor
    /// updates the bonus label.
    /// </summary>
    private bool StopImmediately(){
        durationTime += Time.deltaTime;

        Transform thisTra = transform.Find("img_nei/node_1");
        if (thisTra.Find("img_x" + randStopValue1).localPosition.y < 5 && thisTra.Find("img_x" + randStopValue1).localPosition.y > -5) {
            startMove1 = false;
            thisTra.Find("img_x1").localPosition = new Vector2(thisTra.Find("img_x1").localPosition.x,
            thisTra.Find("img_x1").localPosition.y - thisTra.Find("img_x" + randStopValue1).localPosition.y);

            thisTra.Find("img_x2").localPosition = new Vector2(thisTra.Find("img_x2").localPosition.x,
            thisTra.Find("img_x2").localPosition.y - thisTra.Find("img_x" + randStopValue1).localPosition.y);

            thisTra.Find("img_x3").localPosition = new Vector2(thisTra.Find("img_x3").localPosition.x,
            thisTra.Find("img_x3").localPosition.y - thisTra.Find("img_x" + randStopValue1).localPosition.y);
        }

        if (durationTime >= 0.5f) {
            thisTra = transform.Find("img_nei/node_2");
            if (thisTra.Find("img_x" + randStopValue2).localPosition.y < 5 && thisTra.Find("img_x" + randStopValue2).localPosition.y > -5) {
                startMove2 = false;
                thisTra.Find("img_x1").localPosition = new Vector2(thisTra.Find("img_x1").localPosition.x,
                thisTra.Find("img_x1").localPosition.y - thisTra.Find("img_x" + randStopValue2).localPosition.y);

                thisTra.Find("img_x2").localPosition = new Vector2(thisTra.Find("img_x2").localPosition.x,
                thisTra.Find("img_x2").localPosition.y - thisTra.Find("img_x" + randStopValue2).localPosition.y);

                thisTra.Find("img_x3").localPosition = new Vector2(thisTra.Find("img_x3").localPosition.x,
                thisTra.Find("img_x3").localPosition.y - thisTra.Find("img_x" + randStopValue2).localPosition.y);
            }
        }
        if (durationTime >= 1.0f) {
            thisTra = transform.Find("img_nei/node_3");
            if (thisTra.Find("img_x" + randStopValue3).localPosition.y < 5 && thisTra.Find("img_x" + randStopValue3).localPosition.y > -5) {
                startMove3 = false;
                thisTra.Find("img_x1").localPosition = new Vector2(thisTra.Find("img_x1").localPosition.x,
                thisTra.Find("img_x1").localPosition.y - thisTra.Find("img_x" + randStopValue3).localPosition.y);

                thisTra.Find("img_x2").localPosition = new Vector2(thisTra.Find("img_x2").localPosition.x,
                thisTra.Find("img_x2").localPosition.y - thisTra.Find("img_x" + randStopValue3).localPosition.y);

                thisTra.Find("img_x3").localPosition = new Vector2(thisTra.Find("img_x3").localPosition.x,
                thisTra.Find("img_x3").localPosition.y - thisTra.Find("img_x" + randStopValue3).localPosition.y);
            }
        }

 
        if (!startMove1 && !startMove2 && !startMove3) {
            return true;
        }
        return false;
    }



	// Update is called once per frame
	void Update () {
        // Each frame the reels move first and are then wrapped; coin spawning follows the
        // durCoinTime countdown while startShowCoin is set.
        UpdatePos();
        CheckMovePicPos();

        if (startShowCoin) {
            durCoinTime--;
            if (durCoinTime <= 0) {
                durCoinTime = 2;
                CreateCoin();
            }
        }
    }

    /// <summary>
    /// Moves all three images of each moving reel down by that reel's speed. The step is applied
    /// per frame, not per second, so how fast a reel turns depends on the frame rate.
    /// </summary>
    private void UpdatePos(){
        if (startMove1){
            Transform tra = transform.Find("img_nei/node_1");
            tra.Find("img_x1").localPosition = new Vector2(tra.Find("img_x1").localPosition.x,
            tra.Find("img_x1").localPosition.y - speed1);
            tra.Find("img_x2").localPosition = new Vector2(tra.Find("img_x2").localPosition.x,
            tra.Find("img_x2").localPosition.y - speed1);
            tra.Find("img_x3").localPosition = new Vector2(tra.Find("img_x3").localPosition.x,
            tra.Find("img_x3").localPosition.y - speed1);

        }


        if (startMove2){
            Transform tra = transform.Find("img_nei/node_2");
            tra.Find("img_x1").localPosition = new Vector2(tra.Find("img_x1").localPosition.x,
            tra.Find("img_x1").localPosition.y - speed2);
            tra.Find("img_x2").localPosition = new Vector2(tra.Find("img_x2").localPosition.x,
            tra.Find("img_x2").localPosition.y - speed2);
            tra.Find("img_x3").localPosition = new Vector2(tra.Find("img_x3").localPosition.x,
            tra.Find("img_x3").localPosition.y - speed2);

        }


        if (startMove3){
            Transform tra = transform.Find("img_nei/node_3");
            tra.Find("img_x1").localPosition = new Vector2(tra.Find("img_x1").localPosition.x,
            tra.Find("img_x1").localPosition.y - speed3);
            tra.Find("img_x2").localPosition = new Vector2(tra.Find("img_x2").localPosition.x,
            tra.Find("img_x2").localPosition.y - speed3);
            tra.Find("img_x3").localPosition = new Vector2(tra.Find("img_x3").localPosition.x,
            tra.Find("img_x3").localPosition.y - speed3);
        }
    }

    /// <summary>
    /// Wraps each reel's images. An image that drops below y -250 is placed 200 units above the
    /// next image in the cycle (img_x1 goes above img_x2, img_x2 above img_x3, img_x3 above img_x1)
    /// and takes that image's x. This runs every frame, even after the reels stop. Example: img_x1
    /// at -252, with img_x2 at -52, moves to 148.
    /// </summary>
    private void CheckMovePicPos(){
        Transform thisTra = transform.Find("img_nei/node_1");
        if (thisTra.Find("img_x1").localPosition.y < -250){
            thisTra.Find("img_x1").localPosition = new Vector2(thisTra.Find("img_x2").localPosition.x,
                                                               thisTra.Find("img_x2").localPosition.y + 200);
        }
        if (thisTra.Find("img_x2").localPosition.y < -250){
            thisTra.Find("img_x2").localPosition = new Vector2(thisTra.Find("img_x3").localPosition.x,
                                                               thisTra.Find("img_x3").localPosition.y + 200);

        }
        if (thisTra.Find("img_x3").localPosition.y < -250){
            thisTra.Find("img_x3").localPosition = new Vector2(thisTra.Find("img_x1").localPosition.x,
                                                               thisTra.Find("img_x1").localPosition.y + 200);

        }
        thisTra = transform.Find("img_nei/node_2");
        if (thisTra.Find("img_x1").localPosition.y < -250){
            thisTra.Find("img_x1").localPosition = new Vector2(thisTra.Find("img_x2").localPosition.x,
                                                               thisTra.Find("img_x2").localPosition.y + 200);
        }
        if (thisTra.Find("img_x2").localPosition.y < -250){
            thisTra.Find("img_x2").localPosition = new Vector2(thisTra.Find("img_x3").localPosition.x,
                                                               thisTra.Find("img_x3").localPosition.y + 200);

        }
        if (thisTra.Find("img_x3").localPosition.y < -250){
            thisTra.Find("img_x3").localPosition = new Vector2(thisTra.Find("img_x1").localPosition.x,
                                                               thisTra.Find("img_x1").localPosition.y + 200);

        }
        thisTra = transform.Find("img_nei/node_3");
        if (thisTra.Find("img_x1").localPosition.y < -250){
            thisTra.Find("img_x1").localPosition = new Vector2(thisTra.Find("img_x2").localPosition.x,
                                                               thisTra.Find("img_x2").localPosition.y + 200);
        }
        if (thisTra.Find("img_x2").localPosition.y < -250){
            thisTra.Find("img_x2").localPosition = new Vector2(thisTra.Find("img_x3").localPosition.x,
                                                               thisTra.Find("img_x3").localPosition.y + 200);

        }
        if (thisTra.Find("img_x3").localPosition.y < -250){
            thisTra.Find("img_x3").localPosition = new Vector2(thisTra.Find("img_x1").localPosition.x,
                                                               thisTra.Find("img_x1").localPosition.y + 200);

        }
    }

}
