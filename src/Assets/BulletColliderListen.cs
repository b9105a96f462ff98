/*
 * Handles trigger hits for a Bullet, with Mode choosing the behavior. A first ground hit shows the
 * weapon's scene effect, hides the visuals, stops the bullet and makes every later trigger be
 * ignored. Enemy hits either hurt once and destroy the bullet, hurt each zombie once while passing
 * through, or show explosion effects and destroy it. Boom modes hurt each zombie once on entry,
 * and Update destroys them after a set number of frames; LONG_HURT_BOOM also repeats damage on
 * zombies it has already caught.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets
{
	internal class BulletColliderListen : MonoBehaviour
	{
		public enum Mode
		{
			NONE = 0,
			THROUGH = 1,
			RPG = 2,
			RPG_BOOM = 3,
			LONG_HURT_BOOM = 4,
			ZOMBIE_BOOM = 5
		}

		public Bullet Root;

		public Weapon FromWeapon;

		public Mode Type = Mode.NONE;

		/// <summary>
		/// Parent instance IDs of zombies already hurt in THROUGH mode, so several colliders on one
		/// zombie count as a single hit.
		/// </summary>
		private List<int> throughTargets = new List<int>();

		private int updateTime;

		private Dictionary<int, SZombieMuscle> boomTargets = new Dictionary<int, SZombieMuscle>();

		private Dictionary<int, int> longHurtBoomTargets = new Dictionary<int, int>();

		private bool isCollideScene = false;

		private void OnTriggerEnter(Collider collider)
		{
			if (Type != Mode.RPG_BOOM)
			{
				if (isCollideScene)
				{
					// After a ground hit, every later trigger is ignored, including enemy and
					// thrown-item hits.
					return;
				}
				if (collider.transform.name.StartsWith("Ground"))
				{
					base.gameObject.GetInstanceID();
					FromWeapon.ShowHitSceneEffect(base.transform);
					if (FromWeapon.Id == "1062" || FromWeapon.Id == "1071")
					{
						MeshRenderer meshRenderer = base.transform.GetComponent<MeshRenderer>();
						if (meshRenderer != null)
						{
							meshRenderer.enabled = false;
						}
					}
					else if (FromWeapon.Id == "1091" || FromWeapon.Id == "1093")
					{
						MeshRenderer meshRenderer = base.transform.Find("GameObject").GetComponent<MeshRenderer>();
						if (meshRenderer != null)
						{
							meshRenderer.enabled = false;
						}
					}
					else
					{
						base.transform.Find("effect").gameObject.SetActive(false);
					}
					isCollideScene = true;
					if (Root != null)
					{
						Root.IsStop = true;
					}
					FromWeapon.TryPlayBulletBoomAudio();
				}
			}
			if (Type == Mode.NONE || Type == Mode.THROUGH)
			{
				if (ColliderTest.IsEnemyCollider(collider))
				{
					SZombieMuscle sZombieMuscle = ColliderTest.GetSZombieMuscle(collider);
					if (Type == Mode.THROUGH)
					{
						int instanceID = sZombieMuscle.Parent.gameObject.GetInstanceID();
						if (!throughTargets.Contains(instanceID))
						{
							throughTargets.Add(instanceID);
							sZombieMuscle.Hurt(FromWeapon);
							FromWeapon.ShowHitActorEffect(sZombieMuscle);
						}
					}
					else
					{
						sZombieMuscle.Hurt(FromWeapon);
						FromWeapon.ShowHitActorEffect(sZombieMuscle);
						// Destroys the whole bullet object, not just this listener.
						Object.Destroy(Root.transform.gameObject);
					}
				}
			}
			else if (Type == Mode.RPG)
			{
				if (ColliderTest.IsEnemyCollider(collider) && updateTime < 10)
				{
					SZombieMuscle sZombieMuscle = ColliderTest.GetSZombieMuscle(collider);
					FromWeapon.ShowHitActorEffect(sZombieMuscle);
					FromWeapon.ShowHitExplodeEffect(sZombieMuscle);
					FromWeapon.TryPlayBulletBoomAudio();
					Object.Destroy(Root.transform.gameObject);
				}
			}
			else if (Type == Mode.RPG_BOOM || Type == Mode.LONG_HURT_BOOM || Type == Mode.ZOMBIE_BOOM)
			{
				if (ColliderTest.IsEnemyCollider(collider))
				{
					SZombieMuscle sZombieMuscle = ColliderTest.GetSZombieMuscle(collider);
					int instanceID = sZombieMuscle.Parent.gameObject.GetInstanceID();
					if (!boomTargets.ContainsKey(instanceID))
					{
						boomTargets[instanceID] = sZombieMuscle;
						if (Type == Mode.ZOMBIE_BOOM)
						{
							// Fixed damage that grows with level; for example, level 3 gives 500 +
							// 300 = 800.
							sZombieMuscle.Hurt(500 + 100 * GameDataManager.Instance.Level, true);
						}
						else
						{
							sZombieMuscle.Hurt(FromWeapon);
						}
					}
				}
			}
			if (collider.tag == "ZombieThrowItem")
			{
				collider.GetComponent<ZombieThrowItemControl>().Hurt();
			}
		}

		private void Update()
		{
			if (Type == Mode.RPG_BOOM || Type == Mode.ZOMBIE_BOOM)
			{
				updateTime++;
				if (updateTime > 40)
				{
					Object.Destroy(base.transform.gameObject);
				}
			}
			else if (Type == Mode.LONG_HURT_BOOM)
			{
				updateTime++;
				foreach (KeyValuePair<int, SZombieMuscle> boomTarget in boomTargets)
				{
					if (longHurtBoomTargets.ContainsKey(boomTarget.Key))
					{
						// Post-increment: the first frame after entry stores 1 without dealing
						// damage, and later frames read 1, 2, and so on, so damage repeats when
						// the read value reaches 15, 30 and so on, until the 60-frame lifetime
						// ends.
						int counter = longHurtBoomTargets[boomTarget.Key]++;
						if (counter % 15 == 0)
						{
							boomTarget.Value.Hurt(FromWeapon);
						}
					}
					else
					{
						longHurtBoomTargets[boomTarget.Key] = 1;
					}
				}
				if (updateTime > 60)
				{
					Object.Destroy(base.transform.gameObject);
				}
			}
		}
	}
}
