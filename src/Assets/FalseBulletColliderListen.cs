/*
 * Shows the weapon's scene hit effect once, on the first trigger with an object named Ground.
 */
using UnityEngine;

namespace Assets
{
	internal class FalseBulletColliderListen : MonoBehaviour
	{
		private bool isShowed = false;

		public Weapon FromWeapon;

		private void OnTriggerEnter(Collider collider)
		{
			if (!isShowed && collider.transform.name == "Ground")
			{
				FromWeapon.ShowHitSceneEffect(base.transform);
				isShowed = true;
			}
		}
	}
}
