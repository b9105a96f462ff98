/*
 * Runs one ragdoll enemy from setup to removal. Start wraps every child Rigidbody in a
 * SZombieMuscle and collects scene references. InitDataById then adds the data and navigation
 * components, and StartRun sends the NavMeshAgent toward a random anchor point once a spawn
 * animation ends. Each frame, Update counts down the freeze, stun and burn timers, the periodic
 * throw, a once-per-second arrival and boundary check, and recovery from a knock-down. Hurt
 * subtracts damage from ZombieData and may knock the body down; on death it starts coroutines that
 * end in Destroy. The status and buff methods swap materials that copy the head texture captured
 * in Start, and the cancel paths restore that texture.
 */
using UnityEngine;
using BzKovSoft.ActiveRagdoll;
using System.Collections;
using System.Collections.Generic;
using System;
using BzKovSoft.ActiveRagdoll.RagdollBehaviours;
using DG.Tweening;
using UnityEngine.AI;

namespace Assets
{
    /// <summary>
    /// Extends the joint stabilizer behaviour. The fields below are shared by the status, buff,
    /// damage and movement methods, so most methods read or reset several of them together.
    /// </summary>
    public class SZombie : JointBounceStabilizerBehaviour
    {
        /// <summary>
        /// At most one status is active at a time, because Freeze, Burn and YunXuan each cancel the
        /// other two first. AWAKE is set by StartRun and becomes NORMAL when the spawn animation
        /// ends. FREEZE, YUNXUAN and AWAKE are the states in which InitAnimator and Update keep the
        /// agent at speed zero.
        /// </summary>
        protected enum State
        {
            NORMAL,//正常状态
            FREEZE,//冰冻状态
            BURN,//燃烧状态
            FUSHE,//腐蚀状态
            YUNXUAN,//晕眩
            AWAKE,//苏醒状态
        }

        /// <summary>
        /// Buffs are kept in curBuff, separately from State, so a zombie can be stunned and
        /// invincible at once. This class only ever adds SPEED_UP and WUDI.
        /// </summary>
        protected enum Buff
        {
            NONE,
            SPEED_UP,//加速
            WUDI,//无敌buff
        }


        /// <summary>
        /// Filled once in Start with one SZombieMuscle per child Rigidbody. The freeze, stun,
        /// unlock and sleep loops all iterate this list.
        /// </summary>
        protected List<SZombieMuscle> allZM = new List<SZombieMuscle>();

        protected SZombieUi ui;
        protected SZombieMuscle spineZM;
        protected SZombieMuscle headZM;
        protected BzRagdoll br;
        protected Animator anim;
        protected NavMeshAgent agent;
        protected int hpMax = 20;
        protected int hp = 20;
        protected ZombieData zombieData;
        protected Tween hpFadeTween;
        protected Tween bgFadeTween;
        /// <summary>
        /// Starts at -2 so that Time.realtimeSinceStartup minus this value already exceeds 2 on the
        /// first frame. That lets Update's speed-restore branch run before any hit has happened.
        /// </summary>
        protected float lastHurtTime = -2;
        protected GameObject head;
        protected GameControl gameControl;
        protected Vector3 targetPos;
        /// <summary>
        /// The Head renderer's material, read once in Start. Every status and buff material copies
        /// its main texture, and every cancel path puts this material back on the head and body
        /// renderers.
        /// </summary>
        protected Material curMaterial;
        protected State curState;
        protected List<Buff> curBuff;
        protected float freezeDurTime;//冰冻显示效果时间计时器
        protected float burnDurTime;//点燃显示效果时间计时器
        /// <summary>
        /// Counts down only while the state is FREEZE; when it reaches zero, Update calls
        /// UnlockFreeze.
        /// </summary>
        protected float unFreezeDurTime;//解除冰冻效果计时器
        protected float unBurnDurTime;//解除点燃效果计时器
        protected float yunxuanDurTime;//晕眩效果持续时间计时器
        /// <summary>
        /// Stored by Burn and dealt by Update through Hurt on each half-second burn tick.
        /// </summary>
        protected int burnAtk;//点燃伤害
        protected SZombieMuscle burnZm;//点燃的zm
        /// <summary>
        /// Countdown in seconds. Update resets it to 1 each time it drops below zero, so the
        /// arrival and boundary checks run about once a second.
        /// </summary>
        protected float checkArriveLine_;
        /// <summary>
        /// Update compares this against exactly -1 to skip throwing, so -1 is the only value that
        /// turns throwing off.
        /// </summary>
        protected float throwDurTime;//投掷时间计时器，只有投掷道具僵尸才初始化为定值
        /// <summary>
        /// Stays -1 until InitAnimator picks 0–2. Hurt checks for 0 to disable colliders
        /// immediately when it forces the ragdoll on during a kill.
        /// </summary>
        protected int beginAnimIndex;
        protected bool isArrive = false;//是否到达终点，防止重复伤害主角
        protected bool stopRigidBody;
        protected bool isStarted;
        protected bool isDead;
        protected bool isHurtDown;//僵尸是否倒地
        /// <summary>
        /// Also read by Update's movement restore, which sets it back to 0 once five seconds have
        /// passed. A value of 0 therefore means no knock-down is waiting for recovery.
        /// </summary>
        protected float hurtDownTime;//倒地的时间
        protected SZombieMuscle.MuscleDirection hurtDownUpState;//倒地时的肢体方向
        /// <summary>
        /// Real time of the last hit Hurt accepted, used for its 0.1-second lockout.
        /// </summary>
        protected float lastSubHpTime;
        protected HUD hud;
        protected PoliceTapeControl policeTapeControl;
        /// <summary>
        /// Handle of the running throw coroutine; StopThrowBomb only acts when it is non-null.
        /// </summary>
        protected Coroutine coroutine;
        /// <summary>
        /// IsCanHurtDown sums entries from the end of this list backwards, so entries must stay in
        /// the time order in which Hurt appends them.
        /// </summary>
        protected List<KeyValuePair<float, int>> hurtInfoList = new List<KeyValuePair<float, int>>();//受伤的时间与伤害记录
        /// <summary>
        /// lastPosZ and firstPosZ hold the z of two scene anchor points read in Start.
        /// OutOfBoundary allows one unit beyond each of them.
        /// </summary>
        protected float lastPosZ;
        protected float firstPosZ;
        public virtual bool IsDead { get { return isDead; } set { isDead = value; } }
        public virtual int Hp { get { return hp; } }


        /// <summary>
        /// Looks up scene objects by name: zombieInfos and its anchor children, PoliceTape, and the
        /// Head child. If any is missing, the chained calls throw. spineZM and headZM can only be
        /// found after the muscle loop has filled allZM.
        /// </summary>
        void Start()
        {
            //不同关卡僵尸位置重新适配
            firstPosZ = GameObject.Find("zombieInfos").transform.Find("AnchorPoints/108").transform.position.z;
            // The anchor z values differ per level. Reading them here lets OutOfBoundary use
            // bounds that match the current level's layout.
            lastPosZ = GameObject.Find("zombieInfos").transform.Find("AnchorPoints/201").transform.position.z;
            hud = HUD.instance;
            policeTapeControl = GameObject.Find("PoliceTape").GetComponent<PoliceTapeControl>();
            beginAnimIndex = -1;
            checkArriveLine_ = 1;
            isArrive = false;
            gameControl = Camera.main.GetComponent<GameControl>();
            ui = new SZombieUi(this);
            // .material returns this renderer's own material instance. That instance is the one
            // all later restore paths assign back.
            curMaterial = transform.Find("Head").GetComponent<Renderer>().material;
            curState = State.AWAKE;
            curBuff = new List<Buff>();
            stopRigidBody = false;
            coroutine = null;
            // Only objects whose names contain throwBomb or throwBlood get the 5-second throw
            // timer. All others get -1, which Update skips.
            if (gameObject.name.IndexOf("throwBomb") != -1 || gameObject.name.IndexOf("throwBlood") != -1)
            {//如果是投掷道具僵尸，则赋值
                throwDurTime = 5;
            }
            else
            {
                throwDurTime = -1;
            }
            br = GetComponent<BzRagdoll>();

            // Adds a SZombieMuscle to each object that has a Rigidbody and initialises it with
            // this zombie. That gives Hurt, Freeze and YunXuan one list of every body part.
            foreach (Rigidbody rb in GetComponentsInChildren<Rigidbody>())
            {
                GameObject gb = rb.transform.gameObject;
                SZombieMuscle zm = gb.AddComponent<SZombieMuscle>();
                zm.Init(this, gb);
                allZM.Add(zm);
            }

            // FindMuscleWithType logs an error and returns null when no muscle has the type.
            // Hurt's pushes and the 9999 hits from YunXuan and OutOfBoundary use spineZM, and the
            // knock-down kick uses headZM.
            spineZM = FindMuscleWithType(SZombieMuscle.MuscleType.Spine);
            headZM = FindMuscleWithType(SZombieMuscle.MuscleType.Head);

            // Ragdoll physics waits until walking begins, so the spawn clip plays without ragdoll
            // influence.
            StartCoroutine(CheckAddRagdoll());

            // Inherited stabilizer settings, assigned once the muscles exist.
            _suppressForce = 10;
            _distTreshold = 0.1f;
        }

