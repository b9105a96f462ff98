/*
 * A zombie variant that carries a gas bottle. Start builds ragdoll muscles, and InitAnimator plays
 * a random spawn clip before the NavMesh agent starts moving. Update runs the freeze, YUNXUAN and
 * burn timers, knock-down recovery and agent speed restoration each frame. Hurt either kills the
 * zombie, which ragdolls it, drops coins, calls Boom and notifies the wave, or knocks it down or
 * pushes it back. Boom hides the bottle and spawns an explosion that acts as a zombie blast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BzKovSoft.ActiveRagdoll;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;

namespace Assets
{
	public class SZombieBomb : SZombie
	{
		private void Start()
		{
			// Both Z values come from anchor points under a scene object named zombieInfos, so
			// that object and its children must exist before Start runs.
			firstPosZ = GameObject.Find("zombieInfos").transform.Find("AnchorPoints/108").transform.position.z;
			lastPosZ = GameObject.Find("zombieInfos").transform.Find("AnchorPoints/201").transform.position.z;
			beginAnimIndex = -1;
			// Counts down in Update, so the first arrival and boundary check happens one second
			// after spawn.
			checkArriveLine_ = 1f;
			isArrive = false;
			gameControl = Camera.main.GetComponent<GameControl>();
			ui = new SZombieUi(this);
			curMaterial = base.transform.Find("Head").GetComponent<Renderer>().material;
			curState = SZombie.State.NORMAL;
			curBuff = new List<SZombie.Buff>();
			stopRigidBody = false;
			br = GetComponent<BzRagdoll>();
			Rigidbody[] componentsInChildren = base.GetComponentsInChildren<Rigidbody>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				GameObject node = componentsInChildren[i].transform.gameObject;
				// The GasBottle body gets no muscle and stays out of allZM, so it is never hit as
				// a body part and is not untagged on death.
				if (node.name != "GasBottle")
				{
					SZombieMuscle muscle = node.AddComponent<SZombieMuscle>();
					muscle.Init(this, node);
					allZM.Add(muscle);
				}
			}
			// These lookups search allZM, so they must run after the loop above has filled it.
			spineZM = base.FindMuscleWithType(SZombieMuscle.MuscleType.Spine);
			headZM = base.FindMuscleWithType(SZombieMuscle.MuscleType.Head);
			StartCoroutine(base.CheckAddRagdoll());
			base._suppressForce = 10f;
			base._distTreshold = 0.1f;
		}

		protected override IEnumerator InitAnimator()
		{
			this.anim = this.GetComponent<Animator>();
			// Integer Range excludes the upper bound, so this picks spawn clip 0, 1 or 2, and
			// exactly one branch below runs.
			int randIndex = this.beginAnimIndex = UnityEngine.Random.Range(0, 3);
			this.anim.Play("Spawn_" + randIndex, 0);
			float speedTemp = 0.5f * this.zombieData.Speed;
			this.agent.speed = speedTemp;
			float[] animSpeeds = new float[] { 0.5f, 1f, 1.5f, 2f, 2.5f };
			// Index 0 to 4 into animSpeeds; this random playback speed lasts only for the spawn
			// clip.
			int speedIndex = UnityEngine.Random.Range(0, 5);
			Debug.Log("speedTemp:" + animSpeeds[speedIndex]);
			this.anim.speed = animSpeeds[speedIndex];
			if (randIndex == 0)
			{
				// The wait is divided by playback speed so it matches the clip's real length, e.g.
				// 3.3 s at speed 2 lasts 1.65 s. Afterwards the agent stays at zero speed in
				// FREEZE, YUNXUAN or AWAKE, and is enabled only if the zombie is still alive.
				yield return new WaitForSeconds(3.3f / this.anim.speed);
				if (this.curState != SZombie.State.FREEZE && this.curState != SZombie.State.YUNXUAN && this.curState != SZombie.State.AWAKE)
				{
					this.agent.speed = speedTemp;
				}
				else
				{
					this.agent.speed = 0f;
				}
				this.agent.enabled = !this.isDead;
				// The walk playback speed follows movement speed, e.g. Speed 4 gives agent speed 2
				// and animation speed 2.4.
				this.anim.speed = speedTemp * 1.2f;
			}
			else if (randIndex == 1)
			{
				yield return new WaitForSeconds(0.5f / this.anim.speed);
				if (this.curState != SZombie.State.FREEZE && this.curState != SZombie.State.YUNXUAN && this.curState != SZombie.State.AWAKE)
				{
					this.agent.speed = speedTemp;
				}
				else
				{
					this.agent.speed = 0f;
				}
				this.agent.enabled = !this.isDead;
				this.anim.speed = speedTemp * 1.2f;
			}
			else if (randIndex == 2)
			{
				yield return new WaitForSeconds(2.2f / this.anim.speed);
				if (this.curState != SZombie.State.FREEZE && this.curState != SZombie.State.YUNXUAN && this.curState != SZombie.State.AWAKE)
				{
					this.agent.speed = speedTemp;
				}
				else
				{
					this.agent.speed = 0f;
				}
				this.agent.enabled = !this.isDead;
				this.anim.speed = speedTemp * 1.2f;
			}
			yield break;
		}

		protected override void AddZombieBodyInChild(Transform transform_)
		{
			// The results include transform_ itself, so the root can also be tagged if it has a
			// collider.
			foreach (Transform child in transform_.GetComponentsInChildren<Transform>())
			{
				if (child.GetComponent<BoxCollider>() != null || child.GetComponent<CapsuleCollider>() != null || child.GetComponent<SphereCollider>() != null)
				{
					if (child.name != "GasBottle")
					{
						child.gameObject.AddComponent<ZombieBody>();
						child.tag = "Enemy";
					}
				}
			}
		}

		private void Update()
		{
			// These two calls run even after death; everything below runs only while alive.
			this.CheckRigidBody();
			this.ui.Update();
			if (this.isDead)
			{
				return;
			}
			// While frozen, a freeze effect spawns every 0.5 s until unFreezeDurTime runs out and
			// UnlockFreeze is called.
			if (this.curState == SZombie.State.FREEZE)
			{
				this.freezeDurTime -= Time.deltaTime;
				if (this.freezeDurTime <= 0f)
				{
					this.freezeDurTime = 0.5f;
					this.CreateRandFreezeEffect();
				}
				this.unFreezeDurTime -= Time.deltaTime;
				if (this.unFreezeDurTime <= 0f)
				{
					this.UnlockFreeze();
				}
			}
			// The state is read again because UnlockFreeze may have changed it; a zombie that is
			// still frozen skips the rest of the frame.
			if (this.curState == SZombie.State.FREEZE)
			{
				return;
			}
			if (this.curState == SZombie.State.YUNXUAN)
			{
				this.yunxuanDurTime -= Time.deltaTime;
				if (this.yunxuanDurTime <= 0f)
				{
					this.CancelYunXuan();
				}
			}
			if (this.curState == SZombie.State.YUNXUAN)
			{
				return;
			}
			// Burning deals burnAtk through burnZm every 0.5 s. That damage passes through Hurt,
			// so it is subject to the 0.1 s throttle and can kill.
			if (this.curState == SZombie.State.BURN)
			{
				this.burnDurTime -= Time.deltaTime;
				if (this.burnDurTime <= 0f)
				{
					this.burnDurTime = 0.5f;
					this.CreateRandBurnEffect();
					this.Hurt(this.burnAtk, this.burnZm);
				}
				this.unBurnDurTime -= Time.deltaTime;
				if (this.unBurnDurTime <= 0f)
				{
					this.UnBurn();
				}
			}
			// Arrival and boundary checks run once per second rather than every frame.
			this.checkArriveLine_ -= Time.deltaTime;
			if (this.checkArriveLine_ < 0f)
			{
				this.checkArriveLine_ = 1f;
				this.CheckArriveLine();
				this.OutOfBoundary();
			}
			// After two seconds down, the get-up clip is chosen by the direction of the knock-down
			// hit. Walking resumes after that clip's length scaled by playback speed.
			if (this.isHurtDown && Time.realtimeSinceStartup - this.hurtDownTime > 2f)
			{
				this.isHurtDown = false;
				if (this.hurtDownUpState == SZombieMuscle.MuscleDirection.Up)
				{
					this.anim.Play("GetUp.GetUpFromBack");
					base.StartCoroutine(this.PlayWalkAfter(2.2f / this.anim.speed));
				}
				else
				{
					this.anim.Play("GetUp.GetUpFromBelly");
					base.StartCoroutine(this.PlayWalkAfter(2.02f / this.anim.speed));
				}
				if (this.br.IsRagdolled)
				{
					this.br.IsConnected = true;
				}
			}
			if (this.agent.isActiveAndEnabled)
			{
				// A non-zero hurtDownTime means a knock-down is pending. After 5 s the agent
				// restarts, and the reset to 0 makes this branch run only once.
				if (this.hurtDownTime != 0f)
				{
					if (Time.realtimeSinceStartup - this.hurtDownTime > 5f)
					{
						if (this.agent.isStopped)
						{
							this.agent.isStopped = false;
						}
						if (this.curState != SZombie.State.FREEZE && this.curState != SZombie.State.YUNXUAN && this.curState != SZombie.State.AWAKE)
						{
							// Speed doubles with the SPEED_UP buff or a speedUp child, e.g. Speed
							// 4 gives 2, or 4 when boosted.
							this.agent.speed = 0.5f * this.zombieData.Speed * (this.HaveBuff(SZombie.Buff.SPEED_UP) || base.transform.Find("speedUp") != null ? 2 : 1);
						}
						this.hurtDownTime = 0f;
						return;
					}
				}
				else if (Time.realtimeSinceStartup - this.lastHurtTime > 2f)
				{
					if (this.agent.isStopped)
					{
						this.agent.isStopped = false;
					}
					if (this.curState != SZombie.State.FREEZE && this.curState != SZombie.State.YUNXUAN && this.curState != SZombie.State.AWAKE)
					{
						this.agent.speed = 0.5f * this.zombieData.Speed * (this.HaveBuff(SZombie.Buff.SPEED_UP) || base.transform.Find("speedUp") != null ? 2 : 1);
					}
				}
			}
		}

		public override void Hurt(int atk, SZombieMuscle zm)
		{
			if (this.isDead)
			{
				return;
			}
			if (this.HaveBuff(SZombie.Buff.WUDI))
			{
				return;
			}
			// Hits less than 0.1 s after the last accepted one are dropped entirely, including
			// their damage.
			if (Time.realtimeSinceStartup - this.lastSubHpTime < 0.1)
			{
				return;
			}
			this.lastSubHpTime = Time.realtimeSinceStartup;
			this.zombieData.Hp -= atk;
			// isBigBomb is true for "_big" enemies unless the climbing controller is in use.
			bool isBigBomb = base.gameObject.name.IndexOf("_big") != -1 && this.anim.runtimeAnimatorController.name != "Zombies_climb_5.0";
			// Passes the damage and the remaining HP fraction, e.g. 30 of 100 HP gives 0.3.
			this.ui.UpdateHpPanel(atk, (float)this.zombieData.Hp / (float)this.zombieData.MaxHp, zm.Info.Type == SZombieMuscle.MuscleType.Head, isBigBomb);
			this.hurtInfoList.Add(new KeyValuePair<float, int>(Time.realtimeSinceStartup, atk));
			// HeadHp is only read here, so death by HeadHp depends on it being lowered elsewhere.
			if (this.zombieData.Hp <= 0 || this.zombieData.HeadHp <= 0)
			{
				this.isDead = true;
				this.agent.enabled = false;
				if (!this.br.IsRagdolled)
				{
					this.br.IsRagdolled = true;
					if (this.beginAnimIndex == 0)
					{
						this.ClearAllCollider();
					}
				}
				// Disconnecting the ragdoll leaves the body limp, and zeroing velocities clears
				// any motion left from before death.
				if (this.br.IsRagdolled)
				{
					this.br.IsConnected = false;
				}
				this.ClearAllRigidbodyVelocity();
				ColliderTest.Instance.OnEnemyDead(base.gameObject.GetInstanceID());
				foreach (SZombieMuscle muscle in this.allZM)
				{
					muscle.transform.tag = "Untagged";
				}
				if (zm.Info.Type == SZombieMuscle.MuscleType.Head)
				{
					base.CreateCoinAndDiamond(base.transform, "HeadKillCoin");
				}
				else
				{
					base.CreateCoinAndDiamond(base.transform, "NormlKillCoin");
				}
				if (zm.IsBoom())
				{
					this.FlyByBoom();
				}
				this.CheckInvincibleRemove();
				this.CheckSpeedUpRemove();
				if (this.curState == SZombie.State.FREEZE)
				{
					this.UnlockFreeze();
				}
				if (this.curState == SZombie.State.YUNXUAN)
				{
					this.CancelYunXuan();
				}
				this.Boom();
				// A zombie parented under a Wave object is moved up to that object's parent.
				if (base.transform.parent.name.IndexOf("Wave") != -1)
				{
					base.transform.SetParent(base.transform.parent.parent);
				}
				StartCoroutine(this.WaitShowCorpse());
				GameObject.Find("zombiePanel").GetComponent<WaveControl>().ZombieDead();
				return;
			}
			if (!this.isHurtDown)
			{
				// The knock-down stops the agent and sends the head 30 units along Z, backwards
				// for an Up hit and forwards otherwise.
				if (this.IsCanHurtDown())
				{
					this.isHurtDown = true;
					this.hurtDownTime = Time.realtimeSinceStartup;
					this.agent.isStopped = true;
					if (this.br.IsRagdolled)
					{
						this.br.IsConnected = false;
					}
					Vector3 knockForce = Vector3.zero;
					if (zm.Info.Dir == SZombieMuscle.MuscleDirection.Up)
					{
						knockForce = new Vector3(0f, 0f, -30f);
					}
					else
					{
						knockForce = new Vector3(0f, 0f, 30f);
					}
					// After the disconnect above, this push applies only when the body was not
					// already ragdolled.
					if (this.br.IsConnected)
					{
						this.headZM.GetComponent<Rigidbody>().AddForce(knockForce, ForceMode.VelocityChange);
					}
					this.hurtDownUpState = zm.Info.Dir;
					return;
				}
				// Pushback happens at most every 0.3 s. It halves the walking speed, e.g. Speed 4
				// gives 1, and a stopped agent with zero speed is left at zero.
				if (Time.realtimeSinceStartup - this.lastHurtTime > 0.3)
				{
					if (this.agent.speed != 0f)
					{
						this.agent.speed = 0.5f * this.zombieData.Speed / 2f;
					}
					this.lastHurtTime = Time.realtimeSinceStartup;
					if (this.br.IsConnected)
					{
						if (this.zombieData.ZombieId.IndexOf("30") != -1)
						{
							zm.GetComponent<Rigidbody>().AddForce(new Vector3(0f, 0f, -2f), ForceMode.VelocityChange);
						}
						else
						{
							// Range(2, 8) gives an impulse of 2 to 7; ids containing "30" always
							// get 2.
							int push = UnityEngine.Random.Range(2, 8);
							zm.GetComponent<Rigidbody>().AddForce(new Vector3(0f, 0f, -push), ForceMode.VelocityChange);
						}
						// A hit on a limb also nudges the spine, so the whole body recoils.
						if (zm.Info.Type != SZombieMuscle.MuscleType.Spine)
						{
							this.spineZM.GetComponent<Rigidbody>().AddForce(new Vector3(0f, 0f, -1f), ForceMode.VelocityChange);
						}
					}
				}
			}
		}

		private void Boom()
		{
			// The bottle is hidden as the blast spawns at the zombie's position. The
			// BulletColliderListen set to ZOMBIE_BOOM carries the explosion's collision handling.
			GameObject blast = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("effects/rawarts/common/effects_gas_03"));
			base.transform.Find("SA_Character/ragdollRoot/Hips_jnt/Spine_jnt/GasBottle").gameObject.SetActive(false);
			blast.transform.localPosition = base.transform.position;
			blast.transform.localEulerAngles = Vector3.zero;
			blast.AddComponent<BulletColliderListen>().Type = BulletColliderListen.Mode.ZOMBIE_BOOM;
			SAudio.Instance().PlayEffect("explosion-3.ogg", 1f, -1);
		}
	}
}
