/*
 * Applies repeated damage to zombies while they stay inside this trigger, keyed by the instance ID
 * of each muscle's parent so that one zombie counts once. Entering hurts immediately and starts a
 * frame counter at 0, leaving drops the entry, and Clear empties both maps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets
{
	internal class FireBulletColliderListen : MonoBehaviour
	{
		private class Info
		{
			public SZombieMuscle muscle;

			public string path;

			public string tag;
		}

		public Weapon FromWeapon;

		private Dictionary<int, Info> targets = new Dictionary<int, Info>();

		private Dictionary<int, int> longHurtTargets = new Dictionary<int, int>();

		public void Clear()
		{
			targets.Clear();
			longHurtTargets.Clear();
		}

		private void OnTriggerEnter(Collider collider)
		{
			if (ColliderTest.IsEnemyCollider(collider))
			{
				SZombieMuscle sZombieMuscle = ColliderTest.GetSZombieMuscle(collider);
				int instanceID = sZombieMuscle.Parent.gameObject.GetInstanceID();
				if (!targets.ContainsKey(instanceID))
				{
					Info info = new Info();
					info.muscle = sZombieMuscle;
					info.path = STools.GetPath(collider.transform);
					info.tag = sZombieMuscle.GetInstanceID().ToString();
					targets[instanceID] = info;
					longHurtTargets[instanceID] = 0;
					sZombieMuscle.Hurt(FromWeapon);
				}
			}
			if (collider.tag == "ZombieThrowItem")
			{
				collider.GetComponent<ZombieThrowItemControl>().Hurt();
			}
		}

		private void OnTriggerExit(Collider collider)
		{
			if (ColliderTest.IsEnemyCollider(collider))
			{
				int instanceID = ColliderTest.GetSZombieMuscle(collider).Parent.gameObject.GetInstanceID();
				if (targets.ContainsKey(instanceID))
				{
					targets.Remove(instanceID);
					longHurtTargets.Remove(instanceID);
				}
			}
		}

		private void Update()
		{
			foreach (KeyValuePair<int, Info> target in targets)
			{
				if (STools.IsValid(target.Value.muscle))
				{
					// Because the counter starts at 0, the first Update after entry hurts again,
					// then every fifth frame after that; targets failing STools.IsValid are
					// skipped without advancing their counter.
					int counter = longHurtTargets[target.Key]++;
					if (counter % 5 == 0)
					{
						target.Value.muscle.Hurt(FromWeapon);
					}
				}
			}
		}
	}
}