        /// <summary>
        /// Called once a second from Update. It does nothing without an enabled agent, which
        /// includes dead zombies because Hurt disables the agent on death. isArrive stops a second
        /// charge against the player in the frames before Destroy runs.
        /// </summary>
        protected virtual void CheckArriveLine()//检查僵尸是否已经到达终点
        {
            if (agent == null || agent.enabled == false)
            {
                return;
            }
            if (isArrive)
            {
                return;
            }
            // Arrival is whichever comes first: the remaining path distance under 0.5, or the
            // local z reaching -8.
            if ((agent.remainingDistance < 0.5f) || (this.transform.localPosition.z >= -8))
            {
                isArrive = true;

                //do something here when zombie is arriving the end line.
                ColliderTest.Instance.OnEnemyDead(gameObject.GetInstanceID());
                ResetAllZMTagToUnTagged();
                if (hud == null)
                {
                    // Falls back to a full-path scene lookup if HUD.instance was null in Start.
                    hud = GameObject.Find("Main Camera/GameCamera/Canvas/HUD").GetComponent<HUD>();
                }
                //压死类型
                Debug.Log("达阵伤害：" + transform.name);
                if (transform.Find("SA_Character/ragdollRoot") != null)
                {
                    Debug.Log("肢体距离:" + Vector3.Distance(transform.position, transform.Find("SA_Character/ragdollRoot/Hips_jnt").position));
                }
                GameObject.Find("zombiePanel").GetComponent<WaveControl>().ZombieDead();
                // Ids containing "30" cost the player two lives; any other id costs one.
                if (zombieData.ZombieId.IndexOf("30") != -1)
                {
                    hud.RefreshLife(2, "-");
                }
                else
                {
                    hud.RefreshLife(1, "-");
                }

                if (policeTapeControl == null)
                {
                    policeTapeControl = GameObject.Find("PoliceTape").GetComponent<PoliceTapeControl>();
                }
                policeTapeControl.PlayDamage();
                hud.ClawMark();
                StartCoroutine(ClawMarkVoice());
                // If the parent's name contains Wave, moves this object one level up before it is
                // destroyed, as Hurt also does on death.
                if (transform.parent.name.IndexOf("Wave") != -1)
                {
                    transform.SetParent(transform.parent.parent);
                }
                //检查是否还存在临时赋予无敌和加速僵尸的道具，如果有的话，并恢复所有僵尸到初始速度和动作
                CheckInvincibleRemove();
                CheckSpeedUpRemove();

                // Undoes freeze or stun before removal, which resets speeds, kinematic flags and
                // materials.
                if (curState == State.FREEZE)
                {
                    UnlockFreeze();
                }
                if (curState == State.YUNXUAN)
                {
                    CancelYunXuan();
                }

                // Destroys through the coroutine, which also clears ui when the target is this
                // object.
                StartCoroutine(DestroyLater(gameObject, 0));
            }
        }

        /// <summary>
        /// Starts two claw sounds and one hurt sound together. The 0.2-second wait comes after them
        /// and delays nothing else.
        /// </summary>
        protected IEnumerator ClawMarkVoice()
        {
            
            SAudio.Instance().PlayEffect("clawMark.ogg", 1f, -1);
            SAudio.Instance().PlayEffect("clawMark.ogg", 1f, -1);
            SAudio.Instance().PlayEffect("hurt.ogg", 1f, -1);
            yield return new WaitForSeconds(0.2f);
        }

        /// <summary>
        /// Used as a WaitUntil predicate. It returns true only when the first clip on layer 0 is
        /// Zombie_Walk, and false when there is no animator or no clip.
        /// </summary>
        protected bool CurAnimIsWalk()
        {
            if (anim != null)
            {
                AnimatorClipInfo[] aci = anim.GetCurrentAnimatorClipInfo(0);
                if (aci != null && aci.Length > 0)
                {
                    if (aci[0].clip.name == "Zombie_Walk")
                    {
                        return true;
                    }
                }
                
            }
            return false;
        }

        /// <summary>
        /// Turns the ragdoll on only once the walk clip plays. A zombie already dead by then is set
        /// to disconnected here.
        /// </summary>
        protected virtual IEnumerator CheckAddRagdoll()
        {
            yield return new WaitUntil(CurAnimIsWalk);
            br.IsRagdolled = true;
            br.IsConnected = !isDead;
        }

        /// <summary>
        /// Needs the NavMeshAgent that InitZombieScrpits adds, so it must run after InitDataById.
        /// Smaller zombies, with _small in the name, get a 0.2 radius instead of 1.
        /// </summary>
        protected virtual void SetDestination()//僵尸行走状态父类初始化
        {
            agent = GetComponent<UnityEngine.AI.NavMeshAgent>();

            if (gameObject.name.IndexOf("_small") != -1)
            {
                agent.radius = 0.2f;
            }
            else
            {
                agent.radius = 1;
            }

            int rand = UnityEngine.Random.Range(-3, 4);


            string[] beginTransform = new string[] { "105", "106", "107", "108", "109", "110"};
            // Random.Range with ints excludes the upper bound, so beginNumber is 0–5 and always
            // indexes the six anchor names.
            int beginNumber = UnityEngine.Random.Range(0, 6);


            GameObject zombieInfos = GameObject.Find("zombieInfos");

            this.targetPos = zombieInfos.transform.Find("AnchorPoints/"+ beginTransform [beginNumber]).transform.position;
            agent.SetDestination(targetPos); 

             // Speed zero keeps the agent still on its new path until InitAnimator finishes the
             // spawn clip.
             agent.speed = 0f;
        }

        /// <summary>
        /// Plays one of three spawn clips at a random playback speed. It then waits the clip's
        /// length scaled by that speed and sets the walking speed. The three branches below differ
        /// only in the wait.
        /// </summary>
        protected virtual IEnumerator InitAnimator()//僵尸动画播放和移动速度等初始化
        {
            anim = transform.GetComponent<Animator>();
            // 0–2 selects a Spawn_ clip. Under the climb controller, 1 is replaced by 2.
            this.beginAnimIndex = UnityEngine.Random.Range(0, 3);
            int index = this.beginAnimIndex;
            if (anim.runtimeAnimatorController.name == "Zombies_climb_5.0" && index == 1)
            {
                index = 2;
            }

            // Walking speed is half of ZombieData.Speed, so a Speed of 2 gives an agent speed of
            // 1.
            float speedTemp = 0.5f * zombieData.Speed;
            agent.speed = 0;
            anim.Play("Spawn_" + index, 0);

            float[] animSpeeds = new float[] { 0.5f, 1f, 1.5f, 2f, 2.5f };
            // Each wait below divides a fixed clip length by this random anim.speed. For example,
            // index 0 at 2.5 waits 3.3 / 2.5 = 1.32 seconds, and at 0.5 it waits 6.6 seconds.
            int speedIndex = UnityEngine.Random.Range(0, 5);
            anim.speed = animSpeeds[speedIndex];
            if (index == 0)
            {
                yield return new WaitForSeconds(3.3f / anim.speed);
                // StartRun has set AWAKE, so the agent normally stays at zero here. Once the state
                // becomes NORMAL below, Update's restore branch sets the walking speed on a
                // following frame. A status applied during the wait changes which branch runs.
                if (curState != State.FREEZE && 
                    curState != State.YUNXUAN &&
                    curState != State.AWAKE)
                {
                    agent.speed = speedTemp;
                    
                }
                else
                {
                    agent.speed = 0;
                }
                // agent.enabled follows isDead, so a zombie killed during its spawn never resumes
                // pathing.
                agent.enabled = !isDead;
                // After the spawn, animation speed tracks movement: Speed 2 gives an agent speed
                // of 1 and an anim speed of 1.2.
                anim.speed = speedTemp * 1.2f;
                if (curState == State.AWAKE) curState = State.NORMAL;
            }
            else if (index == 1)
            {
                yield return new WaitForSeconds(0.5f / anim.speed);
                if (curState != State.FREEZE &&
                    curState != State.YUNXUAN &&
                    curState != State.AWAKE)
                {
                    agent.speed = speedTemp;
                }
                else
                {
                    agent.speed = 0;
                }
                agent.enabled = !isDead;
                anim.speed = speedTemp * 1.2f;
                if (curState == State.AWAKE) curState = State.NORMAL;
            }
            else if (index == 2)
            {
                yield return new WaitForSeconds(2.2f / anim.speed);
                if (curState != State.FREEZE &&
                    curState != State.YUNXUAN &&
                    curState != State.AWAKE)
                {
                    agent.speed = speedTemp;
                }
                else
                {
                    agent.speed = 0;
                }
                agent.enabled = !isDead;
                anim.speed = speedTemp * 1.2f;
                if (curState == State.AWAKE) curState = State.NORMAL;
            }
        }


