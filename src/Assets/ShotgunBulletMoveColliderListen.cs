/*
 * On an enemy trigger, the moving shotgun projectile loads a ShotgunBox prefab, hands it the
 * weapon, attaches it at the hit collider's origin and destroys itself; any thrown items it
 * touches are hurt.
 */
using UnityEngine;

namespace Assets
{
	internal class ShotgunBulletMoveColliderListen : MonoBehaviour
	{
		public Weapon FromWeapon;

		private void OnTriggerEnter(Collider collider)
		{
			if (ColliderTest.IsEnemyCollider(collider))
			{
				GameObject shotgunBox = (GameObject)Object.Instantiate(Resources.Load("weapons/WeaponHelper/ShotgunBox"));
				shotgunBox.GetComponent<ShotgunBulletColliderListen>().FromWeapon = FromWeapon;
				shotgunBox.transform.parent = collider.transform;
				shotgunBox.transform.localPosition = Vector3.zero;
				Object.Destroy(base.gameObject);
			}
			if (collider.tag == "ZombieThrowItem")
			{
				collider.GetComponent<ZombieThrowItemControl>().Hurt();
			}
		}
	}
}
