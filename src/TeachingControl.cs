/*
 * Runs a five-step on-screen tutorial whose panels are the children Teaching1 to Teaching5. Show
 * first rewrites every panel's labels for the selected language, then moves each highlight and its
 * _out companion onto the real control it explains. It picks the menu layout when a MenuPanel
 * sibling exists and the battle layout otherwise, and finally activates the requested panel alone.
 * ClickContinue takes the step being dismissed and either shows the next panel or hides the
 * current one. Step 3 freezes game time and the HUD until step 4 is dismissed, so the continue
 * button's pulse is driven by the Play coroutine on real time.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class TeachingControl : MonoBehaviour
{
    private float durTime;
    // Use this for initialization
    void Start()
    {
        durTime = 0f;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// step is expected in 1 to 5; any other value hides all five panels but still relabels and
    /// repositions them. Every child from Teaching1 to Teaching5 must exist, since a null Find
    /// result would throw here.
    /// </summary>
    public void Show(int step)
    {
        // Labels and positions are refreshed on every call, before the panel is activated, so a
        // language change or a moved control shows up as soon as any step appears.
        ChangeLanguage();
        ChangePos();
        for (int i = 1; i <= 5; i++)
        {
            if (i == step)
            {
                this.transform.Find("Teaching" + i).gameObject.SetActive(true);
                // The BtnScale clip on the continue button runs through Play with useTimeScale
                // false, so it still animates while step 3 holds Time.timeScale at 0.
                StartCoroutine(Play(this.transform.Find("Teaching" + i + "/img_continue").GetComponent<Animation>(), "BtnScale", false, null));
            }
            else
            {
                this.transform.Find("Teaching" + i).gameObject.SetActive(false);
            }
        }
        // Only step 3 pauses. Show(4) leaves the pause in place, so time stays frozen across steps
        // 3 and 4 until ClickContinue(4) restores it.
        if(step == 3)
        {
            Time.timeScale = 0f;
            // HUD.instance is checked first, so a scene without one still gets the time freeze.
            if (HUD.instance)
            {
                HUD.instance.PerspectiveIsCanMove = false;
                HUD.instance.IsPause = true;
            }
        }
    }

    /// <summary>
    /// Plays a legacy Animation clip. With useTimeScale false, it advances the clip by hand from
    /// Time.realtimeSinceStartup, which keeps running when Time.timeScale is 0, and calls
    /// onComplete once a non-looping clip reaches its length. With true, it only starts the clip
    /// and never calls onComplete.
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

            // Seeded right after Play, so the first iteration's delta covers only the wait since
            // the clip started.
            _timeAtLastFrame = Time.realtimeSinceStartup;
            while (isPlaying)
            {
                _timeAtCurrentFrame = Time.realtimeSinceStartup;
                // Real seconds since the previous iteration; summing them gives progress that
                // ignores timeScale.
                deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
                _timeAtLastFrame = _timeAtCurrentFrame;

                _progressTime += deltaTime;
                // Normalised time is progress over clip length, so 0.25 s into a 0.5 s clip gives
                // 0.5. Sample applies that pose at once instead of leaving it to the animation
                // system.
                _currState.normalizedTime = _progressTime / _currState.length;
                animation.Sample();

                if (_progressTime >= _currState.length)
                {
                    // A Loop clip rewinds progress to zero and keeps going, so for it the loop
                    // never ends by itself and onComplete is never reached.
                    if (_currState.wrapMode != WrapMode.Loop)
                    {
                        isPlaying = false;
                    }
                    else
                    {
                        _progressTime = 0.0f;
                    }
                }

                // One iteration per frame; WaitForEndOfFrame is not scaled by timeScale, so
                // stepping continues during the pause.
                yield return new WaitForEndOfFrame();
            }

            // One further frame passes after the clip ends before onComplete runs.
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
    /// step is the panel being dismissed. Steps 1 and 3 return right after showing the next panel,
    /// because Show already hides the current one. Steps 2, 4 and any other value fall through and
    /// hide Teaching{step} only, which needs a matching child; step 4 first undoes the pause set by
    /// Show(3).
    /// </summary>
    public void ClickContinue(int step)
    {
        switch(step)
        {
            case 1:
                Show(2);
                return;
            case 2:
                break;
            case 3:
                Show(4);
                return;
            case 4:
                // Resumes scaled time and hands camera control back to the HUD, ending the freeze
                // that began at step 3.
                Time.timeScale = 1f;
                if (HUD.instance)
                {
                    HUD.instance.PerspectiveIsCanMove = true;
                    HUD.instance.IsPause = false;
                }
                break;
        }
        this.transform.Find("Teaching" + step).gameObject.SetActive(false);
    }


    /// <summary>
    /// Both branches copy world positions, so each highlight sits exactly on its control whatever
    /// the anchors are, and every highlight shares that position with its _out companion, which
    /// holds the labels.
    /// </summary>
    void ChangePos()
    {
        // A MenuPanel sibling selects the menu layout. Panels 1, 2 and 5 are placed only in this
        // branch and panels 3 and 4 only in the battle branch, so the other layout's panels keep
        // whatever positions they already had.
        if(this.transform.parent.Find("MenuPanel") != null)
        {
            this.transform.Find("Teaching1/img_shadow").localScale = new Vector3(2f, 2f, 2f);

            this.transform.Find("Teaching1/img_level").position = this.transform.parent.Find("MenuPanel/ImgLevelGroup").position;
            this.transform.Find("Teaching1/img_level_out").position = this.transform.parent.Find("MenuPanel/ImgLevelGroup").position;

            this.transform.Find("Teaching1/img_rewardCoin").position = this.transform.parent.Find("MenuPanel/BtnEarnings").position;
            this.transform.Find("Teaching1/img_rewardCoin_out").position = this.transform.parent.Find("MenuPanel/BtnEarnings").position;

            this.transform.Find("Teaching1/img_setting").position = this.transform.parent.Find("MenuPanel/BtnSetting").position;
            this.transform.Find("Teaching1/img_setting_out").position = this.transform.parent.Find("MenuPanel/BtnSetting").position;

            // The coin and diamond highlights target the midPoint children of the counters rather
            // than the counter groups themselves.
            this.transform.Find("Teaching1/img_coin").position = this.transform.parent.Find("CoinAndDiamondGroup/CoinGroup/midPoint").position;
            this.transform.Find("Teaching1/img_coin_out").position = this.transform.parent.Find("CoinAndDiamondGroup/CoinGroup/midPoint").position;

            this.transform.Find("Teaching1/img_diamond").position = this.transform.parent.Find("CoinAndDiamondGroup/DiamondGroup/midPoint").position;
            this.transform.Find("Teaching1/img_diamond_out").position = this.transform.parent.Find("CoinAndDiamondGroup/DiamondGroup/midPoint").position;
            ///菜单页引导
            this.transform.Find("Teaching2/img_shadow").localScale = new Vector3(2f, 2f, 2f);

            this.transform.Find("Teaching2/img_preLevel").position = this.transform.parent.Find("MenuPanel/BtnLeft").position;
            this.transform.Find("Teaching2/img_preLevel_out").position = this.transform.parent.Find("MenuPanel/BtnLeft").position;

            this.transform.Find("Teaching2/img_nextLevel").position = this.transform.parent.Find("MenuPanel/BtnRight").position;
            this.transform.Find("Teaching2/img_nextLevel_out").position = this.transform.parent.Find("MenuPanel/BtnRight").position;

            this.transform.Find("Teaching2/img_specialWeapon").position = this.transform.parent.Find("MenuPanel/BtnThrowSlot").position;
            this.transform.Find("Teaching2/img_specialWeapon_out").position = this.transform.parent.Find("MenuPanel/BtnThrowSlot").position;

            // Teaching2 and Teaching5 both point at the SlotButtons sibling, so the weapon hint
            // sits in the same place in either step.
            this.transform.Find("Teaching2/img_weapon").position = this.transform.parent.Find("SlotButtons").position;
            this.transform.Find("Teaching2/img_weapon_out").position = this.transform.parent.Find("SlotButtons").position;
            this.transform.Find("Teaching5/img_weapon").position = this.transform.parent.Find("SlotButtons").position;
            this.transform.Find("Teaching5/img_weapon_out").position = this.transform.parent.Find("SlotButtons").position;
        }
        else
        {
            //战斗布局；
            this.transform.Find("Teaching3/img_shadow").localScale = new Vector3(2f, 2f, 2f);
            // The camera comes from the parent's parent. Weapon.CurUseWeapon and its aimControl
            // must be set whenever a battle step is shown, because the aim point is projected to
            // viewport coordinates running 0 to 1 across the view.
            Vector2 viewpos = this.transform.parent.parent.GetComponent<Camera>().WorldToViewportPoint(Weapon.CurUseWeapon.aimControl.aimPoint.position);
            // Viewport values are scaled to screen pixels, so (0.5, 0.6) on a 1920x1080 screen
            // gives (960, 648); assigning the Vector2 to position sets z to 0.
            Vector2 proportionalPos = new Vector2(viewpos.x * Screen.width, viewpos.y * Screen.height);//准星视口坐标
            this.transform.Find("Teaching3/img_aim").position = proportionalPos;
            this.transform.Find("Teaching3/img_aim_out").position = proportionalPos;

            this.transform.Find("Teaching3/img_bullet").position = this.transform.parent.Find("HUD/GroupReload/Image").position;
            this.transform.Find("Teaching3/img_bullet_out").position = this.transform.parent.Find("HUD/GroupReload/Image").position;

            this.transform.Find("Teaching3/img_specialWeapon").position = this.transform.parent.Find("HUD/BtnSuperFire").position;
            this.transform.Find("Teaching3/img_specialWeapon_out").position = this.transform.parent.Find("HUD/BtnSuperFire").position;

            this.transform.Find("Teaching3/img_specialWeapon2").position = this.transform.parent.Find("HUD/BtnThrowSlot").position;
            this.transform.Find("Teaching3/img_specialWeapon2_out").position = this.transform.parent.Find("HUD/BtnThrowSlot").position;

            this.transform.Find("Teaching3/img_shoot").position = this.transform.parent.Find("HUD/BtnAUTOFire").position;
            this.transform.Find("Teaching3/img_shoot_out").position = this.transform.parent.Find("HUD/BtnAUTOFire").position;

            this.transform.Find("Teaching3/img_reload").position = this.transform.parent.Find("HUD/BtnReloadWeapon").position;
            this.transform.Find("Teaching3/img_reload_out").position = this.transform.parent.Find("HUD/BtnReloadWeapon").position;

            this.transform.Find("Teaching4/img_shadow").localScale = new Vector3(2f, 2f, 2f);

            this.transform.Find("Teaching4/img_zombieCount").position = this.transform.parent.Find("HUD/GroupEnemyRemain").position;
            this.transform.Find("Teaching4/img_zombieCount_out").position = this.transform.parent.Find("HUD/GroupEnemyRemain").position;

            this.transform.Find("Teaching4/img_level").position = this.transform.parent.Find("HUD/HUDTitle/ImgLevelGroup").position;
            this.transform.Find("Teaching4/img_level_out").position = this.transform.parent.Find("HUD/HUDTitle/ImgLevelGroup").position;

            this.transform.Find("Teaching4/img_pause").position = this.transform.parent.Find("HUD/BtnBack").position;
            this.transform.Find("Teaching4/img_pause_out").position = this.transform.parent.Find("HUD/BtnBack").position;

            this.transform.Find("Teaching4/img_aimFunc").position = this.transform.parent.Find("HUD/BtnGenSui").position;
            this.transform.Find("Teaching4/img_aimFunc_out").position = this.transform.parent.Find("HUD/BtnGenSui").position;

            // The life highlight uses the midPoint child of GroupLife, the same pattern as the
            // coin and diamond counters in the menu layout.
            this.transform.Find("Teaching4/img_life").position = this.transform.parent.Find("HUD/GroupLife/midPoint").position;
            this.transform.Find("Teaching4/img_life_out").position = this.transform.parent.Find("HUD/GroupLife/midPoint").position;
        }
      
    }

    /// <summary>
    /// Sets every label in all five panels on each call, including panels that are not about to be
    /// shown. EN takes the English block and any other LanguageType falls to the Chinese block.
    /// </summary>
    void ChangeLanguage()
    {
        if(GameDataManager.Instance.LanguageSelect == LanguageType.EN)
        {
            // Every path here must exist, since one failed Find throws and leaves the remaining
            // labels in their previous language.
            this.transform.Find("Teaching1/img_level_out/curLevel").GetComponent<Text>().text = "Current Level";
            this.transform.Find("Teaching1/img_rewardCoin_out/coin").GetComponent<Text>().text = "Get Coin";
            this.transform.Find("Teaching1/img_rewardCoin_out/clickGet").GetComponent<Text>().text = "Click Get";
            this.transform.Find("Teaching1/img_setting_out/setting").GetComponent<Text>().text = "Setting";
            this.transform.Find("Teaching1/img_coin_out/curCoin").GetComponent<Text>().text = "Current Coins";
            this.transform.Find("Teaching1/img_coin_out/getDesc").GetComponent<Text>().text = "Get In Battle";
            this.transform.Find("Teaching1/img_diamond_out/curDiamond").GetComponent<Text>().text = "Current Gems";
            this.transform.Find("Teaching1/img_diamond_out/getDesc2").GetComponent<Text>().text = "Get In Battle";
            this.transform.Find("Teaching1/img_continue/clickContinue").GetComponent<Text>().text = "Continue";

            this.transform.Find("Teaching2/img_preLevel_out/preLevel").GetComponent<Text>().text = "Pre Level";
            this.transform.Find("Teaching2/img_nextLevel_out/nextLevel").GetComponent<Text>().text = "Next Level";
            this.transform.Find("Teaching2/img_specialWeapon_out/buy").GetComponent<Text>().text = "Buy";
            this.transform.Find("Teaching2/img_specialWeapon_out/specialWeapon").GetComponent<Text>().text = "Special Items";

            // img_startGame_out is labelled here but not moved by ChangePos, so it stays wherever
            // the panel layout puts it.
            this.transform.Find("Teaching2/img_startGame_out/startGame").GetComponent<Text>().text = "Start Battle";

            this.transform.Find("Teaching2/img_weapon_out/click").GetComponent<Text>().text = "Click Change";
            this.transform.Find("Teaching2/img_weapon_out/changeWeapon").GetComponent<Text>().text = "Weapon";
            this.transform.Find("Teaching2/img_weapon_out/click2").GetComponent<Text>().text = "Click Change";
            this.transform.Find("Teaching2/img_weapon_out/changeWeaponType").GetComponent<Text>().text = "Weapon Type";


            this.transform.Find("Teaching2/img_continue/clickContinue").GetComponent<Text>().text = "Continue";

            this.transform.Find("Teaching3/img_aim_out/move").GetComponent<Text>().text = "Touch Move";
            this.transform.Find("Teaching3/img_aim_out/aim").GetComponent<Text>().text = "Aim";
            this.transform.Find("Teaching3/img_bullet_out/bullets").GetComponent<Text>().text = "Bullets";

            this.transform.Find("Teaching3/img_specialWeapon_out/specialWeapon").GetComponent<Text>().text = "Gatlin";
            this.transform.Find("Teaching3/img_specialWeapon_out/click").GetComponent<Text>().text = "Click Use";

            this.transform.Find("Teaching3/img_specialWeapon2_out/specialWeapon2").GetComponent<Text>().text = "Special Item";
            this.transform.Find("Teaching3/img_specialWeapon2_out/click2").GetComponent<Text>().text = "Click Use";

            this.transform.Find("Teaching3/img_shoot_out/shoot").GetComponent<Text>().text = "Auto Fire";
            this.transform.Find("Teaching3/img_shoot_out/click3").GetComponent<Text>().text = "Click Use";

            this.transform.Find("Teaching3/img_reload_out/reload").GetComponent<Text>().text = "Reload";

            this.transform.Find("Teaching3/img_continue/clickContinue").GetComponent<Text>().text = "Continue";

            this.transform.Find("Teaching4/img_zombieCount_out/zombieCount").GetComponent<Text>().text = "Zombie Count";
            this.transform.Find("Teaching4/img_level_out/curLevel").GetComponent<Text>().text = "Current Level";

            this.transform.Find("Teaching4/img_pause_out/pauseLevel").GetComponent<Text>().text = "Pause";
            this.transform.Find("Teaching4/img_aimFunc_out/aimFunc").GetComponent<Text>().text = "Adjust The Aim";
            this.transform.Find("Teaching4/img_aimFunc_out/aimFunc2").GetComponent<Text>().text = "Movement Mode";

            this.transform.Find("Teaching4/img_life_out/hp").GetComponent<Text>().text = "Life";
            this.transform.Find("Teaching4/img_continue/clickContinue").GetComponent<Text>().text = "Continue";


            this.transform.Find("Teaching5/img_weapon_out/click").GetComponent<Text>().text = "Click Change";
            this.transform.Find("Teaching5/img_weapon_out/changeWeapon").GetComponent<Text>().text = "Weapon";
            this.transform.Find("Teaching5/img_weapon_out/click2").GetComponent<Text>().text = "Click Change";
            this.transform.Find("Teaching5/img_weapon_out/changeWeaponType").GetComponent<Text>().text = "Weapon Type";


            this.transform.Find("Teaching5/img_continue/clickContinue").GetComponent<Text>().text = "Continue";
        }
        else
        {
            // Sets the same label paths as the English block, in the same order, so a new label
            // has to be added to both branches to appear in every language.
            this.transform.Find("Teaching1/img_level_out/curLevel").GetComponent<Text>().text = "当前关卡";
            this.transform.Find("Teaching1/img_rewardCoin_out/coin").GetComponent<Text>().text = "金币补给";
            this.transform.Find("Teaching1/img_rewardCoin_out/clickGet").GetComponent<Text>().text = "点击领取";
            this.transform.Find("Teaching1/img_setting_out/setting").GetComponent<Text>().text = "设置";
            this.transform.Find("Teaching1/img_coin_out/curCoin").GetComponent<Text>().text = "已获金币";
            this.transform.Find("Teaching1/img_coin_out/getDesc").GetComponent<Text>().text = "战斗可获";
            this.transform.Find("Teaching1/img_diamond_out/curDiamond").GetComponent<Text>().text = "已获钻石";
            this.transform.Find("Teaching1/img_diamond_out/getDesc2").GetComponent<Text>().text = "战斗可获";
            this.transform.Find("Teaching1/img_continue/clickContinue").GetComponent<Text>().text = "点击继续";

            this.transform.Find("Teaching2/img_preLevel_out/preLevel").GetComponent<Text>().text = "上一关";
            this.transform.Find("Teaching2/img_nextLevel_out/nextLevel").GetComponent<Text>().text = "下一关";
            this.transform.Find("Teaching2/img_specialWeapon_out/buy").GetComponent<Text>().text = "购买使用";
            this.transform.Find("Teaching2/img_specialWeapon_out/specialWeapon").GetComponent<Text>().text = "特殊武器";

            this.transform.Find("Teaching2/img_startGame_out/startGame").GetComponent<Text>().text = "开始战斗";

            this.transform.Find("Teaching2/img_weapon_out/click").GetComponent<Text>().text = "点击";
            this.transform.Find("Teaching2/img_weapon_out/changeWeapon").GetComponent<Text>().text = "切换武器";
            this.transform.Find("Teaching2/img_weapon_out/click2").GetComponent<Text>().text = "点击";
            this.transform.Find("Teaching2/img_weapon_out/changeWeaponType").GetComponent<Text>().text = "切换武器类型";
            this.transform.Find("Teaching2/img_continue/clickContinue").GetComponent<Text>().text = "点击继续";

            this.transform.Find("Teaching3/img_aim_out/move").GetComponent<Text>().text = "上下滑动";
            this.transform.Find("Teaching3/img_aim_out/aim").GetComponent<Text>().text = "瞄准僵尸";
            this.transform.Find("Teaching3/img_bullet_out/bullets").GetComponent<Text>().text = "子弹剩余";

            this.transform.Find("Teaching3/img_specialWeapon_out/specialWeapon").GetComponent<Text>().text = "加特林";
            this.transform.Find("Teaching3/img_specialWeapon_out/click").GetComponent<Text>().text = "点击使用";

            this.transform.Find("Teaching3/img_specialWeapon2_out/specialWeapon2").GetComponent<Text>().text = "特殊武器";
            this.transform.Find("Teaching3/img_specialWeapon2_out/click2").GetComponent<Text>().text = "点击使用";

            this.transform.Find("Teaching3/img_shoot_out/shoot").GetComponent<Text>().text = "连续射击";
            this.transform.Find("Teaching3/img_shoot_out/click3").GetComponent<Text>().text = "点击使用";

            this.transform.Find("Teaching3/img_reload_out/reload").GetComponent<Text>().text = "补充弹药";
            this.transform.Find("Teaching3/img_continue/clickContinue").GetComponent<Text>().text = "点击继续";

            this.transform.Find("Teaching4/img_zombieCount_out/zombieCount").GetComponent<Text>().text = "僵尸剩余";
            this.transform.Find("Teaching4/img_level_out/curLevel").GetComponent<Text>().text = "当前关卡";

            this.transform.Find("Teaching4/img_pause_out/pauseLevel").GetComponent<Text>().text = "暂停";
            this.transform.Find("Teaching4/img_aimFunc_out/aimFunc").GetComponent<Text>().text = "调整准心";
            this.transform.Find("Teaching4/img_aimFunc_out/aimFunc2").GetComponent<Text>().text = "移动模式";

            this.transform.Find("Teaching4/img_life_out/hp").GetComponent<Text>().text = "生命值";

            this.transform.Find("Teaching4/img_continue/clickContinue").GetComponent<Text>().text = "点击继续";


            this.transform.Find("Teaching5/img_weapon_out/click").GetComponent<Text>().text = "点击";
            this.transform.Find("Teaching5/img_weapon_out/changeWeapon").GetComponent<Text>().text = "切换武器";
            this.transform.Find("Teaching5/img_weapon_out/click2").GetComponent<Text>().text = "点击";
            this.transform.Find("Teaching5/img_weapon_out/changeWeaponType").GetComponent<Text>().text = "切换武器类型";
            this.transform.Find("Teaching5/img_continue/clickContinue").GetComponent<Text>().text = "点击继续";
        }
       
    }

}