        /// <summary>
        /// Adds ZombieData and a NavMeshAgent to this object and fills the data from the id.
        /// SetDestination and InitAnimator, both run by StartRun, read these components. The
        /// collider setup then runs over the whole hierarchy.
        /// </summary>
        protected virtual void InitZombieScrpits(string id)//初始化僵尸挂载脚本
        {
            gameObject.AddComponent<ZombieData>();
            gameObject.AddComponent<NavMeshAgent>();
            zombieData = gameObject.GetComponent<ZombieData>();
            GetComponent<ZombieData>().InitZombieDataById(id);
            AddZombieBodyInChild(transform);
        }

        /// <summary>
        /// GetComponentsInChildren includes transform_ itself and, by default, only active objects.
        /// Each matching transform gets one ZombieBody and the Enemy tag, even when it has more
        /// than one of these collider types.
        /// </summary>
        protected virtual void AddZombieBodyInChild(Transform transform_)//为僵尸要受伤的地方提供接口ZomibieBody
        {
            foreach (var childTransform in transform_.GetComponentsInChildren<Transform>())
            {
                if (childTransform.GetComponent<BoxCollider>() != null
                    || childTransform.GetComponent<CapsuleCollider>() != null
                    || childTransform.GetComponent<SphereCollider>() != null)
                {
                    childTransform.gameObject.AddComponent<ZombieBody>();
                    childTransform.tag = "Enemy";
                }
            }
        }

        /// <summary>
        /// Public setup entry. It must be called before StartRun.
        /// </summary>
        public void InitDataById(string id)
        {
            InitZombieScrpits(id);
            isArrive = false;
        }

        /// <summary>
        /// isStarted makes repeated calls do nothing. Invincible and SpeedUp also ignore calls
        /// until this has run.
        /// </summary>
        public void StartRun()
        {
            if (isStarted) return;
            isStarted = true;
            this.curState = State.AWAKE;
            SetDestination();
            StartCoroutine(InitAnimator());           
        }

        //***********************death interface*****************
        public void SetHead(GameObject headObj)
        {
            // HeadBoom hides this object, so it must be set before a head kill can happen.
            head = headObj;
        }

        /// <summary>
        /// Range(0, 4) yields 0–3, so the head burst happens on one head kill in four. It hides the
        /// object given to SetHead and the Head child, then asks HeadShotControl for its random
        /// effect.
        /// </summary>
        protected void HeadBoom()
        {
            if (UnityEngine.Random.Range(0, 4) == 0)
            {
                head.SetActive(false);
                transform.Find("Head").gameObject.SetActive(false);
                transform.GetComponent<HeadShotControl>().RandBomb();
            }
        }

        //****************使用技能效果：冰冻技能****************************
        protected void CreateFreezeEffectObj()
        {
            // Each effect object is created once and reused. The names assigned below are what
            // these Find checks match, because Instantiate appends (Clone) to the original name.
            if (transform.Find("effects_IceMuzzle") == null)//创建冰冻技能打击旋转动画
            {
                GameObject freeze = (GameObject)Instantiate(Resources.Load("effects/rawarts/pp/effects_IceMuzzle"));//PlasmaMuzzleFlashBlue
                // Particles are stopped at creation, so nothing shows until CreateIceHit or
                // CreateRandFreezeEffect calls Play.
                freeze.transform.Find("PlasmaMuzzleFlashBlue").GetComponent<ParticleSystem>().Stop();
                freeze.transform.SetParent(transform);
                freeze.name = "effects_IceMuzzle";
            }
            if (transform.Find("effects_IceHit") == null)//创建冰冻技能击中效果
            {
                GameObject freeze1 = (GameObject)Instantiate(Resources.Load("effects/rawarts/pp/effects_IceHit"));//BluePlasmaImpact
                freeze1.transform.Find("BluePlasmaImpact").GetComponent<ParticleSystem>().Stop();
                freeze1.transform.SetParent(transform);
                freeze1.transform.localPosition = new Vector3(0, 1.5f, 0.3f);
                freeze1.name = "effects_IceHit";
            }  
        }
        /// <summary>
        /// Needs CreateFreezeEffectObj to have run first. Copying the camera's euler angles turns
        /// the effect to face the view.
        /// </summary>
        protected void CreateIceHit()
        {
            transform.Find("effects_IceHit").eulerAngles = Camera.main.transform.eulerAngles;
            transform.Find("effects_IceHit/BluePlasmaImpact").GetComponent<ParticleSystem>().Play();
        }

        /// <summary>
        /// Picks one of six labelled body regions with equal chance and a local offset inside it,
        /// in steps of 0.1. For example, the first label gives x from -0.4 to 0.4 and y from 2.0 to
        /// 2.8; z is always 0.3.
        /// </summary>
        protected void CreateRandFreezeEffect()
        {
            string[] parts = new string[] { "头", "左手", "右手", "身体", "左脚", "右脚" };
            int index = UnityEngine.Random.Range(0, 6);
            string randPart = parts[index];
            Vector3 pos = new Vector3(0, 0, 0.3f);
            if (randPart == "头")//0~20
            {
                int xRand = UnityEngine.Random.Range(-4, 5);
                int yRand = UnityEngine.Random.Range(0, 9);
                pos.x = xRand / 10f;
                pos.y = 2 + yRand / 10f;
            }
            else if (randPart == "左手")//-0.4~0.6, 0.8~2
            {
                int xRand = UnityEngine.Random.Range(0, 3);
                int yRand = UnityEngine.Random.Range(0, 11);
                pos.x = -0.4f - xRand / 10f;
                pos.y = 1 + yRand / 10f;
            }
            else if (randPart == "右手")
            {
                int xRand = UnityEngine.Random.Range(0, 3);
                int yRand = UnityEngine.Random.Range(0, 11);
                pos.x = 0.4f + xRand / 10f;
                pos.y = 1 + yRand / 10f;
            }
            else if (randPart == "身体")
            {
                int xRand = UnityEngine.Random.Range(0, 11);
                int yRand = UnityEngine.Random.Range(0, 11);
                // Here x runs from 0.4 down to -0.6 across the body, with y from 1.0 to 2.0.
                pos.x = 0.4f - xRand / 10f;
                pos.y = 1 + yRand / 10f;
            }
            else if (randPart == "左脚")
            {
                int xRand = UnityEngine.Random.Range(0, 3);
                int yRand = UnityEngine.Random.Range(0, 9);
                pos.x = -0.3f + xRand / 10f;
                pos.y = 0.2f + yRand / 10f;
            }            
            else if (randPart == "右脚")
            {
                int xRand = UnityEngine.Random.Range(0, 3);
                int yRand = UnityEngine.Random.Range(0, 9);
                pos.x = 0.3f - xRand / 10f;
                pos.y = 0.2f + yRand / 10f;
            }
            transform.Find("effects_IceMuzzle").localPosition = pos;
            transform.Find("effects_IceMuzzle").eulerAngles = Camera.main.transform.eulerAngles;
            transform.Find("effects_IceMuzzle/PlasmaMuzzleFlashBlue").GetComponent<ParticleSystem>().Play();
        }

