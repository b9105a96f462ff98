/*
 * Stops the attached Bullet when a physics collision hits an object named exactly Ground.
 */
using UnityEngine;

namespace Assets
{
	internal class BulletWaitColliderListen : MonoBehaviour
	{
		public Bullet Root;

		private void OnCollisionEnter(Collision collision)
		{
			if (collision.transform.name == "Ground" && !Root.IsStop)
			{
				Root.IsStop = true;
			}
		}
	}
}
