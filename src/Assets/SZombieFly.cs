/*
 * Runs a flying zombie that rides on a parent carrier object, one whose name contains "zombie_fly"
 * and which holds the NavMeshAgent and a BalloonControl. Start tags collider children and wraps
 * every child Rigidbody in an SZombieMuscle, so a hit on any body part comes back to this class's
 * Hurt. Update ticks the status timers in a fixed order: freeze, then YunXuan, then speed return,
 * then burn. Every second it checks arrival and the boundary, and it also stands the zombie up
 * after a knock-down. Hurt lowers hp, shows the hp bar and applies a short YingZhi slowdown; on
 * death it makes the carrier Fly and hands off to corpse handling. Agent speed is mostly
 * zombieData.Speed times 1, or times 3 for the "ZhuQingTing" carrier type, doubled while SPEED_UP
 * is on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;

namespace Assets
{
    public class SZombieFly : SZombie
    {
        /// <summary>
        /// Seconds left before SpeedReturn may run. YingZhi sets it to 1, and Update counts it down
        /// and holds it at 0 once it has elapsed.
        /// </summary>
        float speedReturnTime;

        /// <summary>
        /// Needs scene objects named "zombieInfos" (with AnchorPoints/108 and AnchorPoints/201),
        /// "PoliceTape", and a main camera carrying GameControl; if any Find here comes back empty,
        /// Start fails with an exception.
        /// </summary>
        void Start()
        {
            firstPosZ = GameObject.Find("zombieInfos").transform.Find("AnchorPoints/108").transform.position.z;
            lastPosZ = GameObject.Find("zombieInfos").transform.Find("AnchorPoints/201").transform.position.z;

            // Every collider-bearing child gets ZombieBody and the Enemy tag; rigidbody nodes are
            // tagged again by SZombieMuscle.Init further down.
            AddZombieBodyInChild(transform);

            // This test needs the exact name, while the other carrier checks in this class only
            // need the name to contain "zombie_fly".
            if (transform.parent.name == "zombie_fly")
            {
                transform.parent.tag = "Enemy";
            }

            hud = HUD.instance;
            policeTapeControl = GameObject.Find("PoliceTape").GetComponent<PoliceTapeControl>();
            beginAnimIndex = -1;
            // Because this starts at 1, the first arrival check runs about one second after Update
            // begins.
            checkArriveLine_ = 1.0f;
            isArrive = false;
            gameControl = Camera.main.GetComponent<GameControl>();
            // SZombieUi asks GetZombieType in its constructor, so this zombie's hp bar is placed
            // for "fly".
            ui = new SZombieUi(this);
            curMaterial = transform.Find("Head").GetComponent<Renderer>().material;
            curState = State.NORMAL;
            curBuff = new List<Buff>();
            stopRigidBody = false;
            // Each muscle is set up through the SZombieFly overload of Init, because `this` has
            // that static type here. allZM is used later to switch kinematic, drag and tags on all
            // parts together.
            Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
            foreach (var i in rigidbodies)
            {
                GameObject curNode = i.transform.gameObject;
                SZombieMuscle muscle = curNode.AddComponent<SZombieMuscle>();
                muscle.Init(this, curNode);
                allZM.Add(muscle);
            }
            // These lookups come after the loop so that allZM is already filled.
            spineZM = FindMuscleWithType(SZombieMuscle.MuscleType.Spine);
            headZM = FindMuscleWithType(SZombieMuscle.MuscleType.Head);
            StartCoroutine(CheckAddRagdoll());

            _suppressForce = 10.0f; _distTreshold = 0.1f;
        }

        //到达防线
        protected override void CheckArriveLine()
        {
            // Called from Update at most once per second. Arrival means the agent is within 0.5 of
            // its destination or the carrier's local z is -8 or more. isArrive makes everything
            // below run only once.
            if (agent == null || !agent.enabled) return;
            bool arriveLine = false;
            if (transform.parent.name.IndexOf("zombie_fly") != -1)
            {
                arriveLine = transform.parent.localPosition.z >= -8.0f;
            }
            if (!isArrive && (agent.remainingDistance < 0.5f || arriveLine))
            {
                isArrive = true;
                // The zombie is reported to ColliderTest and its muscles are untagged before the
                // HUD and the wave are updated.
                ColliderTest.Instance.OnEnemyDead(gameObject.GetInstanceID());
                ResetAllZMTagToUnTagged();
                if (hud == null) hud = GameObject.Find("Main Camera/GameCamera/Canvas/HUD").GetComponent<HUD>();
                if (transform.Find("SA_Character/ragdollRoot") != null)
                {
                    Debug.Log("肢体距离:" + Vector3.Distance(transform.position, transform.Find("SA_Character/ragdollRoot/Hips_jnt").position));
                }
                GameObject.Find("zombiePanel").GetComponent<WaveControl>().ZombieDead();
                // Any id that contains "30" anywhere passes 2 to RefreshLife; every other id
                // passes 1.
                if (zombieData.ZombieId.IndexOf("30") != -1)
                {
                    hud.RefreshLife(2, "-");
                }
                else
                {
                    hud.RefreshLife(1, "-");
                }

                if (policeTapeControl == null) policeTapeControl = GameObject.Find("PoliceTape").GetComponent<PoliceTapeControl>();
                policeTapeControl.PlayDamage();

                hud.ClawMark();
                StartCoroutine(ClawMarkVoice());
                // A carried zombie takes its whole carrier with it: both are untagged, the carrier
                // leaves a "Wave" grandparent, and the carrier is destroyed. Otherwise only this
                // object is detached from a "Wave" parent and destroyed.
                if (transform.parent.name.IndexOf("zombie_fly") != -1)
                {
                    transform.parent.tag = "Untagged";
                    transform.tag = "Untagged";
                    if (transform.parent.parent.name.IndexOf("Wave") != -1)
                    {
                        transform.parent.SetParent(transform.parent.parent.parent);
                    }
                    StartCoroutine(DestroyLater(transform.parent.gameObject, 0));
                }
                else
                {
                    transform.tag = "Untagged";
                    if (transform.parent.name.IndexOf("Wave") != -1)
                    {
                        transform.SetParent(transform.parent.parent);
                    }
                    StartCoroutine(DestroyLater(gameObject, 0));
                }
                // The speed-up, freeze and YunXuan cleanup runs after destruction has been
                // scheduled; UnlockFreeze and CancelYunXuan put the original material back.
                CheckSpeedUpRemove();
                if (curState == State.FREEZE)
                {
                    UnlockFreeze();
                }
                if (curState == State.YUNXUAN)
                {
                    CancelYunXuan();
                }
            }
        }

        /// <summary>
        /// Waits until CurAnimIsWalk returns true, then ends without doing anything more.
        /// </summary>
        protected override IEnumerator CheckAddRagdoll()
        {
            yield return new WaitUntil(CurAnimIsWalk);
        }

        protected override void SetDestination()
        {
            // The agent lives on the carrier, not on this object, and the carrier must have a
            // BalloonControl. The destination is one of four random anchor points from
            // GetRecentPosition.
            agent = transform.parent.GetComponent<NavMeshAgent>();
            agent.speed = 1.0f * zombieData.Speed;
            if (transform.parent.GetComponent<BalloonControl>().GetZombieType() == "ZhuQingTing") { agent.speed = 3.0f * zombieData.Speed; }
            int offsetX = Random.Range(-3, 4);
            agent.SetDestination(GetRecentPosition(transform.position));
        }

        protected override IEnumerator InitAnimator()
        {
            // Animation speed follows agent speed, so SetDestination must have set agent first.
            // For example, Speed 2 on a "ZhuQingTing" carrier gives agent 6 and anim 7.2.
            anim = GetComponent<Animator>();
            anim.speed = agent.speed * 1.2f;
            yield break;
        }

        protected override void InitZombieScrpits(string id)
        {
            // zombieData must be set here before SetDestination or any speed code reads
            // zombieData.Speed.
            gameObject.AddComponent<ZombieData>();
            zombieData = gameObject.GetComponent<ZombieData>();
            GetComponent<ZombieData>().InitZombieDataById(id);
        }

        protected override void AddZombieBodyInChild(Transform transform_)
        {
            // GetComponentsInChildren also returns transform_ itself, so the root is tagged too if
            // it has a box, capsule or sphere collider. Only a node named "GasBottle" is skipped.
            Transform[] ts = transform_.GetComponentsInChildren<Transform>();
            foreach (Transform t in ts)
            {
                if (t.GetComponent<BoxCollider>() != null || t.GetComponent<CapsuleCollider>() != null || t.GetComponent<SphereCollider>() != null)
                {
                    if (t.name == "GasBottle") continue;
                    t.gameObject.AddComponent<ZombieBody>();
                    t.tag = "Enemy";
                }
            }
        }

        protected override void UnlockFreeze()
        {
            // Speeds are reset only when the carrier has a BalloonControl, and they come back
            // without any speed-up doubling. Afterwards the muscles are non-kinematic again, an
            // ice hit is spawned, and the Head renderer and every "SA_Zombie_" renderer under
            // SA_Character get the material saved in Start.
            if (transform.parent.GetComponent<BalloonControl>() != null)
            {
                anim.speed = 1.0f;
                agent.speed = 1.0f * zombieData.Speed;
                if (transform.parent.GetComponent<BalloonControl>().GetZombieType() == "ZhuQingTing"){ agent.speed = 3.0f * zombieData.Speed; }
            }
            stopRigidBody = false;
            foreach (var muscle in allZM)
            {
                muscle.GetComponent<Rigidbody>().isKinematic = false;
            }
            CreateIceHit();
            transform.Find("Head").GetComponent<Renderer>().material = curMaterial;
            Renderer[] renderers = transform.Find("SA_Character").GetComponentsInChildren<Renderer>();
            foreach (var i in renderers)
            {
                if (i.name.IndexOf("SA_Zombie_") != -1)
                {
                    i.material = curMaterial;
                }
            }
            curState = State.NORMAL;
        }

        protected override void CancelYunXuan()
        {
            // Same reset as UnlockFreeze (speeds, kinematic off, material restore, state NORMAL)
            // but with no ice hit effect.
            if (transform.parent.GetComponent<BalloonControl>() != null)
            {
                anim.speed = 1.0f;
                agent.speed = 1.0f * zombieData.Speed;
                if (transform.parent.GetComponent<BalloonControl>().GetZombieType() == "ZhuQingTing") { agent.speed = 3.0f * zombieData.Speed; }
            }
            stopRigidBody = false;
            foreach (var muscle in allZM)
            {
                muscle.GetComponent<Rigidbody>().isKinematic = false;
            }
            Renderer headRenderer = transform.Find("Head").GetComponent<Renderer>();
            Texture curTexture = headRenderer.material.mainTexture;
            headRenderer.material = curMaterial;
            Renderer[] renderers = transform.Find("SA_Character").GetComponentsInChildren<Renderer>();
            foreach (var i in renderers)
            {
                if (i.name.IndexOf("SA_Zombie_") != -1)
                {
                    i.material = curMaterial;
                }
            }
            curState = State.NORMAL;
        }

        protected override void Dead()
        {
            // Untagging the muscles stops them from being picked as Enemy targets. The animator is
            // turned off, and the object is destroyed 1.5 s later.
            foreach (var muscle in allZM)
            {
                muscle.transform.tag = "Untagged";
            }
            GetComponent<Animator>().enabled = false;
            Debug.Log("Remove 2" + gameObject.name);
            StartCoroutine(DestroyLater(gameObject, 1.5f));
        }

        public override void SpeedUp(bool show)
        {
            // Does nothing before isStarted. If a "speedUp" child exists, it forces 3×Speed×2 and
            // anim 2 whatever `show` is, and only when anim speed is not already 2. Otherwise
            // `show` adds the buff once and `!show` removes it. For example, Speed 1.5 on an
            // ordinary carrier gives 3.0 with the buff and 1.5 without.
            if (!isStarted) return;
            if (transform.Find("speedUp") != null)
            {
                if (anim.speed != 2.0f)
                {
                    agent.speed = 3.0f * zombieData.Speed * 2.0f;
                    anim.speed = 2.0f;
                }
            }
            else
            {
                if (show && !HaveBuff(Buff.SPEED_UP))
                {
                    curBuff.Add(Buff.SPEED_UP);
                    GameObject speedupEffect = (GameObject)GameObject.Instantiate(Resources.Load("effects/rawarts/zombie/effects_Buff_Speed_02"));
                    // The removal branch below finds this effect by exactly this name.
                    speedupEffect.name = "effects_Buff_Speed_02";
                    speedupEffect.transform.SetParent(transform);
                    speedupEffect.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
                    speedupEffect.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                    agent.speed = 1.0f * zombieData.Speed * 2.0f;
                    if (transform.parent.GetComponent<BalloonControl>().GetZombieType() == "ZhuQingTing") { agent.speed = 3.0f * zombieData.Speed * 2.0f; }
                    anim.speed = 2.0f;
                }
                else if (!show && HaveBuff(Buff.SPEED_UP))
                {
                    curBuff.Remove(Buff.SPEED_UP);
                    Destroy(transform.Find("effects_Buff_Speed_02").gameObject);
                    agent.speed = 1.0f * zombieData.Speed;
                    if (transform.parent.GetComponent<BalloonControl>().GetZombieType() == "ZhuQingTing") { agent.speed = 3.0f * zombieData.Speed; }
                    anim.speed = 1.0f;
                }
            }
        }
        /// <summary>
        /// A hit cuts speed to 0.1 for 1 s. SpeedReturn only restores speeds at or below 0.2, so a
        /// speed-up applied in the meantime is not overwritten; one still on is restored doubled.
        /// </summary>
        public void YingZhi()
        {
            if (!isStarted) return;
            agent.speed = 0.1f;
            speedReturnTime = 1.0f;
        }

        void SpeedReturn()
        {
            // Leaves speed alone if the zombie is dead, has no BalloonControl carrier or agent, or
            // is faster than 0.2. So only a YingZhi slowdown (0.1) is undone. For example, Speed 2
            // on a "ZhuQingTing" carrier with SPEED_UP comes back as 3×2×2 = 12, and a "speedUp"
            // child forces 3×Speed×2 in every case.
            if (isDead) return;
            if (transform.parent.GetComponent<BalloonControl>() == null) return;
            if (agent == null) return;
            if (agent.speed > 0.2f) return;
            agent.speed = 1.0f * zombieData.Speed * (HaveBuff(Buff.SPEED_UP) ? 2.0f : 1.0f);
            if (transform.parent.GetComponent<BalloonControl>().GetZombieType() == "ZhuQingTing") { agent.speed = 3.0f * zombieData.Speed * (HaveBuff(Buff.SPEED_UP) ? 2.0f : 1.0f); }
            if (transform.Find("speedUp") != null) { agent.speed = 3.0f * zombieData.Speed * 2.0f; }
        }

        void Update()
        {
            // CheckRigidBody and the hp bar keep updating after death; everything below them
            // stops.
            CheckRigidBody();
            ui.Update();
            if (isDead) return;

            if (curState == State.FREEZE)
            {
                // While frozen, a random freeze effect appears every 0.5 s until unFreezeDurTime
                // runs out.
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

            // A frozen zombie skips every later step, so YunXuan, speed return, burn and arrival
            // checks all pause. Likewise, YunXuan skips everything after it.
            if (curState == State.FREEZE) return;

            if (curState == State.YUNXUAN)
            {
                yunxuanDurTime -= Time.deltaTime;
                if (yunxuanDurTime <= 0)
                {
                    CancelYunXuan();
                }
            }

            if (curState == State.YUNXUAN) return;

            if (speedReturnTime > 0) speedReturnTime -= Time.deltaTime;
            // Once the timer reaches 0 this runs every frame, but SpeedReturn acts only while
            // speed is at or below 0.2.
            if (speedReturnTime <= 0)
            {
                speedReturnTime = 0.0f;
                SpeedReturn();
            }

            if (curState == State.BURN)
            {
                burnDurTime -= Time.deltaTime;
                if (burnDurTime <= 0)
                {
                    burnDurTime = 0.5f;
                    CreateRandBurnEffect();
                    // Burn damage lands every 0.5 s through Hurt, so it is still subject to Hurt's
                    // 0.1 s throttle and WUDI check.
                    Hurt(burnAtk, burnZm);
                }
                unBurnDurTime -= Time.deltaTime;
                if (unBurnDurTime <= 0)
                {
                    UnBurn();
                }
            }
            checkArriveLine_ -= Time.deltaTime;
            if (checkArriveLine_ < 0)
            {
                checkArriveLine_ = 1.0f;
                CheckArriveLine();
                OutOfBoundary();
            }
            // After 2 s of real time knocked down, a get-up clip is picked from hurtDownUpState.
            // Walking resumes after the clip length divided by anim speed, for example 2.2 / 2 =
            // 1.1 s at double speed.
            if (isHurtDown && Time.realtimeSinceStartup - hurtDownTime > 2.0f)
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

            }
            // A stopped agent starts again 5 s after a knock-down, which also clears hurtDownTime,
            // or, if there was no knock-down, 2 s after the last hit. Real time is used, so
            // Time.timeScale has no effect on these waits.
            if (agent != null && agent.isActiveAndEnabled && agent.isStopped == true)
            {
                if (hurtDownTime != 0)
                {
                    if (Time.realtimeSinceStartup - hurtDownTime > 5.0f)
                    {
                        agent.isStopped = false;
                        hurtDownTime = 0.0f;
                    }
                }
                else if (Time.realtimeSinceStartup - lastHurtTime > 2.0f)
                {
                    agent.isStopped = false;
                }
            }
        }

        public override string GetZombieType()
        {
            // SZombieUi uses this value to place the hp bar 1 unit up.
            return "fly";
        }

        public override void Hurt(int atk, SZombieMuscle zm)
        {
            // A hit is ignored before start, after death, under WUDI, or within 0.1 s of real time
            // after the last hit that counted; so a second hit in the same frame is dropped.
            if (!isStarted) return;
            if (isDead) return;
            if (HaveBuff(Buff.WUDI)) return;
            if (Time.realtimeSinceStartup - lastSubHpTime < 0.1) return;
            lastSubHpTime = Time.realtimeSinceStartup;
            zombieData.Hp -= atk;
            bool isBigZombie = false;
            // Counts as big only when the name contains "_big" and the animator controller is not
            // "Zombies_climb_5.0".
            if (gameObject.name.IndexOf("_big") != -1)
            {
                if (anim.runtimeAnimatorController.name != "Zombies_climb_5.0")
                {
                    isBigZombie = true;
                }
            }
            ui.UpdateHpPanel(atk, (float)zombieData.Hp / (float)zombieData.MaxHp, zm.Info.Type == SZombieMuscle.MuscleType.Head, isBigZombie);
            hurtInfoList.Add(new KeyValuePair<float, int>(Time.realtimeSinceStartup, atk));
            // While frozen or under YunXuan, no YingZhi slowdown is added on top.
            if (curState != State.FREEZE && curState != State.YUNXUAN)
            {
                YingZhi();
            }
            if (zombieData.Hp <= 0 || zombieData.HeadHp <= 0)
            {
                // The carrier is told to Fly before the agent is turned off and the kill is
                // handled.
                if (transform.parent.name.IndexOf("zombie_fly") != -1)
                {
                    transform.parent.GetComponent<BalloonControl>().Fly();
                }

                isDead = true;
                agent.enabled = false;
                ClearAllRigidbodyVelocity();
                ColliderTest.Instance.OnEnemyDead(gameObject.GetInstanceID());
                // The reward key depends on whether the killing hit landed on a Head muscle.
                if (zm.Info.Type == SZombieMuscle.MuscleType.Head)
                {
                    CreateCoinAndDiamond(transform, "HeadKillCoin");
                }
                else
                {
                    CreateCoinAndDiamond(transform, "NormlKillCoin");
                }
                CheckSpeedUpRemove();
                if (curState == State.FREEZE)
                {
                    UnlockFreeze();
                }
                if (curState == State.YUNXUAN)
                {
                    CancelYunXuan();
                }
                if (transform.parent.name.IndexOf("Wave") != -1)
                {
                    transform.SetParent(transform.parent.parent);
                }
                StartCoroutine(WaitShowCorpse());
            }
        }

        public void DeadCall()
        {
            // Detaches from a "Wave" parent the same way Hurt does, then runs the delayed
            // destruction in Dead.
            if (transform.parent.name.IndexOf("Wave") != -1)
            {
                transform.SetParent(transform.parent.parent);
            }
            Dead();
        }

        public bool GetIsInvincible()
        {
            // Reports the same WUDI buff that makes Hurt ignore every hit.
            return HaveBuff(Buff.WUDI);
        }

        //随机得到一个方位点
        Vector3 GetRecentPosition(Vector3 pos)
        {
            GameObject go = GameObject.Find("zombieInfos");
            string[] anchodPointPath = new string[] { "106","107","108","109"};
            // Random.Range with int bounds leaves out the maximum, so indexes 0–3 are equally
            // likely and anchors 106–109 are picked evenly; the pos argument is not used.
            int index = Random.Range(0, 4);
            return go.transform.Find("AnchorPoints/" + anchodPointPath[index]).transform.position;
        }

        public void AddDrag()
        {
            foreach (var muscle in allZM)
            {
                // Sets drag to 3 on every muscle's Rigidbody, which slows any ragdoll motion of
                // the parts.
                muscle.GetComponent<Rigidbody>().drag = 3;
            }
        }
    }
}