        /// <summary>
        /// Burn or stun is cancelled first. A repeat call while frozen then returns, and so does a
        /// zombie under a zombie_fly parent. That zombie loses its burn or stun but is never
        /// frozen.
        /// </summary>
        public void Freeze()
        {
            if (curState == State.BURN)
            {
                UnBurn();
            }
            //如果是晕眩状态，解除晕眩状态并恢复速度
            if (curState == State.YUNXUAN)
            {
                CancelYunXuan();
            }

            if (curState == State.FREEZE)
            {
                return;
            }
            if (transform.parent.name.IndexOf("zombie_fly") != -1)
            {//如果是飞行僵尸则不受冰冻
                return;
            }

            CreateFreezeEffectObj();
            // Stops the animator and agent and makes every muscle kinematic. The muscles are also
            // put to sleep each frame by CheckRigidBody while stopRigidBody is set, so the pose
            // holds still.
            anim.speed = 0;
            agent.speed = 0;
            stopRigidBody = true;//先停止所有刚体的物理作用，方式多余力影响
            foreach (SZombieMuscle zm in allZM)
            {
                zm.GetComponent<Rigidbody>().isKinematic = true;
            }

            CreateIceHit();
            Texture tex = curMaterial.mainTexture; ;
            // A new material from the freeze resource carries the original head texture. It goes
            // on the Head renderer and on every renderer under SA_Character whose name contains
            // SA_Zombie_.
            Material curMat = new Material(Resources.Load<Material>("materials/freezeMat"));
            curMat.SetTexture("_MainTex", tex);
            transform.Find("Head").GetComponent<Renderer>().material = curMat;
            foreach (Renderer ren in transform.Find("SA_Character").GetComponentsInChildren<Renderer>())
            {
                if (ren.name.IndexOf("SA_Zombie_") != -1)
                {
                    ren.material = curMat;
                }
            }
            // Update shows a random ice flash every 0.5 seconds and unfreezes when the separate
            // 2-second counter runs out.
            freezeDurTime = 0.5f;
            curState = State.FREEZE;
            //设定冰冻时间为2秒,想要在抽动时看到冰冻图层削出来
            unFreezeDurTime = 2f;
        }

        /// <summary>
        /// Speeds are recomputed from zombieData as 0.5 * Speed, with anim at 1.2 times that, not
        /// restored from earlier values. Update's restore branch can apply the speed-up factor
        /// again on later frames. Also called by Burn, YunXuan, CheckArriveLine and Hurt before
        /// they change state.
        /// </summary>
        protected virtual void UnlockFreeze()
        {
            agent.speed = 0.5f * zombieData.Speed;
            this.anim.speed = this.agent.speed * 1.2f;
            this.stopRigidBody = false;
            foreach (SZombieMuscle zm in allZM)
            {
                zm.GetComponent<Rigidbody>().isKinematic = false;
            }

            CreateIceHit();
            Texture tex = transform.Find("Head").GetComponent<Renderer>().material.mainTexture; ;
            transform.Find("Head").GetComponent<Renderer>().material = curMaterial;
            foreach (Renderer ren in transform.Find("SA_Character").GetComponentsInChildren<Renderer>())
            {
                if (ren.name.IndexOf("SA_Zombie_") != -1)
                {
                    ren.material = curMaterial;
                }
            }
            this.curState = State.NORMAL;
        }
        //*****使用技能效果：点燃技能******
        protected void CreateBurnEffectObj()
        {
            if (transform.Find("effects_FireMuzzle") == null)//创建点燃技能打击旋转动画
            {
                GameObject freeze = (GameObject)Instantiate(Resources.Load("effects/rawarts/pp/effects_FireMuzzle"));//FireMuzzle
                freeze.transform.Find("FireMuzzle").GetComponent<ParticleSystem>().Stop();
                freeze.transform.SetParent(transform);
                freeze.name = "effects_FireMuzzle";
            }
            if (transform.Find("effects_FireHit") == null)//创建点燃技能击中效果
            {
                // The hit effect sits 1.5 up and 0.3 forward on the zombie, the same place as the
                // ice hit.
                GameObject freeze1 = (GameObject)Instantiate(Resources.Load("effects/rawarts/pp/effects_FireHit"));//YellowFireImpactV2
                freeze1.transform.Find("YellowFireImpactV2").GetComponent<ParticleSystem>().Stop();
                freeze1.transform.SetParent(transform);
                freeze1.transform.localPosition= new Vector3(0, 1.5f, 0.3f);
                freeze1.name = "effects_FireHit";
            }
        }

        protected void CreateBurnHit()
        {
            transform.Find("effects_FireHit").eulerAngles = Camera.main.transform.eulerAngles;
            transform.Find("effects_FireHit/YellowFireImpactV2").GetComponent<ParticleSystem>().Play();
        }

        /// <summary>
        /// Uses the same regions and offsets as the ice flashes, on the fire muzzle effect that
        /// CreateBurnEffectObj must have created.
        /// </summary>
        protected void CreateRandBurnEffect()
        {
            string[] parts = new string[] { "头", "左手", "右手", "身体", "左脚", "右脚" };
            int index = UnityEngine.Random.Range(0, 6);
            string randPart = parts[index];
            Vector3 pos = new Vector3(0, 0, 0.3f);
            if (randPart == "头")//0~20
            {
                int xRand = UnityEngine.Random.Range(-4, 5);
                int yRand = UnityEngine.Random.Range(0, 9);
                pos.x = xRand / 10f;
                pos.y = 2 + yRand / 10f;
            }
            else if (randPart == "左手")//-0.4~0.6, 0.8~2
            {
                int xRand = UnityEngine.Random.Range(0, 3);
                int yRand = UnityEngine.Random.Range(0, 11);
                pos.x = -0.4f - xRand / 10f;
                pos.y = 1 + yRand / 10f;
            }
            else if (randPart == "右手")
            {
                int xRand = UnityEngine.Random.Range(0, 3);
                int yRand = UnityEngine.Random.Range(0, 11);
                pos.x = 0.4f + xRand / 10f;
                pos.y = 1 + yRand / 10f;
            }
            else if (randPart == "身体")
            {
                int xRand = UnityEngine.Random.Range(0, 11);
                int yRand = UnityEngine.Random.Range(0, 11);
                pos.x = 0.4f - xRand / 10f;
                pos.y = 1 + yRand / 10f;
            }
            else if (randPart == "左脚")
            {
                int xRand = UnityEngine.Random.Range(0, 3);
                int yRand = UnityEngine.Random.Range(0, 9);
                pos.x = -0.3f + xRand / 10f;
                pos.y = 0.2f + yRand / 10f;
            }
            else if (randPart == "右脚")
            {
                int xRand = UnityEngine.Random.Range(0, 3);
                int yRand = UnityEngine.Random.Range(0, 9);
                pos.x = 0.3f - xRand / 10f;
                pos.y = 0.2f + yRand / 10f;
            }
            transform.Find("effects_FireMuzzle").localPosition = pos;
            transform.Find("effects_FireMuzzle").eulerAngles = Camera.main.transform.eulerAngles;
            transform.Find("effects_FireMuzzle/FireMuzzle").GetComponent<ParticleSystem>().Play();
        }

