/*
 * A short-lived hit box that damages the zombies it overlaps and destroys itself once it has run
 * for more than 10 frames.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets
{
	internal class ShotgunBulletColliderListen : MonoBehaviour
	{
		public Weapon FromWeapon;

		private Dictionary<int, int> throughTargets = new Dictionary<int, int>();

		private int updateTime;

		private void OnTriggerEnter(Collider collider)
		{
			if (ColliderTest.IsEnemyCollider(collider))
			{
				SZombieMuscle sZombieMuscle = ColliderTest.GetSZombieMuscle(collider);
				int instanceID = sZombieMuscle.Parent.gameObject.GetInstanceID();
				// Counts trigger entries per zombie parent: the first and second entries hurt, and
				// from the third on only the count grows, so each zombie is hurt at most twice.
				if (throughTargets.ContainsKey(instanceID))
				{
					throughTargets[instanceID]++;
					if (throughTargets[instanceID] < 3)
					{
						sZombieMuscle.Hurt(FromWeapon);
						FromWeapon.ShowHitActorEffect(sZombieMuscle);
					}
				}
				else
				{
					throughTargets.Add(instanceID, 1);
					sZombieMuscle.Hurt(FromWeapon);
					FromWeapon.ShowHitActorEffect(sZombieMuscle);
				}
			}
			if (collider.tag == "ZombieThrowItem")
			{
				collider.GetComponent<ZombieThrowItemControl>().Hurt();
			}
		}

		private void Update()
		{
			updateTime++;
			if (updateTime > 10)
			{
				Object.Destroy(base.transform.gameObject);
			}
		}
	}
}
