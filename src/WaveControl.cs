/*
 * Runs the three zombie waves of a level as a Unity component. Init loads the actor, wave and
 * special-spawn JSON from Resources. A coroutine then builds every zombie for all three waves up
 * front, as inactive children of zombiePanel/Wave1..Wave3; from then on the code only activates
 * hidden children and calls StartRun on them. Update polls about twice a second for the moment to
 * open the next wave, while ZombieDead, ShowZombie and ShowOneZombie keep the number of living
 * visible zombies under a level-based cap. Hierarchy names carry state: suffixes such as _extra,
 * _boss, _big and zombie_fly decide which objects get picked and which script components get
 * looked up. InitRandDropItem is expected to have run before Init, since Init hands the static
 * randListIds on to PlaneControl.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Assets;

public class WaveControl : MonoBehaviour {

	/// <summary>
	/// Index of the wave currently open, 0 before any. In mode 1 it stays 0 while waves 1 and 2 are
	/// shown as one pool, then jumps to 2, and StartNextWave raises it to 3, the final wave.
	/// </summary>
	private int waveCount;
	/// <summary>
	/// Number of waves. Init sets it to 3, matching the three fixed Wave1..Wave3 containers that
	/// every lookup uses.
	/// </summary>
	private int waveTotalCount;

    /// <summary>
    /// Accumulates frame time so that CheckWaveOver runs about every 0.5 s instead of every frame.
    /// </summary>
    private float delayTime;

    private GameControl gameControl;

    /// <summary>
    /// Wave entries from datas/Waves chosen for this level; RandWaveData draws one of them at
    /// random for each wave.
    /// </summary>
    private ArrayList dataList;
    /// <summary>
    /// All entries of datas/SpecialEnemySpawnInfo; the Can* checks search it by ActorType.
    /// </summary>
    private ArrayList specialDataList;

    /// <summary>
    /// Root holding the Wave1..Wave3 containers; CreateZombie parents new zombies under them.
    /// </summary>
    private GameObject zombieParent;

    /// <summary>
    /// Actor table keyed by id text; GetZombiePrefabNameById reads its Prefab field.
    /// </summary>
    private JsonData actorDatas;

    /// <summary>
    /// Per-wave allowances. Both are reset to true for each wave that InitAllWave builds, and
    /// CreateZombie clears one as soon as it makes an invincible or sped-up zombie, so
    /// CanInvincible and CanSpeedUp grant at most one of each per wave.
    /// </summary>
    private bool canHaveInvincibleInThisWave;
    private bool canHaveSpeedUpInThisWave;

    private int curWaveNum;

    private JsonData[] waveDatas;

    /// <summary>
    /// Static so that InitRandDropItem can fill it without an instance; Init passes it on to
    /// PlaneControl.
    /// </summary>
    private static int[] randListIds;

    /// <summary>
    /// Giants created in wave 3. While it is 0, the next normal zombie in wave 3 is forced to be a
    /// giant and tagged as the boss. Only Init resets it.
    /// </summary>
    private int curBigZombieCount;

    /// <summary>
    /// Countdown in seconds to the next timed reveal in mode 0; -1 means no countdown is running.
    /// </summary>
    private float showDurTime;

    /// <summary>
    /// Last zombie total reported to the HUD. UpdateEnemyNum refreshes the HUD only when the
    /// remaining total falls below it.
    /// </summary>
    private int curZombieCount;

    /// <summary>
    /// Cap on living visible zombies in mode 1, set by InitZombieShowControlData.
    /// </summary>
    private int totalShowCount;
    private int lastWaveCount;
    /// <summary>
    /// Reveal mode. 0 reveals waves in timed batches; 1 trickles zombies in one at a time under
    /// totalShowCount. Init sets 1.
    /// </summary>
    private int showZombieType;

    /// <summary>
    /// Stays false until WaitRun has built every wave, so Update runs no wave logic before zombies
    /// exist.
    /// </summary>
    private bool startGame;

    // Use this for initialization
    void Start () {
        // CreateZombie parents every zombie under the WaveN children of this object.
        zombieParent = GameObject.Find("zombiePanel");

        canHaveInvincibleInThisWave = true;
        canHaveSpeedUpInThisWave = true;

        waveDatas = new JsonData[3];

        // -1 is the idle value that Update checks before counting down.
        showDurTime = -1;
        curZombieCount = 0;
        startGame = false;
        delayTime = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        // Direct key shortcuts: G spawns a supply plane that gives an item, and Q triggers the HUD
        // back button.
        if (Input.GetKeyDown(KeyCode.G))
        {
            PlaneControl plane = PlaneControl.CreatePlane();
            plane.GiveItem();
        }
        if (Input.GetKeyDown(KeyCode.Q))
        {
            HUD.instance.ButtonBackClick();
        }


        // Nothing below runs until WaitRun has created all the waves.
        if (!startGame)
        {
            return;
        }

        delayTime += Time.deltaTime;

        // Throttles the wave check to about twice a second. The accumulator is reset rather than
        // reduced, so any time left over past 0.5 s is dropped.
        if (delayTime >= 0.5f)
        {
            //检查是否需要下一波
            delayTime = 0f;

            CheckWaveOver();
        }

        // Only mode 0 uses the timed reveal. When showDurTime reaches 0 it goes back to -1 before
        // UpdateShowHideZombie runs, and that method may arm it again.
        if (showZombieType == 0)
        {
            if (showDurTime != -1)
            {
                showDurTime -= Time.deltaTime;
                if (showDurTime <= 0)
                {
                    showDurTime = -1;
                    UpdateShowHideZombie();
                }
            }
        }
    }

	/// <summary>
	/// Sets up a level run, and the order matters. gameControl must be assigned before
	/// InitLevelZombiesData reads its Level, and the JSON tables must be loaded before the WaitRun
	/// coroutine creates zombies after the next fixed update.
	/// </summary>
	public void Init()
    {
        //读取action信息
        InitActorDatas();

        //已经出现的波数
        waveCount = 0;
        waveTotalCount = 3;

        curBigZombieCount = 0;

        gameControl = Camera.main.GetComponent<GameControl>();

        //初始化不同僵尸数据
        InitLevelZombiesData();

        //特殊僵尸怪数据
        InitSpecialEnemyZombiesData();

        //每波僵尸量应该是一次性出现 还是多次出现
        //暂时设置为多次
        showZombieType = 1;

        // Zombie creation is deferred to this coroutine, which first waits one fixed update.
        StartCoroutine(WaitRun());

        //确认飞机掉落内容
        ConfirmPlaneDropItem();
    }

	/// <summary>
	/// Picks three plane drop ids with replacement, so the same id can appear more than once, and
	/// has Weapon pre-create them. Random.Range with int bounds excludes the upper bound, so any of
	/// the ten entries can be picked.
	/// </summary>
	public static void InitRandDropItem()
    {
        int[] allDropBoxs = { 1062, 1081, 1091, 1092, 1093, 1095, 10000, 10001, 10002, 20000 };

        randListIds = new int[3];
        randListIds[0] = allDropBoxs[Random.Range(0, allDropBoxs.Length)];
        randListIds[1] = allDropBoxs[Random.Range(0, allDropBoxs.Length)];
        randListIds[2] = allDropBoxs[Random.Range(0, allDropBoxs.Length)];

        Weapon.OnPreCreateAllWeapon(randListIds);
    }

    /// <summary>
    /// Hands the static ids to PlaneControl. If InitRandDropItem has not run, randListIds is still
    /// null at this point.
    /// </summary>
    private void ConfirmPlaneDropItem()
    {
        PlaneControl.SetNextDropIds(randListIds);
    }

    private IEnumerator WaitRun()
    {
        // Builds all three waves, then opens the game. In mode 1 it also sets the visible cap and
        // reveals the first zombies.
        yield return new WaitForFixedUpdate();

        //第一波
        InitAllWave(1);

        startGame = true;

        if (showZombieType == 1)
        {
            //随机出现几个 第一波出现后 出现4-5个 第二波开始出现时候再出现剩余的
            InitZombieShowControlData();

            ShowFirstZombies();
        }
    }

    //初始化所有波僵尸
    private void InitAllWave(int curWaveNum)
    {
        // Recurses once per wave: the call with 1 builds Wave1 and calls itself with 2, and so on.
        // The call with waveTotalCount + 1 reports the total to the HUD and starts UpdateEnemyNum.
        // The parameter hides the curWaveNum field.
        if (curWaveNum <= waveTotalCount)
        {
            // Each wave may get one invincible and one sped-up zombie.
            canHaveInvincibleInThisWave = true;
            canHaveSpeedUpInThisWave = true;
            // One random wave layout from dataList; each of its spawn entries yields one zombie.
            JsonData curData = RandWaveData();

            int curCount = 0;
            foreach (JsonData data in curData)
            {
                CreateZombie(data, curWaveNum, curWaveNum, false);
                curCount++;

                //随机出一个额外的僵尸
                int actorRand = 0;
                // Extra-zombie roll. Random.Range(Level, 300) gives Level..299 and only the value
                // Level passes, so the chance is 1/(300 - Level): at level 100 that is 1/200. At
                // level 300 or more, actorRand stays 0 and every entry gets an extra.
                if (GameDataManager.Instance.Level < 300)
                {
                    actorRand = Random.Range(GameDataManager.Instance.Level, 300);
                }

                if (actorRand <= GameDataManager.Instance.Level)
                {
                    // The extra reuses the same spawn entry and anchor, and CreateZombie tags it
                    // _extra for most actor types.
                    CreateZombie(data, curWaveNum, curWaveNum, true);
                    curCount++;
                }
            }

            InitAllWave(curWaveNum + 1);
        }
        else
        {
            // At this point every zombie exists, all inactive, so this total is the full enemy
            // count of the level.
            HUD.instance.InitAllEnemy(GetAllZombiesCount());
            curZombieCount = GetAllZombiesCount();
            StartCoroutine(UpdateEnemyNum());
        }
    }

    private int GetAllZombiesCount()
    {
        // Counts the direct children of the three wave containers, active or not. A balloon or
        // ZhuQingTing zombie sits under its carrier, so it is counted once, through the carrier.
        int count_1 = GameObject.Find("zombiePanel/Wave1").transform.childCount;
        int count_2 = GameObject.Find("zombiePanel/Wave2").transform.childCount;
        int count_3 = GameObject.Find("zombiePanel/Wave3").transform.childCount;
        return count_1 + count_2 + count_3;
    }

    //二期协程在当前波随机出现僵尸
    private IEnumerator ShowNewZombie()
    {
        // Mode 0 only: reveals every still-hidden _extra zombie of the open wave. With int bounds,
        // the delay is 2, 3 or 4 seconds.
        yield return new WaitForSeconds(Random.Range(2, 5));

        //取出当前波的额外隐藏僵尸并开始运动
        Transform curWave = GameObject.Find("zombiePanel/Wave" + waveCount).transform;
        // GetComponentInChildren returns the wave's own Transform first, so the foreach below
        // walks its direct children. The same pattern repeats throughout the file.
        Transform allChild = curWave.GetComponentInChildren<Transform>();
        foreach (Transform child in allChild)
        {
            if (child.name.IndexOf("_extra") != -1)
            {
                if (!child.gameObject.activeSelf)
                {
                    child.gameObject.SetActive(true);

                    // Carriers named zombie_fly hold the ZombieControl on the nested zombie, hence
                    // the search in children. Other objects carry it directly, and some may not
                    // have one, hence the null check.
                    if (child.name.IndexOf("zombie_fly") != -1)
                    {
                        child.GetComponentInChildren<ZombieControl>().StartRun();
                    }
                    else
                    {
                        if (child.GetComponent<ZombieControl>() != null)
                        {
                            child.GetComponent<ZombieControl>().StartRun();
                        }
                    }
                }
                
            }
        }
    }

    //*************二期新增 以下代码****************
    //根据关卡给出 每波出现最大僵尸数和每波出现僵尸量
    //将随机两个作为初始出现
    private void InitZombieShowControlData()
    {
        // The cap grows by one for every five levels from a base of 5 and stops at 18: level 20
        // gives 9, and level 65 or above gives 18.
        totalShowCount = GameDataManager.Instance.Level/5 + 5;
        if (totalShowCount > 18)
        {
            totalShowCount = 18;
        }
        // Stores the size of Wave3 at setup time.
        lastWaveCount = GetLastWaveCount();
    }

    //随机出来几个僵尸
    //出现的总数应该为区块总数 6 8 10 12 14 16 18
    private void ShowFirstZombies()
    {
        //先出现1 - 2个
        for (int i = Random.Range(1, 3); i > 0; i--)
        {
            // Random.Range(1, 3) gives 1 or 2 immediate reveals, each one subject to the cap.
            ShowOneZombie();
        }

        //剩下的僵尸全部出现完毕
        StartCoroutine(ShowZombie(totalShowCount - GetCurShowCount()));

        // ShowZombie is already running for the room left under the cap. This starts a second
        // count poller alongside the one InitAllWave started.
        StartCoroutine(UpdateEnemyNum());

        SAudio.Instance().PlayEffect("zombieVoice.ogg", 1, -1);
    }

    private int GetTwoWaveZombie()
    {
        // Children left in Wave1 and Wave2 combined; 0 is the mode 1 trigger for the final wave.
        int wave1 = GameObject.Find("zombiePanel/Wave1").transform.childCount;
        int wave2 = GameObject.Find("zombiePanel/Wave2").transform.childCount;
        return wave1 + wave2;
    }

    private int GetLastWaveCount()
    {
        return GameObject.Find("zombiePanel/Wave3").transform.childCount;
    }


    private IEnumerator ShowZombie(int count, bool wait = false, bool lastWave = false)
    {
        // Reveals up to count zombies one at a time, stopping early once ShowOneZombie reports
        // that the cap is reached. Once waveCount is 2 or more, lastWave is forced on, which
        // widens the search to Wave3 and shortens the gaps.
        if (waveCount >= 2)
        {
            lastWave = true;
        }

        if (wait)
        {
            yield return new WaitForSeconds(Random.Range(2f, 4.5f));
        }

        int showCount = count;

        while (showCount > 0)
        {
            if (!ShowOneZombie(lastWave))
            {
                break;
            }
            // Gaps between reveals are 2 to 4.5 s normally and 0.5 to 2.5 s in the last wave.
            float time = Random.Range(2f, 4.5f);
            if (lastWave)
            {
                time = Random.Range(0.5f, 2.5f);
            }

            //随机多出来一个
            if (Random.Range(0, 5) == 0)
            {
                // One roll in five means no wait, and the increment cancels the decrement below,
                // so this reveal does not use up count and another follows at once. For example,
                // count 3 with one such roll reveals 4.
                time = 0;
                showCount++;
            }

            showCount--;
            yield return new WaitForSeconds(time);
        }
    }

    //当前场景僵尸数量
    //活着的僵尸
    private int GetCurShowCount()
    {
        // Counts active, not-dead children across all three waves. Carriers are checked through
        // SZombieFly in their children and SA_Zombie_ objects through SZombie. An active child
        // matching neither name keeps isDead false and counts as alive.
        int count = 0;

        for (int i = 1; i <= 3; i++)
        {
            Transform curWave = GameObject.Find("zombiePanel/Wave" + i).transform;
            Transform allChild = curWave.GetComponentInChildren<Transform>();
            foreach (Transform child in allChild)
            {
                if (child.gameObject.activeSelf)
                {
                    bool isDead = false;
                    if (child.name.IndexOf("zombie_fly") != -1)
                    {
                        SZombieFly zombie = child.GetComponentInChildren<Assets.SZombieFly>();
                        isDead = zombie.IsDead;
                    }
                    else
                    {
                        if (child.name.IndexOf("SA_Zombie_") != -1)
                        {
                            SZombie zombie = child.GetComponent<Assets.SZombie>();
                            isDead = zombie.IsDead;
                        }
                    }

                    if (!isDead)
                    {
                        count++;
                    }
                }
            }
        }

        return count;
    }

    //总出现量是足够的
    private bool ShowOneZombie(bool lastWave = false)
    {
        // Returns false only when the live count already meets totalShowCount, and callers stop on
        // that. It returns true after activating one hidden child, and also when no hidden child
        // was found.
        if (GetCurShowCount() >= totalShowCount)
        {
            return false;
        }

        // Outside the last wave, only Wave1 and Wave2 are searched and _boss objects are skipped.
        // The last wave searches all three and may reveal the boss.
        int realWaveCount = 2;
        if (lastWave)
        {
            realWaveCount = 3;
        }
        for (int i = 1; i <= realWaveCount; i++)
        {
            Transform curWave = GameObject.Find("zombiePanel/Wave" + i).transform;
            Transform allChild = curWave.GetComponentInChildren<Transform>();
            foreach (Transform child in allChild)
            {
                if (!lastWave)
                {
                    if (child.name.IndexOf("_boss") != -1)
                    {
                        continue;
                    }
                }
                if (!child.gameObject.activeSelf)
                {
                    child.gameObject.SetActive(true);

                    if (child.name.IndexOf("zombie_fly") != -1)
                    {
                        child.GetComponentInChildren<ZombieControl>().StartRun();
                    }
                    else
                    {
                        if (child.GetComponent<ZombieControl>() != null)
                        {
                            child.GetComponent<ZombieControl>().StartRun();                            
                        }
                    }

                    // Only the first hidden child in wave order is revealed per call, so hidden
                    // children of Wave1 are used before those of Wave2.
                    return true;
                }
            }
        }

        return true;
    }

    private bool LastWaveShowed()
    {
        // True when no child of Wave3 is hidden, including when Wave3 has no children at all.
        Transform curWave = GameObject.Find("zombiePanel/Wave3").transform;
        Transform allChild = curWave.GetComponentInChildren<Transform>();
        foreach (Transform child in allChild)
        {
            if (!child.gameObject.activeSelf)
            {
                return false;
            }
        }

        return true;
    }

    private bool NoZombies()
    {
        // True once all three wave containers have no children left.
        return GetAllZombiesCount() == 0;
    }

    public void ZombieDead()
    {
        // Called when a zombie dies. Mode 0 schedules the _extra reveal for the open wave. Mode 1
        // opens the final wave once Wave1 and Wave2 are empty; otherwise it replaces the dead
        // zombie with one reveal after a 2 to 4.5 s delay.
        if (showZombieType == 0)
        {
            StartCoroutine(ShowNewZombie());
        }
        else
        {
            if (waveCount < 2 && GetTwoWaveZombie() <= 0)
            {
                // Set before the coroutine starts, so neither this path nor CheckWaveOver triggers
                // the final wave a second time. StartNextWave then raises it to 3.
                waveCount = 2;
                StartCoroutine(StartNextWave());
            }
            else
            {
                StartCoroutine(ShowZombie(1, true));
            }
        }
    }

    //检查是否需要生成下一波僵尸
    private void CheckWaveOver()
    {
        // Mode 0 opens the next wave when GameControl reports the open wave empty, and only once
        // waveCount is at least 1. StartNextWave raises waveCount before its first yield, so the
        // next poll already looks at the new wave. Mode 1 repeats ZombieDead's final-wave trigger,
        // so the trigger also fires from polling.
        if (showZombieType == 0)
        {
            if (waveCount >= 1)
            {
                if (gameControl.GetZombieCount(waveCount) <= 0)
                {
                    StartCoroutine(StartNextWave());
                }
            }
        }
        else
        {
            if (waveCount < 2)
            {
                if (GetTwoWaveZombie() <= 0)
                {
                    waveCount = 2;
                    StartCoroutine(StartNextWave());
                }
            }
        }
    }

    private IEnumerator UpdateEnemyNum()
    {
        // Polls the remaining total every 0.1 s and refreshes the HUD each time it drops below
        // curZombieCount; rises are ignored. When the total reaches 0, it refreshes once more and
        // ends.
        int zombieCount = GetAllZombiesCount();
        while (zombieCount > 0)
        {
            if (zombieCount < curZombieCount)
            {
                curZombieCount = zombieCount;

                HUD.instance.RefreshEnemyNum();
            }
            zombieCount = GetAllZombiesCount();

            yield return new WaitForSeconds(0.1f);
        }

        HUD.instance.RefreshEnemyNum();
    }

    private void UpdateShowHideZombie()
    {
        // No timed reveals once the final wave is open.
        if (waveCount >= 3)
        {
            return;
        }

        if (showZombieType == 0)
        {
            Transform curWave = GameObject.Find("zombiePanel/Wave" + waveCount).transform;
            Transform allChild = curWave.GetComponentInChildren<Transform>();

            //先计算还有多少僵尸未出现
            int hasShowCount = 0;
            // hasShowCount counts the children still hidden.
            foreach (Transform child in allChild)
            {
                if (!child.gameObject.activeSelf)
                {
                    hasShowCount++;
                }
            }

            // int_max is at most 6, so int_max / 10 is always 0 and the lower bound is 2. With 10
            // hidden, int_max is 6 and show_count falls in 2..5.
            int int_max = Mathf.Min(6, hasShowCount + 1);
            int show_count = Random.Range(Mathf.Max(2, int_max / 10), int_max);

            // The countdown is re-armed only if hidden zombies would remain.
            if (show_count < hasShowCount)
            {
                showDurTime = GetRandShowZombieDurTime();
            }
            else
            {
                showDurTime = -1;
            }

            foreach (Transform child in allChild)
            {
                // The >= 0 test lets the loop reveal show_count + 1 zombies while hidden ones
                // remain: show_count 3 reveals 4.
                if (!child.gameObject.activeSelf && show_count >= 0)
                {
                    show_count--;

                    child.gameObject.SetActive(true);

                    if (child.name.IndexOf("zombie_fly") != -1)
                    {
                        child.GetComponentInChildren<ZombieControl>().StartRun();
                    }
                    else
                    {
                        if (child.GetComponent<ZombieControl>() != null)
                        {
                            child.GetComponent<ZombieControl>().StartRun();
                        }
                    }
                }
            }
        }
        else
        {
            // Non-mode-0 branch: clears the countdown and asks ShowZombie for 1 to 3 reveals under
            // the cap.
            Debug.Log("检测时间到");
            //检测时间到，开始检测
            int showNum = Random.Range(1, 4);

            showDurTime = -1;
            StartCoroutine(ShowZombie(showNum));
        }

    }

    /*****************************************/
    //开始运行下一波僵尸的协程 一个个的出来
    public IEnumerator StartNextWave()
    {
        // Opens the next wave. In mode 1 it does nothing until waveCount has been set to 2, and it
        // never goes past waveTotalCount. waveCount is raised before the first yield, so the
        // change takes effect as soon as the coroutine starts.
        if (showZombieType == 1)
        {
            if (waveCount < 2)
            {
                yield break;
            }
        }

        if (waveCount >= waveTotalCount)
        {
            yield break;
        }

        waveCount++;
        // Each new wave may again get one invincible and one sped-up zombie. These flags are read
        // by CreateZombie, though, and every zombie is created before the first wave starts, so
        // InitAllWave sets them again for each wave it builds.
        canHaveInvincibleInThisWave = true;
        canHaveSpeedUpInThisWave = true;

        // Reaching the final wave shows the boss warning and delays the reveals by 2 s.
        if (waveCount == waveTotalCount)
        {
            HUD.instance.BossWarning();

            yield return new WaitForSeconds(2f);
        }

        if (showZombieType == 0)
        {
            Transform curWave = GameObject.Find("zombiePanel/Wave" + waveCount).transform;
            Transform allChild = curWave.GetComponentInChildren<Transform>();
            // Initial mode 0 batch: int_max is four fifths of the wave's children, at most 20.
            // With 15 children, int_max is 12 and show_count falls in 5..11.
            int int_max = Mathf.Min(20, GameObject.Find("zombiePanel/Wave" + waveCount).transform.childCount * 4 / 5);
            int show_count = Random.Range(Mathf.Max(5, int_max/3), int_max);
            foreach (Transform child in allChild)
            {
                // _extra zombies are left for ShowNewZombie.
                if (child.name.IndexOf("_extra") != -1)
                    continue;

                // The final wave ignores the budget and reveals every non-extra child.
                if (waveCount != 3)
                {
                    if (show_count <= 0)
                        break;
                }

                if (!child.gameObject.activeSelf)
                {
                    show_count--;
                    child.gameObject.SetActive(true);

                    if (child.name.IndexOf("zombie_fly") != -1)
                    {
                        child.GetComponentInChildren<ZombieControl>().StartRun();
                    }
                    else
                    {
                        if (child.GetComponent<ZombieControl>() != null)
                        {
                            child.GetComponent<ZombieControl>().StartRun();
                        }
                    }
                }
            }

            // Arms the countdown for further reveals unless show_count, already decremented by the
            // reveals above, equals the wave's child count.
            if (show_count != GameObject.Find("zombiePanel/Wave" + waveCount).transform.childCount)
            {
                showDurTime = GetRandShowZombieDurTime();
            }
            else
            {
                showDurTime = -1;
            }
        }
        else
        {
            // Mode 1 does 2 to 4 immediate reveals, which may include the boss. It then asks
            // ShowZombie for one reveal per remaining child, and that stops earlier if the cap is
            // hit.
            int show_num = Random.Range(2, 5);
            for (int i = 0; i < show_num; i++)
            {
                ShowOneZombie(true);
            }

            int active_num = GetAllZombiesCount();

            StartCoroutine(ShowZombie(active_num, false, true));
        }

        SAudio.Instance().PlayEffect("zombieVoice.ogg", 1, -1);

        // In the final wave, after 2 to 5 s, a supply plane comes with a one-in-two chance.
        if (waveCount == 3)
        {
            yield return new WaitForSeconds((float)Random.Range(2, 6));            

            if (Random.Range(0, 2) == 0)
            {
                PlaneControl plane = PlaneControl.CreatePlane();
                plane.GiveItem();
            }
        }
    }

    public int GetRandShowZombieDurTime()
    {

        // Seconds until the next timed reveal: 4 to 8 in mode 0 and 3 to 5 otherwise, since int
        // bounds exclude the top.
        Debug.Log("set rand dur");
        if (showZombieType == 0)
        {
            return Random.Range(4, 9);
        }
        return Random.Range(3, 6);
    }

    //获取action信息
    private void InitActorDatas()
    {
        // Parsed once per Init; CreateZombie depends on it through GetZombiePrefabNameById.
        var res = Resources.Load("datas/Actors") as TextAsset;
        actorDatas = JsonMapper.ToObject(res.text);
    }

    //每关卡僵尸数据
    private void InitLevelZombiesData()
    {
        // Selects wave layouts by gameControl.Level, so gameControl must already be set. Up to
        // level 5, the entries of that level are used. Above level 5, one level from 1 to 5 is
        // drawn and all of its entries are used, so later levels reuse the early layouts.
        if (dataList != null)
        {
            dataList.Clear();
        }

        dataList = new ArrayList();
        var res = Resources.Load("datas/Waves") as TextAsset;
        JsonData wavesDatas = JsonMapper.ToObject(res.text);
        // Drawn once before the loop, so every entry kept comes from the same level.
        int randLevel = Random.Range(1, 6);
        foreach (JsonData data in wavesDatas)
        {
            if (gameControl.Level > 5)
            {
                if ((int)data["Level"] == randLevel)
                {
                    dataList.Add(data);
                }
            }
            else
            {
                if ((int)data["Level"] == gameControl.Level)
                {
                    dataList.Add(data);
                }
            }
        }
    }

    //特殊僵尸数据
    private void InitSpecialEnemyZombiesData()
    {
        // Keeps every special spawn entry; the Can* methods take the first one with the ActorType
        // they need.
        if (specialDataList != null)
        {
            specialDataList.Clear();
        }

        specialDataList = new ArrayList();
        TextAsset res = Resources.Load("datas/SpecialEnemySpawnInfo") as TextAsset;
        JsonData spData = JsonMapper.ToObject(res.text);

        foreach (JsonData data in spData)
        {
            specialDataList.Add(data);
        }
    }

    private JsonData RandWaveData()
    {
        // Needs a non-empty dataList. Returns the SpawnInfos array of a random entry, whose items
        // carry Place, Actor and ActorType.
        int index = Random.Range(0, dataList.Count);
        return ((JsonData)dataList[index])["SpawnInfos"];
    }

    //********************************
    //重置僵尸状态
    public void CancelInvincible()
    {
        // Turns invincibility off on every active zombie in all waves; hidden zombies keep theirs.
        // Carriers reach SZombieFly in their children, SA_Zombie_ objects reach SZombie directly,
        // and any other object is left unchanged.
        for (int i = 1; i <= 3; i++)
        {
            Transform curWave = GameObject.Find("zombiePanel/Wave" + i).transform;
            Transform allChild = curWave.GetComponentInChildren<Transform>();
            foreach (Transform child in allChild)
            {
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }

                if (child.name.IndexOf("zombie_fly") != -1)
                {
                    SZombieFly zombie = child.GetComponentInChildren<Assets.SZombieFly>();
                    zombie.Invincible(false);
                }
                else
                {
                    if (child.name.IndexOf("SA_Zombie_") != -1)
                    {
                        SZombie zombie = child.GetComponent<Assets.SZombie>();
                        zombie.Invincible(false);
                    }
                }
            }
        }
    }

    public void CancelSpeedUp()
    {
        // Same walk as CancelInvincible, but it switches speed-up off on active zombies only.
        for (int i = 1; i <= 3; i++)
        {
            Transform curWave = GameObject.Find("zombiePanel/Wave" + i).transform;
            Transform allChild = curWave.GetComponentInChildren<Transform>();
            foreach (Transform child in allChild)
            {
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }

                if (child.name.IndexOf("zombie_fly") != -1)
                {
                    SZombieFly zombie = child.GetComponentInChildren<Assets.SZombieFly>();
                    zombie.SpeedUp(false);
                }
                else
                {
                    if (child.name.IndexOf("SA_Zombie_") != -1)
                    {
                        SZombie zombie = child.GetComponent<Assets.SZombie>();
                        zombie.SpeedUp(false);
                    }
                }
            }
        }
    }

    public void AllZombieYunXuan()
    {
        // Same walk again, calling YunXuan on each active zombie that is found by name.
        for (int i = 1; i <= 3; i++)
        {
            Transform curWave = GameObject.Find("zombiePanel/Wave" + i).transform;
            Transform allChild = curWave.GetComponentInChildren<Transform>();
            foreach (Transform child in allChild)
            {
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }

                if (child.name.IndexOf("zombie_fly") != -1)
                {
                    SZombieFly zombie = child.GetComponentInChildren<Assets.SZombieFly>();
                    zombie.YunXuan();
                }
                else
                {
                    if (child.name.IndexOf("SA_Zombie_") != -1)
                    {
                        SZombie zombie = child.GetComponent<Assets.SZombie>();
                        zombie.YunXuan();
                    }
                }
            }
        }
    }

    /********************************************/

    public void CreateZombie(JsonData data, int curWaveNum, int waveCount_, bool extra)
    {
        // Builds one hidden zombie from a spawn entry. Place names an anchor under
        // zombieInfos/AnchorPoints, Actor is the actor id as text, and ActorType is the behaviour
        // type. curWaveNum picks the container, and waveCount_ drives only the giant rules.
        Vector3 position = GetPositionById((string)data["Place"]);

        int id = int.Parse((string)data["Actor"]);
        int actorType = (int)data["ActorType"];

        //是否为随机僵尸 否则为巨人
        int bigLevel = 0;
        bool isBig = false;

        ///暂时限制巨人出现的早
        if (actorType == (int)Actor.INormal)
        {
            // Giant roll for normal zombies. Random.Range(1, 1000) yields 1..999, so at level 50
            // the values 1..49 pass, about 4.9%; wave 3 uses 1..299, about 16%. In wave 3 the
            // first normal zombie is forced to be a giant while none exists yet.
            int rand_level = 1000;
            if (waveCount_ == 3)
            {
                rand_level = 300;
            }
            if (Random.Range(1, rand_level) < GameDataManager.Instance.Level || (waveCount_ == 3 && curBigZombieCount == 0))
            {
                //是哪个级别的巨人僵尸
                if (waveCount_ == 3)
                {
                    // Only the first giant of wave 3 becomes the boss; curBigZombieCount counts
                    // wave-3 giants only.
                    if (curBigZombieCount == 0)
                    {
                        isBig = true;
                    }
                    curBigZombieCount++;

                    // Below level 5, a wave-3 giant gets bigLevel 1, or 2 with one chance in five.
                    // bigLevel 1 adds the small speed effect further down, and bigLevel 2 adds the
                    // speed-up effect.
                    if (GameDataManager.Instance.Level < 5)
                    {
                        bigLevel = 1;

                        if (Random.Range(0, 5) == 0)
                        {
                            bigLevel = 2;
                        }
                    }
                }
                
                // Giant ids run from 301 to 308, since the upper bound is excluded.
                id = Random.Range(301, 309);
            }
        }

        // Level gates: special types fall back to normal below their level. These gates run after
        // the giant roll, so a downgraded zombie keeps its id and never becomes a giant.
        if (actorType == (int)Actor.IBalloonControl && GameDataManager.Instance.Level < 2)
        {
            actorType = (int)Actor.INormal;
        }

        if (actorType == (int)Actor.IBombBoomControl && GameDataManager.Instance.Level < 4)
        {
            actorType = (int)Actor.INormal;
        }

        if (actorType == (int)Actor.Imini && GameDataManager.Instance.Level < 6)
        {
            actorType = (int)Actor.INormal;
        }

        if (actorType == (int)Actor.IThrowControl && GameDataManager.Instance.Level < 8)
        {
            actorType = (int)Actor.INormal;
        }

        // The id, possibly replaced by a giant id, selects the prefab; mini zombies load its _s
        // variant.
        string prefabName = GetZombiePrefabNameById(id.ToString());
        GameObject zombie = null;

        if (actorType == (int)Actor.Imini)
        {
            zombie = (GameObject)Instantiate(Resources.Load("avatars/" + prefabName + "_s"));
            zombie.name += "_small";
        }
        else
        {
            zombie = (GameObject)Instantiate(Resources.Load("avatars/" + prefabName));
        }

        // Any id whose text contains 30, including every giant id 301..308, is tagged _big. The
        // boss also gets _boss, which ShowOneZombie checks.
        if (id.ToString().IndexOf("30") != -1)
        {
            zombie.name += "_big";
            if (isBig)
            {
                zombie.name += "_boss";
            }
        }

        // The foot rigidbodies become the ragdoll's attached limbs below; the prefab must have
        // this joint path.
        Rigidbody leftFoot = zombie.transform.Find("SA_Character/Hips_jnt/UpperLeg_Left_jnt/LowerLeg_Left_jnt/Foot_Left_jnt").GetComponent<Rigidbody>();
        Rigidbody rightFoot = zombie.transform.Find("SA_Character/Hips_jnt/UpperLeg_Right_jnt/LowerLeg_Right_jnt/Foot_Right_jnt").GetComponent<Rigidbody>();

        Rigidbody[] rigids = { leftFoot, rightFoot };

        //爆头效果
        GameObject e1 = (GameObject)Instantiate(Resources.Load("effects/rawarts/common/effects_HeadShot_01"));
        // Two head-shot effects are mounted at the neck with their effect child hidden and are
        // renamed effect1 and effect2. HeadShotControl is added after them.
        GameObject e2 = (GameObject)Instantiate(Resources.Load("effects/rawarts/common/effects_HeadShot_02"));
        e1.transform.SetParent(zombie.transform.Find("SA_Character/Hips_jnt/Spine_jnt/Spine_jnt 1/Chest_jnt/Neck_jnt"));
        e2.transform.SetParent(zombie.transform.Find("SA_Character/Hips_jnt/Spine_jnt/Spine_jnt 1/Chest_jnt/Neck_jnt"));
        e1.transform.localPosition = new Vector3(0, 0, 0);
        e2.transform.localPosition = new Vector3(0, 0, 0);
        e2.transform.localEulerAngles = new Vector3(0, 0, 90);

        e1.transform.Find("effect").gameObject.SetActive(false);
        e2.transform.Find("effect").gameObject.SetActive(false);

        e1.name = "effect1";
        e2.name = "effect2";

        zombie.AddComponent<HeadShotControl>();

        //气球僵尸 无法产生ragdoll效果
        if (actorType != (int)Actor.IBalloonControl)
        {
            // Balloon zombies get no ragdoll. Conversion is not done on start, the hip rigidbody
            // is the ragdoll root, JointSpringRoot and JointSpringAttach are 1800, and JointSpring
            // is 10.
            zombie.AddComponent<BzKovSoft.ActiveRagdoll.BzRagdoll>();
            zombie.GetComponent<BzKovSoft.ActiveRagdoll.BzRagdoll>().ConvertOnStart = false;
            zombie.GetComponent<BzKovSoft.ActiveRagdoll.BzRagdoll>().RagdollRigid = zombie.transform.Find("SA_Character/Hips_jnt").GetComponent<Rigidbody>();
            zombie.GetComponent<BzKovSoft.ActiveRagdoll.BzRagdoll>().AttachedLimbs = rigids;
            zombie.GetComponent<BzKovSoft.ActiveRagdoll.BzRagdoll>().JointSpringRoot = 1800;
            zombie.GetComponent<BzKovSoft.ActiveRagdoll.BzRagdoll>().JointSpringAttach = 1800;
            zombie.GetComponent<BzKovSoft.ActiveRagdoll.BzRagdoll>().JointSpring = 10;
        }

        if (actorType != (int)Actor.IBalloonControl && actorType != (int)Actor.IBombBoomControl)
        {
            // Ground zombies: SZombie is added before ZombieControl is bound to it. The object is
            // then placed at the anchor under its wave container and hidden until a reveal
            // activates it.
            zombie.AddComponent<SZombie>();
            zombie.AddComponent<ZombieControl>();

            zombie.GetComponent<ZombieControl>().SetZombieControl(zombie.GetComponent<SZombie>());

            zombie.GetComponent<SZombie>().InitDataById(id.ToString());

            zombie.transform.SetParent(zombieParent.transform.Find("Wave" + curWaveNum));
            zombie.transform.position = position;
            zombie.SetActive(false);

            if (extra)
            {
                // _extra marks the bonus zombie, so StartNextWave skips it and ShowNewZombie
                // reveals it.
                zombie.name += "_extra";
            }
        }
        

        if (actorType == (int)Actor.IBalloonControl)
        {
            // One roll in five, and only if the special data allows this id at this anchor, hangs
            // the zombie from a ZhuQingTing; otherwise it hangs from a balloon.
            int rand_number = Random.Range(0, 5);

            if (rand_number == 0 && CanZhuQingTing(data, id))
            {
                // The carrier, not the zombie, goes into the wave container 26.7 units above the
                // anchor and is hidden. Its name zombie_fly is how the reveal and count code
                // recognise flying zombies. The zombie itself stays active inside the hidden
                // carrier.
                GameObject zhu = CreateZhuQingTing(zombie);
                zhu.transform.SetParent(zombieParent.transform.Find("Wave" + curWaveNum));
                zhu.transform.position = new Vector3(position.x, position.y + 26.7f, position.z);
                zhu.SetActive(false);
                zhu.name = "zombie_fly";

                zombie.AddComponent<SZombieFly>();
                zombie.AddComponent<ZombieControl>();

                zombie.GetComponent<SZombieFly>().InitDataById(id.ToString());
                zombie.GetComponent<ZombieControl>().SetZombieControl(zombie.GetComponent<SZombieFly>());

                if (extra)
                {
                    zhu.name += "_extra";
                }
            }
            else
            {
                GameObject balloon = CreateBalloon(zombie);
                balloon.transform.SetParent(zombieParent.transform.Find("Wave" + curWaveNum));
                balloon.transform.position = new Vector3(position.x, position.y + 26.7f, position.z);
                balloon.SetActive(false);
                balloon.name = "zombie_fly";

                zombie.AddComponent<SZombieFly>();
                zombie.AddComponent<ZombieControl>();

                zombie.GetComponent<SZombieFly>().InitDataById(id.ToString());
                zombie.GetComponent<ZombieControl>().SetZombieControl(zombie.GetComponent<SZombieFly>());

                if (extra)
                {
                    balloon.name += "_extra";
                }
            }
            // The zombie itself is tagged _fly, while _extra goes on the carrier, since only the
            // carrier is a direct wave child.
            zombie.name += "_fly";
        }

        if (actorType == (int)Actor.IBombBoomControl)
        {
            // Bomb zombies carry a gas bottle and get SZombieBomb. This branch adds no _extra tag.
            CreateBomb(zombie);

            zombie.AddComponent<SZombieBomb>();
            zombie.AddComponent<ZombieControl>();
            zombie.GetComponent<ZombieControl>().SetZombieControl(zombie.GetComponent<SZombieBomb>());
            zombie.GetComponent<SZombieBomb>().InitDataById(id.ToString());
            zombie.transform.SetParent(zombieParent.transform.Find("Wave" + curWaveNum));
            zombie.transform.position = position;
            zombie.SetActive(false);
        }

        // Mini zombies and bigLevel 1 giants get the small speed effect, which is enlarged for the
        // giant.
        if (actorType == (int)Actor.Imini || bigLevel == 1)
        {
            //快速僵尸
            GameObject speedF = (GameObject)Instantiate(Resources.Load("effects/rawarts/zombie/effects_Buff_Speed_02"));
            speedF.transform.SetParent(zombie.transform);
            speedF.transform.localPosition = Vector3.zero;
            speedF.name = "speed_up";

            if (bigLevel == 1)
            {
                speedF.transform.Find("effect/zhu_02").localScale = new Vector3(2, 2, 2);
            }
        }

        if (actorType == (int)Actor.IThrowControl)
        {
            // Throwers throw blood on one roll in five, if the special data allows it; all the
            // others get the bomb suffix.
            int rand_number = Random.Range(0, 5);

            if (rand_number == 0 && CanThrowBlood(data, id))
            {
                zombie.name += "_throwBlood";
            }
            else
            {
                zombie.name += "_throwBomb";
            }
        }

        //判断当前僵尸是否为无敌僵尸
        if (CanInvincible(data, id))
        {
            // Clearing the flag limits the wave to one invincible zombie. This check must stay
            // before the speed-up one, because CanSpeedUp rejects zombies that already have the
            // invincible child.
            canHaveInvincibleInThisWave = false;

            GameObject fangdao = (GameObject)Instantiate(Resources.Load("effects/rawarts/zombie/effects_Buff_invincible_01"));

            fangdao.transform.SetParent(zombie.transform);
            fangdao.transform.localPosition = Vector3.zero;
            fangdao.transform.Find("effect/zhen").transform.localScale =  new Vector3(10, 10, 10);
            fangdao.transform.Find("effect/zhen/zhu_02").gameObject.SetActive(false);
            fangdao.transform.Find("effect/zhen/lizi").transform.localScale = new Vector3(10, 10, 10);
            fangdao.transform.Find("effect/zhen/glow").transform.localScale = new Vector3(10, 10, 10);
            fangdao.transform.Find("effect/zhen/glow_3").transform.localScale = new Vector3(10, 10, 10);

            fangdao.name = "invincible";
        }

        // bigLevel 2 forces the speed-up effect even when CanSpeedUp refuses, as it always does
        // below level 5. Either way, the wave's speed-up allowance is used up.
        if (CanSpeedUp(data, zombie, id) || bigLevel == 2)
        {
            canHaveSpeedUpInThisWave = false;

            GameObject speed = (GameObject)Instantiate(Resources.Load("effects/rawarts/zombie/effects_Buff_Speed_01"));

            speed.transform.SetParent(zombie.transform);
            speed.transform.localPosition = Vector3.zero;
            speed.transform.Find("effect/zhen").transform.localScale = new Vector3(10, 10, 10);
            speed.transform.Find("effect/zhen/zhu_02").gameObject.SetActive(false);
            speed.transform.Find("effect/zhen/lizi").transform.localScale = new Vector3(10, 10, 10);
            speed.transform.Find("effect/zhen/glow").transform.localScale = new Vector3(10, 10, 10);
            speed.transform.Find("effect/zhen/glow_3").transform.localScale = new Vector3(10, 10, 10);
            speed.name = "speedUp";
        }


        // Stores the type after the level gates, so a downgraded special is recorded as normal.
        // The prefab must carry ZombieData.
        zombie.GetComponent<ZombieData>().SetActorType(actorType);
    }

    //判断当前僵尸是否有竹蜻蜓僵尸
    private bool CanZhuQingTing(JsonData zombieData, int curZombieId)
    {
        // Takes the first special entry of the ZhuQingTing type. The zombie qualifies only if its
        // id is in CanUseActorIds and its anchor Place is in CanUseAnchorIds. An entry of this
        // type must exist, or curSpecialZombieData stays null.
        JsonData curSpecialZombieData = null;
        for (int i = 0; i < specialDataList.Count; i++)
        {
            if ((int)((JsonData)specialDataList[i])["ActorType"] == (int)Actor.IZhuQingTing)
            {
                curSpecialZombieData = (JsonData)specialDataList[i];
                break;
            }
        }

        bool canUse = false;
        foreach (JsonData data in curSpecialZombieData["CanUseActorIds"])
        {
            if ((int)data == int.Parse(curZombieId.ToString()))
            {
                canUse = true;
                break;
            }
        }

        if (!canUse)
        {
            return false;
        }

        foreach (JsonData data in curSpecialZombieData["CanUseAnchorIds"])
        {
            if ((int)data == int.Parse((string)zombieData["Place"]))
            {
                return true;
            }
        }

        return false;
    }

    //判断当前僵尸是否有扔血淋僵尸
    private bool CanThrowBlood(JsonData zombieData, int curZombieId)
    {
        // Same two-list test as CanZhuQingTing, against the first IThrowBlood entry.
        JsonData curSpecialZombieData = null;
        for (int i = 0; i < specialDataList.Count; i++)
        {
            if ((int)((JsonData)specialDataList[i])["ActorType"] == (int)Actor.IThrowBlood)
            {
                curSpecialZombieData = (JsonData)specialDataList[i];
                break;
            }
        }

        bool canUse = false;
        foreach (JsonData data in curSpecialZombieData["CanUseActorIds"])
        {
            if ((int)data == int.Parse(curZombieId.ToString()))
            {
                canUse = true;
                break;
            }
        }

        if (!canUse)
        {
            return false;
        }

        foreach (JsonData data in curSpecialZombieData["CanUseAnchorIds"])
        {
            if ((int)data == int.Parse((string)zombieData["Place"]))
            {
                return true;
            }
        }

        return false;
    }

    //判断当前僵尸是否可以实行加速
    private bool CanSpeedUp(JsonData zombieData, GameObject zombie, int curZombieId)
    {
        // Refuses once the wave has a sped-up zombie, below level 5, or when the zombie already
        // carries the invincible effect. Otherwise it applies the two-list test to the first
        // IFaster entry.
        if (!canHaveSpeedUpInThisWave)
        {
            return false;
        }

        if (GameDataManager.Instance.Level < 5)
        {
            return false;
        }

        Transform childInvincible = zombie.transform.Find("invincible");
        if (childInvincible != null)
        {
            return false;
        }

        JsonData curSpecialZombieData = null;
        for (int i = 0; i < specialDataList.Count; i++)
        {
            if ((int)((JsonData)specialDataList[i])["ActorType"] == (int)Actor.IFaster)
            {
                curSpecialZombieData = (JsonData)specialDataList[i];
                break;
            }
        }

        bool canUse = false;
        foreach (JsonData data in curSpecialZombieData["CanUseActorIds"])
        {
            if ((int)data == int.Parse(curZombieId.ToString()))
            {
                canUse = true;
                break;
            }
        }

        if (!canUse)
        {
            return false;
        }

        foreach (JsonData data in curSpecialZombieData["CanUseAnchorIds"])
        {
            if ((int)data == int.Parse((string)zombieData["Place"]))
            {
                return true;
            }
        }

        return false;
    }

    //判断当前僵尸是否可以成为无敌
    private bool CanInvincible(JsonData zombieData, int curZombieId)
    {
        // Refuses once the wave has an invincible zombie, or below level 5. Otherwise it applies
        // the two-list test to the first IInvincible entry.
        if (!canHaveInvincibleInThisWave)
        {
            return false;
        }
        if (GameDataManager.Instance.Level < 5)
        {
            return false;
        }
        JsonData curSpecialZombieData = null;
        for (int i = 0; i < specialDataList.Count; i++)
        {
            if ((int)((JsonData)specialDataList[i])["ActorType"] == (int)Actor.IInvincible)
            {
                curSpecialZombieData = (JsonData)specialDataList[i];
                break;
            }
        }

        bool canUse = false;
        foreach (JsonData data in curSpecialZombieData["CanUseActorIds"])
        {
            if ((int)data == int.Parse(curZombieId.ToString()))
            {
                canUse = true;
                break;
            }
        }

        if (!canUse)
        {
            return false;
        }

        foreach (JsonData data in curSpecialZombieData["CanUseAnchorIds"])
        {
            if ((int)data == int.Parse((string)zombieData["Place"]))
            {
                return true;
            }
        }

        return false;
    }

    private GameObject CreateBalloon(GameObject zombie)
    {
        // Wraps the zombie in a balloon carrier: the zombie becomes its child, tilted 20 degrees
        // and set slightly back, and the carrier's BalloonControl is given its type. The caller
        // positions and hides the carrier.
        GameObject balloon = (GameObject)Instantiate(Resources.Load("units/10001/10001"));
        zombie.transform.SetParent(balloon.transform);
        zombie.transform.localEulerAngles = new Vector3(20, 0, 0);
        zombie.transform.localPosition = new Vector3(0, 0, -0.2f);
        balloon.GetComponent<BalloonControl>().SetType("Balloon");

        return balloon;
    }

    private GameObject CreateZhuQingTing(GameObject zombie)
    {
        // Same wrapping with the ZhuQingTing carrier, but with no local offset or tilt.
        GameObject zhu = (GameObject)Instantiate(Resources.Load("units/10006/10006"));
        zombie.transform.SetParent(zhu.transform);
        zhu.GetComponent<BalloonControl>().SetType("ZhuQingTing");

        return zhu;
    }

    //炸弹僵尸身上添加炸弹
    private void CreateBomb(GameObject zombie)
    {
        // Mounts the gas bottle on the spine joint with a fixed local pose and the name GasBottle.
        GameObject bomb = (GameObject)Instantiate(Resources.Load("projectiles/GasBottle"));
        bomb.transform.SetParent(zombie.transform.Find("SA_Character/Hips_jnt/Spine_jnt"));

        bomb.transform.localEulerAngles = new Vector3(0, -90, 200);
        bomb.transform.localPosition = new Vector3(0f, 0, 0.65f);

        bomb.name = "GasBottle";
    }

    //获取模型名称
    private string GetZombiePrefabNameById(string id)
    {
        // Reads the Prefab field of the actor entry keyed by the id text.
        return (string)actorDatas[id]["Prefab"];
    }

    //获取出生点坐标
    private Vector3 GetPositionById(string id)
    {
        // World position of the named anchor under zombieInfos/AnchorPoints, read once when the
        // zombie is created.
        return GameObject.Find("zombieInfos").transform.Find("AnchorPoints/" + id).transform.position;
    }
}