        /// <summary>
        /// Unlike freeze and stun, burning leaves the agent, animator and rigidbodies running.
        /// Update deals atk_ to burnZm_ through Hurt every 0.5 seconds for 4 seconds, so burn
        /// damage also passes Hurt's invincibility and lockout checks. A call while already burning
        /// returns before storing its arguments, so the first attack and muscle are kept.
        /// </summary>
        public void Burn(int atk_,SZombieMuscle burnZm_)
        {
            //如果是冰冻状态，解除冰冻状态并恢复速度
            if (curState == State.FREEZE)
            {
                UnlockFreeze();
            }
            //如果是晕眩状态，解除晕眩状态并恢复速度
            if (curState == State.YUNXUAN)
            {
                CancelYunXuan();
            }
            if (curState == State.BURN)
            {
                return;
            }

            CreateBurnEffectObj();

            CreateBurnHit();
            Texture tex = curMaterial.mainTexture; ;
            Material curMat = new Material(Resources.Load<Material>("materials/burnMat"));
            curMat.SetTexture("_MainTex", tex);
            transform.Find("Head").GetComponent<Renderer>().material = curMat;
            foreach (Renderer ren in transform.Find("SA_Character").GetComponentsInChildren<Renderer>())
            {
                if (ren.name.IndexOf("SA_Zombie_") != -1)
                {
                    ren.material = curMat;
                }
            }
            burnDurTime = 0.5f;
            unBurnDurTime = 4f;
            curState = State.BURN;
            burnAtk = atk_;
            burnZm = burnZm_;
        }
        /// <summary>
        /// Only materials and state are restored here. The fire effect objects stay as children and
        /// are reused by the next Burn.
        /// </summary>
        protected virtual void UnBurn()
        {
            Texture tex = transform.Find("Head").GetComponent<Renderer>().material.mainTexture; ;
            transform.Find("Head").GetComponent<Renderer>().material = curMaterial;
            foreach (Renderer ren in transform.Find("SA_Character").GetComponentsInChildren<Renderer>())
            {
                if (ren.name.IndexOf("SA_Zombie_") != -1)
                {
                    ren.material = curMaterial;
                }
            }
            this.curState = State.NORMAL;
        }
        //*****使用技能效果：晕眩技能******
        protected void CreateStarEffectObj()
        {
            if (transform.Find("effects_star") == null)//创建晕眩星星特效
            {
                GameObject star = (GameObject)Instantiate(Resources.Load("effects/rawarts/1093/effects_1093_04"));
                star.transform.SetParent(transform);
                star.name = "effects_star";
                // The stun effect sits 3.3 units above the zombie's origin.
                star.transform.localPosition = new Vector3(0, 3.3f, 0);
            }
        }
        protected void RemoveStarEffectObj()
        {
            if (transform.Find("effects_star") != null)
            {
                Destroy(transform.Find("effects_star").gameObject);
            }
        }
        /// <summary>
        /// The stun lasts 7 seconds, counted in Update. Under a zombie_fly parent it is replaced by
        /// a 9999 hit on the spine, which kills the zombie unless invincibility or the 0.1-second
        /// lockout drops that hit.
        /// </summary>
        public void YunXuan()
        {
            //如果是冰冻状态，解除冰冻状态并恢复速度
            if (curState == State.FREEZE)
            {
                UnlockFreeze();
            }
            //如果是燃烧状态，解除燃烧状态并恢复速度
            if (curState == State.BURN)
            {
                UnBurn();
            }

            if (curState == State.YUNXUAN)
            {
                return;
            }
            //如果是无人机僵尸，则不需要晕眩
            if (transform.parent.name.IndexOf("zombie_fly") != -1)
            {
                Hurt(9999, spineZM);
                return;
            }
            CreateStarEffectObj();
            Texture tex = curMaterial.mainTexture; ;
            Material curMat = new Material(Resources.Load<Material>("materials/yunxuanMat"));
            curMat.SetTexture("_MainTex", tex);
            transform.Find("Head").GetComponent<Renderer>().material = curMat;
            foreach (Renderer ren in transform.Find("SA_Character").GetComponentsInChildren<Renderer>())
            {
                if (ren.name.IndexOf("SA_Zombie_") != -1)
                {
                    ren.material = curMat;
                }
            }
            // Stopped the same way as a freeze: no animation, no movement, and kinematic, sleeping
            // muscles.
            this.anim.speed = 0;
            this.agent.speed = 0;
            this.stopRigidBody = true;
            foreach (SZombieMuscle zm in allZM)
            {
                zm.GetComponent<Rigidbody>().isKinematic = true;
            }
            yunxuanDurTime = 7;
            this.curState = State.YUNXUAN;
        }

        /// <summary>
        /// Restores the original materials and the base walking speed, unfreezes the muscles, then
        /// removes the star effect.
        /// </summary>
        protected virtual void CancelYunXuan()
        {
            Texture tex = transform.Find("Head").GetComponent<Renderer>().material.mainTexture; ;
            transform.Find("Head").GetComponent<Renderer>().material = curMaterial;
            foreach (Renderer ren in transform.Find("SA_Character").GetComponentsInChildren<Renderer>())
            {
                if (ren.name.IndexOf("SA_Zombie_") != -1)
                {
                    ren.material = curMaterial;
                }
            }
            agent.speed = 0.5f * zombieData.Speed;
            this.anim.speed = this.agent.speed * 1.2f;
            this.stopRigidBody = false;
            foreach (SZombieMuscle zm in allZM)
            {
                zm.GetComponent<Rigidbody>().isKinematic = false;
            }
            curState = State.NORMAL;
            RemoveStarEffectObj();
        }

        //***********death*****************
        protected virtual void Dead()
        {
            // Stops the animator so it no longer drives the bones. The object is destroyed 1.5
            // seconds later.
            GetComponent<Animator>().enabled = false;
            StartCoroutine(DestroyLater(gameObject, 1.5f));
        }
        /// <summary>
        /// Drops the ui reference only when the target is this zombie's own object, then destroys
        /// the target.
        /// </summary>
        protected IEnumerator DestroyLater(GameObject target, float time)
        {
            yield return new WaitForSeconds(time);

            if (target == this.gameObject)
            {
                ui = null;
            }

            Destroy(target);
        }

        //***********************bomb************************
        void ThrowBomb()
        {
            // Keeps the coroutine handle so Hurt can cancel the throw through StopThrowBomb.
            anim.Play("GrenadeThrow", 0);
            coroutine = StartCoroutine(ThrowBombIEnumerator());
        }

        /// <summary>
        /// Cancels a throw in progress and returns to walking at once with a zero-length crossfade.
        /// It does nothing when no handle is held.
        /// </summary>
        public void StopThrowBomb()
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
                this.anim.CrossFade("Zombie_Walk", 0f);
            }
        }

        /// <summary>
        /// Polls at each end of frame until the animator has actually switched to GrenadeThrow. If
        /// the animator reports no clip, it falls back to walking and stops. It then waits 1.4
        /// seconds scaled by anim.speed before spawning the projectile.
        /// </summary>
        private IEnumerator ThrowBombIEnumerator()
        {
            var animatorClipInfos = anim.GetCurrentAnimatorClipInfo(0);
            if (animatorClipInfos == null || animatorClipInfos.Length == 0)
            {
                if (anim != null)
                {
                    anim.Play("Zombie_Walk", 0);
                }
                yield break;
            }
            while (animatorClipInfos[0].clip.name != "GrenadeThrow")
            {
                animatorClipInfos = anim.GetCurrentAnimatorClipInfo(0);
                if (animatorClipInfos == null || animatorClipInfos.Length == 0)
                {
                    if (anim != null)
                    {
                        anim.Play("Zombie_Walk", 0);
                    }
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }
            
            yield return new WaitForSeconds(1.4f / anim.speed);
            GameObject item;
            // Objects named throwBlood throw a BloodBullet; every other thrower throws the gas
            // bottle.
            if (this.gameObject.name.IndexOf("throwBlood") != -1)
            {
                item = (GameObject)Instantiate(Resources.Load("projectiles/BloodBullet"));
            }
            else
            {
                item = (GameObject)Instantiate(Resources.Load("projectiles/GasBottleRigidBody"));
            }
            // The projectile starts at this zombie's local x and z at height 2. For an unparented
            // new object, localPosition is its world position.
            Vector3 pos = new Vector3(this.transform.localPosition.x, 2, this.transform.localPosition.z);
            item.transform.localPosition = pos;
            item.GetComponent<ZombieThrowItemControl>().ThrowToPlayer();
            yield return new WaitForSeconds(1f);//得让僵尸停止1秒，可以设置为物体爆炸时间和结束时机
            anim.Play("Zombie_Walk", 0);
        }
        //***********************buff************************
        protected bool HaveBuff(Buff buffName)
        {
            if (curBuff == null)
            {
                curBuff = new List<Buff>();
                return false;
            }
            for (int i = 0; i < curBuff.Count; i++)
            {
                if (curBuff[i] == buffName)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Does nothing before StartRun, or while a child named invincible exists. Adding is
        /// skipped when WUDI is already held and removal when it is not, so a repeated call has no
        /// further effect.
        /// </summary>
        public void Invincible(bool show)
        {
            if (!isStarted)
            {
                return;
            }
            if (transform.Find("invincible") != null)
            {
                return;
            }
            if (show && !HaveBuff(Buff.WUDI))
            {
                curBuff.Add(Buff.WUDI);
                GameObject invincible = (GameObject)Instantiate(Resources.Load("effects/rawarts/zombie/effects_Buff_invincible_02"));
                // The removal branch finds the effect by this name to destroy it.
                invincible.name = "effects_Buff_invincible_02";
                invincible.transform.SetParent(transform);
                invincible.transform.localEulerAngles = new Vector3(0, 0, -90);
                invincible.transform.localPosition = new Vector3(0, 1.5f, 0);
                // The invincible material copies the original head texture and goes on the same
                // renderers as the status materials.
                Texture tex = curMaterial.mainTexture; ;
                Material curMat = new Material(Resources.Load<Material>("materials/invincibleMat"));
                curMat.SetTexture("_MainTex", tex);
                transform.Find("Head").GetComponent<Renderer>().material = curMat;
                foreach (Renderer ren in transform.Find("SA_Character").GetComponentsInChildren<Renderer>())
                {
                    if (ren.name.IndexOf("SA_Zombie_") != -1)
                    {
                        ren.material = curMat;
                    }
                }
            }
            else if (show == false && HaveBuff(Buff.WUDI))
            {
                // Removes the buff, its effect object and its material, putting curMaterial back.
                curBuff.Remove(Buff.WUDI);
                Destroy(transform.Find("effects_Buff_invincible_02").gameObject);
                transform.Find("Head").GetComponent<Renderer>().material = curMaterial;
                foreach (Renderer ren in transform.Find("SA_Character").GetComponentsInChildren<Renderer>())
                {
                    if (ren.name.IndexOf("SA_Zombie_") != -1)
                    {
                        ren.material = curMaterial;
                    }
                }
            }
        }

        /// <summary>
        /// Speed up doubles the agent speed to 0.5 * Speed * 2. The anim speed is 1.2 times the
        /// agent speed both when the buff is added and when it is removed.
        /// </summary>
        public virtual void SpeedUp(bool show)
        {
            if (!isStarted)
            {
                return;
            }
            // A child named speedUp marks the zombie that carries the speed-up effect. That zombie
            // is pinned at boosted speed on every call, unless anim.speed is already 2, and never
            // gains or loses the buff itself. With Speed 2 it gets an agent speed of 2 and an anim
            // speed of 2.4.
            if (transform.Find("speedUp") != null)//加速僵尸的特效标记
            {
                if (this.anim.speed != 2)
                {
                    this.agent.speed = 0.5f * this.zombieData.Speed * 2;
                    this.anim.speed = this.zombieData.Speed * 1.2f;
                }
                return;
            }
            if (show && !HaveBuff(Buff.SPEED_UP))
            {
                // The effect object is named so the removal branch can find it again.
                curBuff.Add(Buff.SPEED_UP);
                GameObject speedUpPrefa = (GameObject)Instantiate(Resources.Load("effects/rawarts/zombie/effects_Buff_Speed_02"));
                speedUpPrefa.name = "effects_Buff_Speed_02";
                speedUpPrefa.transform.SetParent(transform);
                speedUpPrefa.transform.localEulerAngles = new Vector3(0, 0, 0);
                speedUpPrefa.transform.localPosition = new Vector3(0, 0, 0);
                agent.speed = 0.5f * zombieData.Speed * 2;
                anim.speed = zombieData.Speed * 1.2f;
            }
            else if (show == false && HaveBuff(Buff.SPEED_UP))
            {
                curBuff.Remove(Buff.SPEED_UP);
                Destroy(transform.Find("effects_Buff_Speed_02").gameObject);
                // Speed 2 returns the agent to 1 and the anim to 1.2.
                agent.speed = 0.5f * zombieData.Speed;
                anim.speed = agent.speed * 1.2f;
            }
        }

        //***********************update*****************************
        void Update()
        {
            // The rigidbody sleep and ui refresh run even for dead zombies; everything below is
            // skipped once isDead is set.
            CheckRigidBody();
            ui.Update();
            if (isDead)
            {
                return;
            }
            // While frozen, everything after this block is skipped. On the tick where the unlock
            // fires, the state becomes NORMAL, so the rest of Update runs in that same frame.
            if (curState == State.FREEZE)
            {
                freezeDurTime -= Time.deltaTime;
                if (freezeDurTime <= 0)
                {
                    freezeDurTime = 0.5f;
                    CreateRandFreezeEffect();
                }
                unFreezeDurTime -= Time.deltaTime;
                if (unFreezeDurTime <= 0)
                {
                    UnlockFreeze();
                }
            }
            if (curState == State.FREEZE)
            {
                return;
            }
            // Stun works like freeze: it counts down, cancels at zero, and otherwise skips the
            // rest of the frame.
            if (curState == State.YUNXUAN)
            {
                 yunxuanDurTime -= Time.deltaTime;
                if (yunxuanDurTime <= 0)
                {
                     CancelYunXuan();
                }
            }
            if (curState == State.YUNXUAN)
            {
                return;
            }
            // Each half-second tick shows a fire flash and deals burnAtk. With unBurnDurTime at 4,
            // that is about eight ticks. Burning does not return early, so movement, throwing and
            // arrival checks continue.
            if (curState == State.BURN)
            {
                burnDurTime -= Time.deltaTime;
                if (burnDurTime <= 0)
                {
                    burnDurTime = 0.5f;
                    CreateRandBurnEffect();
                    Hurt(burnAtk, burnZm);
                }
                unBurnDurTime -= Time.deltaTime;
                if (unBurnDurTime <= 0)
                {
                    UnBurn();
                }
            }

            // Every 5 seconds a one-in-three roll starts a throw. A failed roll tries again after
            // 2 seconds instead of 5.
            if (throwDurTime != -1)
            {
                throwDurTime -= Time.deltaTime;
                if (throwDurTime <= 0)
                {
                    throwDurTime = 5;
                    if (UnityEngine.Random.Range(0, 3) == 0)
                    {
                        ThrowBomb();
                    }
                    else
                    {
                        throwDurTime = 2;
                    }
                }
            }

            checkArriveLine_ -= Time.deltaTime;
            if (checkArriveLine_ < 0)
            {
                checkArriveLine_ = 1;
                CheckArriveLine();
                OutOfBoundary();
            }

            // Two real seconds after a knock-down, plays the get-up clip matching the direction of
            // the muscle that was hit. It then walks after that clip's length divided by
            // anim.speed, and reconnects the ragdoll if it is ragdolled.
            if (isHurtDown && Time.realtimeSinceStartup - hurtDownTime > 2)
            {
                isHurtDown = false;
                if (hurtDownUpState == SZombieMuscle.MuscleDirection.Up)
                {
                    anim.Play("GetUp.GetUpFromBack");
                    StartCoroutine(PlayWalkAfter(2.2f / anim.speed));

                }
                else
                {
                    anim.Play("GetUp.GetUpFromBelly");
                    StartCoroutine(PlayWalkAfter(2.02f / anim.speed));
                }
                //重置ragdoll connected状态
                if (br.IsRagdolled)
                {
                    br.IsConnected = true;
                }
            }

            // After a knock-down, movement resumes 5 real seconds later and hurtDownTime is
            // cleared; otherwise it resumes 2 seconds after the last hit that slowed it. Speed is
            // 0.5 * Speed, doubled by the buff or a speedUp child, so Speed 2 gives 1, or 2 when
            // boosted. Frozen, stunned and spawning zombies keep zero speed.
            if (agent.isActiveAndEnabled)//hurtDownTime: 受伤倒地后时间，lastHurtTime受伤后时间
            {
                if (this.hurtDownTime != 0)
                {
                    if (Time.realtimeSinceStartup - hurtDownTime > 5)
                    {
                        if (agent.isStopped == true)
                        {
                            agent.isStopped = false;
                        }
                        if (curState != State.FREEZE &&
                            curState != State.YUNXUAN &&
                            curState != State.AWAKE)
                        {
                            agent.speed = 0.5f * zombieData.Speed * (HaveBuff(Buff.SPEED_UP) || transform.Find("speedUp") != null ? 2 : 1);
                        }
                        hurtDownTime = 0;
                        return;
                    }
                }
                else if(Time.realtimeSinceStartup - lastHurtTime > 2)
                {
                    if (agent.isStopped == true)
                    {
                        agent.isStopped = false;
                    }
                    if (curState != State.FREEZE &&
                            curState != State.YUNXUAN &&
                            curState != State.AWAKE)
                    {
                        agent.speed = 0.5f * zombieData.Speed * (HaveBuff(Buff.SPEED_UP) || transform.Find("speedUp") != null ? 2 : 1);
                    }
                }
                
            }
        }

        /// <summary>
        /// The test uses world position: x from -3.5 to 12.5, and z within one unit of the two
        /// anchor values read in Start. The log messages print local coordinates. A zombie outside
        /// these bounds takes a 9999 hit on the spine.
        /// </summary>
        protected void OutOfBoundary()//检测僵尸是否越界，并杀掉
        {
            if (transform.position.x > 12.5f || transform.position.x < -3.5f
                       || transform.position.z > firstPosZ+1 || transform.position.z < lastPosZ-1)
            {
                if (transform.localPosition.x > 12.5f)
                {
                    Debug.Log("死于x轴过界" + transform.localPosition.x);
                }
                else if (transform.localPosition.x < -3.5f)
                {
                    Debug.Log("死于x轴过界" + transform.localPosition.x);
                }
                else if (transform.localPosition.z > firstPosZ + 1)
                {
                    Debug.Log("死于z轴过界" + transform.localPosition.z);
                    Debug.Log("firstPosZ" + firstPosZ);
                }
                else if (transform.localPosition.z < lastPosZ - 1)
                {
                    Debug.Log("死于z轴过界" + transform.localPosition.z);
                    Debug.Log("lastPosZ" + lastPosZ);
                }
                if (!IsDead)
                {
                    Hurt(9999, this.spineZM);
                }
            }
            // When a ragdollRoot child exists, a Hips_jnt more than 10 units from this object's
            // position also triggers the 9999 hit. Hurt ignores the repeat calls once the zombie
            // is dead.
            if (transform.Find("SA_Character/ragdollRoot") != null)
            {//肢体与躯体分离10米，就再次死亡
                if (Vector3.Distance(transform.position, transform.Find("SA_Character/ragdollRoot/Hips_jnt").position) > 10)
                {
                    Debug.Log("死于肢体分离");
                    Hurt(9999, this.spineZM);
                }
            }
        }

        protected IEnumerator PlayWalkAfter(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            anim.Play("Zombie_Walk");
        }

        /// <summary>
        /// Called every frame. While freeze or stun has set stopRigidBody, every muscle rigidbody
        /// is put to sleep, so leftover forces cannot move it.
        /// </summary>
        protected void CheckRigidBody()
        {
            if (stopRigidBody)
            {
                foreach (SZombieMuscle zm in allZM)
                {
                    zm.GetComponent<Rigidbody>().Sleep();
                }
            }
        }
        //#################################hurt interface##################################
        public virtual void Hurt(int atk, SZombieMuscle zm)
        {
            // Dead zombies and zombies holding WUDI ignore every hit, including burn ticks and the
            // 9999 hits.
            if (isDead)
            {
                return;
            }

            if (HaveBuff(Buff.WUDI))
            {
                return;
            }
            // Drops a hit that arrives within 0.1 real seconds of the last accepted one, unless
            // the current weapon is a shotgun.
            if (Time.realtimeSinceStartup - lastSubHpTime < 0.1f && Weapon.CurUseWeapon.IsShotGun == false)//防止两把枪同时命中僵尸
            {
                return;
            }
            lastSubHpTime = Time.realtimeSinceStartup;
            zombieData.Hp -= atk;
            bool isBigBomb = gameObject.name.IndexOf("_big") != -1 &&
                                anim.runtimeAnimatorController.name != "Zombies_climb_5.0";//小巨人大炸弹特殊处理,此处需要美术替换大僵尸动画
            // The ratio passed to the ui is current hp over max hp; for example, 12 of 20 gives
            // 0.6. Whether the hit muscle is the head, and the big-zombie flag, are passed along
            // too.
            ui.UpdateHpPanel(atk,(float)zombieData.Hp / zombieData.MaxHp, zm.Info.Type == SZombieMuscle.MuscleType.Head, isBigBomb);
            // Recorded before the knock-down test, so the current hit counts toward IsCanHurtDown.
            hurtInfoList.Add(new KeyValuePair<float, int>(Time.realtimeSinceStartup, atk));

            // Any accepted hit cancels a throw in progress.
            StopThrowBomb();
            // Death comes when either body hp or head hp is at or below zero. This method
            // subtracts only from Hp.
            if (zombieData.Hp <= 0 || zombieData.HeadHp <= 0)
            {
                isDead = true;
                agent.enabled = false;//停止路线寻找，代表死亡
                // Forces the ragdoll on if walking had not yet enabled it. For spawn index 0, all
                // colliders are also disabled at once.
                if (br.IsRagdolled == false)
                {
                    br.IsRagdolled = true;
                    if (beginAnimIndex == 0)
                    {//僵尸被击杀在碰撞器被关闭之前则提前关闭碰撞器
                        ClearAllCollider();
                    }
                }
                // Disconnecting and zeroing every velocity lets the corpse fall limp from rest.
                br.IsConnected = false;
                ClearAllRigidbodyVelocity();
                ColliderTest.Instance.OnEnemyDead(gameObject.GetInstanceID());
                foreach (SZombieMuscle zombieZm in allZM)
                {
                    zombieZm.transform.tag = "Untagged";
                }
                // Head kills drop the doubled head coin reward and may burst the head; any other
                // kill drops the normal coin.
                if (zm.Info.Type == SZombieMuscle.MuscleType.Head)
                {
                    CreateCoinAndDiamond(this.transform, "HeadKillCoin");
                    HeadBoom();
                }
                else
                {
                    CreateCoinAndDiamond(this.transform, "NormlKillCoin");
                }
                if (zm.IsBoom())
                {
                    // Muscles that report IsBoom add a flying prop to the corpse.
                    FlyByBoom();
                }

                //检查是否还存在临时赋予无敌和加速僵尸的道具，如果有的话，并恢复所有僵尸到初始速度和动作
                CheckInvincibleRemove();
                CheckSpeedUpRemove();

                //如果是冰冻状态，解除冰冻状态并恢复速度
                if (curState == State.FREEZE)
                {
                    UnlockFreeze();
                }
                if (curState == State.YUNXUAN)
                {
                    CancelYunXuan();
                }

                // Removes a child named speed_up if there is one.
                if (transform.Find("speed_up") != null)//加速僵尸的特效标记
                {
                    Destroy(transform.Find("speed_up").gameObject);
                }

                if (transform.parent.name.IndexOf("Wave") != -1)
                {
                    transform.SetParent(transform.parent.parent);
                }
                // The corpse sequence turns colliders off after 2 seconds, calls Dead one second
                // later, and destroys the object 1.5 seconds after that: 4.5 seconds in all.
                StartCoroutine(WaitShowCorpse());
                GameObject.Find("zombiePanel").GetComponent<WaveControl>().ZombieDead();
            }
            else
            {
                // Knock-down needs more than 60% of MaxHp dealt within the last 2 seconds. A
                // zombie that is already down is not knocked down again.
                bool canHurtDown = IsCanHurtDown();
                if (!isHurtDown && canHurtDown)
                {
                    // Stops the agent and kicks the head by a velocity of 30 on z: backward for
                    // hits on Up-facing muscles, forward otherwise, and only while connected. It
                    // then disconnects the ragdoll and stores the direction that picks the get-up
                    // clip; Update undoes all of this later.
                    isHurtDown = true;
                    hurtDownTime = Time.realtimeSinceStartup;
                    agent.isStopped = true;
                    Vector3 attackV3;
                    if (zm.Info.Dir == SZombieMuscle.MuscleDirection.Up)
                    {
                        attackV3 = new Vector3(0, 0, -30);
                    }
                    else
                    {
                        attackV3 = new Vector3(0, 0, 30);
                    }
                    if (br.IsConnected)
                    {
                        headZM.GetComponent<Rigidbody>().AddForce(attackV3, ForceMode.VelocityChange);
                    }
                    br.IsConnected = false;
                    this.hurtDownUpState = zm.Info.Dir;
                    return;
                }

                // Otherwise, at most once per 0.3 seconds, a hit halves movement: Speed 2 drops
                // the agent from 1 to 0.5, and a stopped agent stays at 0. Update restores the
                // speed two seconds later.
                if (!isHurtDown && Time.realtimeSinceStartup - lastHurtTime > 0.3f)//isHurtDown false
                {
                    this.agent.speed = agent.speed != 0 ? 0.5f * zombieData.Speed / 2 : 0;

                    lastHurtTime = Time.realtimeSinceStartup;
                    if (br.IsConnected)
                    {

                        // A shotgun multiplies every push by 10. Ids containing "30" get a fixed
                        // push of 2 instead of a random 2–7, so a random push of 5 with a shotgun
                        // becomes a velocity change of -50 on z.
                        int shotGuns = Weapon.CurUseWeapon.IsShotGun ? 10 : 1;

                        if (this.zombieData.ZombieId.IndexOf("30") != -1)//小巨人不受击退力影响
                        {
                            zm.GetComponent<Rigidbody>().AddForce(new Vector3(0, 0, -2 * shotGuns), ForceMode.VelocityChange);
                        }
                        else
                        {
                            int push = UnityEngine.Random.Range(2, 8);
                            zm.GetComponent<Rigidbody>().AddForce(new Vector3(0, 0, -push * shotGuns), ForceMode.VelocityChange);
                        }
                        // A hit on any muscle other than the spine also pushes the spine back by
                        // 1, or 10 with a shotgun, so the torso moves with the limb.
                        if (zm.Info.Type != SZombieMuscle.MuscleType.Spine)
                        {
                            spineZM.GetComponent<Rigidbody>().AddForce(new Vector3(0, 0, -1 * shotGuns), ForceMode.VelocityChange);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Attaches a flying prop just above the origin, shrunk to a quarter scale for objects
        /// whose names contain _small.
        /// </summary>
        protected void FlyByBoom()//特殊情况，爆炸僵尸被击飞
        {
            GameObject fly = (GameObject)Instantiate(Resources.Load("props/Prop_FlyObj"));
            fly.transform.SetParent(transform);
            fly.transform.localPosition = new Vector3(0, 0.2f, 0);
            if (gameObject.name.IndexOf("_small") != -1)
            {
                fly.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
            }
        }

        //僵尸激活，但是被击杀，必须立刻删除无敌和加速的依赖道具，检查或该物体已经被摧毁
        protected void CheckInvincibleRemove()
        {

            // Destroy takes effect at the end of the frame, so the child can still be found by the
            // scale check below. CancelInvincible runs only when that effect's x scale is exactly
            // 10.
            if (transform.Find("invincible") != null)//无敌僵尸的特效标记
            {
                Destroy(transform.Find("invincible").gameObject);
                if (transform.Find("invincible/effect/zhen").localScale.x == 10)
                {
                    GameObject.Find("zombiePanel").GetComponent<WaveControl>().CancelInvincible();//无敌僵尸一关只有一只，死时放大属性还原
                }
            }

        }


        /// <summary>
        /// Overridable by subclasses. Here, only names containing _big return big.
        /// </summary>
        public virtual string GetZombieType()//获取僵尸种类type
        {
            //normal; big; climb; thrower; flyer; giant
            if (transform.name.IndexOf("_big") != -1)
            {
                return "big";
            }
            else
            {
                return "normal";
            }
        }

        protected void CheckSpeedUpRemove()
        {
            // Works like CheckInvincibleRemove: the child is still findable after Destroy, and
            // CancelSpeedUp runs only when the effect's x scale is exactly 10.
            if (transform.Find("speedUp") != null)//加速僵尸的特效标记
            {
                Destroy(transform.Find("speedUp").gameObject);
                if (transform.Find("speedUp/effect/zhen").localScale.x == 10)//无敌僵尸一关只有一只，死时放大属性还原
                {
                    GameObject.Find("zombiePanel").GetComponent<WaveControl>().CancelSpeedUp();
                }
            }
        }


        /// <summary>
        /// Coins equal ceil(Level / 2): level 5 gives 3, doubled to 6 for a head kill, which is
        /// also reported to the HUD. Random.Range(1, 100) yields 1–99, so a diamond worth 2–8 drops
        /// 10 times in 99.
        /// </summary>
        protected void CreateCoinAndDiamond(Transform zombie,string type)
        {
            //与关卡level关联
            int coinAdd = (int)Mathf.Ceil(GameDataManager.Instance.Level / 2f);//金币数
            if (type == "HeadKillCoin")
            {
                coinAdd *= 2;
                HUD.instance.HeadKill(coinAdd);
            }
            GameObject coinPrefa = (GameObject)Instantiate(Resources.Load("props/Prop_01"));
            coinPrefa.transform.position = zombie.position;
            coinPrefa.GetComponent<CoinPrefabControl>().SetNumAndType(coinAdd, type);
            if (UnityEngine.Random.Range(1, 100) <= 10)//几率大反而掉率还低
            {
                int add = UnityEngine.Random.Range(2, 9);
                GameObject diamondPrefa = (GameObject)Instantiate(Resources.Load("props/Prop_02"));
                diamondPrefa.transform.position = zombie.position;
                diamondPrefa.GetComponent<DiamondPrefabControl>().SetNumAndType(add, "Diamond");
            }
        }

        /// <summary>
        /// Walks the history newest first and stops at the first entry two or more seconds old.
        /// With MaxHp 20, hits of 5, 4 and 4 within two seconds total 13, and 13 / 20 = 0.65 is
        /// above 0.6, so it returns true. An empty window sums to 0 and returns false.
        /// </summary>
        protected bool IsCanHurtDown()
        {
            int hurtValue = 0;
            float curTime = Time.realtimeSinceStartup;
            for (int i = hurtInfoList.Count - 1; i >= 0; i--)
            {
                KeyValuePair<float, int> info = hurtInfoList[i];
                if (curTime - info.Key >= 2)
                {
                    break;
                }
                hurtValue += info.Value;
            }

            if ((float)hurtValue / zombieData.MaxHp > 0.6f)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hides the corpse's colliders two seconds after death, then calls Dead one second later.
        /// </summary>
        protected IEnumerator WaitShowCorpse() //等待一侧时间，显示“死亡”
        {
            yield return new WaitForSeconds(2f);
            ClearAllCollider();
            yield return new WaitForSeconds(1f);
            Dead();
        }

        /// <summary>
        /// Disables every active collider in the hierarchy, so later shots pass through the corpse.
        /// </summary>
        protected void ClearAllCollider()
        {
            Collider[] colliders = transform.GetComponentsInChildren<Collider>();
            foreach (Collider collider in colliders)
            {
                collider.enabled = false;
            }
        }

        /// <summary>
        /// Zeroes the velocity of every rigidbody in the hierarchy, not only the muscles in allZM.
        /// </summary>
        protected void ClearAllRigidbodyVelocity()
        {
            Rigidbody[] rigidbodies = transform.GetComponentsInChildren<Rigidbody>();
            foreach (Rigidbody rigidbody in rigidbodies)
            {
                rigidbody.velocity = Vector3.zero;
            }
        }

        /// <summary>
        /// Untags every muscle, as a kill does, when the zombie reaches the line.
        /// </summary>
        protected void ResetAllZMTagToUnTagged()
        {
            foreach (SZombieMuscle zm in allZM)
            {
                zm.gameObject.tag = "Untagged";
            }
        }

        /// <summary>
        /// Returns the first muscle in allZM whose type matches; if none matches, it logs an error
        /// and returns null.
        /// </summary>
        protected SZombieMuscle FindMuscleWithType(SZombieMuscle.MuscleType type)
        {
            foreach (SZombieMuscle zm in allZM)
            {
                if (zm.Info.Type == type)
                {
                    return zm;
                }
            }
            Debug.LogError("SZombie FindMuscleWithType Error: not find zm with type \"" + type + "\"");
            return null;
        }
    }
}
