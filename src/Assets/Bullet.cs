/*
 * Moves a bullet in a straight line from just in front of its weapon toward a point 200 units
 * ahead, expressed in the local space of a given parent. Init must run first: it records the start
 * and end poses, attaches a BulletColliderListen unless told not to, and reads the collider depth.
 * FixedUpdate then steps the bullet, capping each step at that depth. LateUpdate destroys it after
 * 180 frames or once it reaches the target z, and collider listeners halt it by setting IsStop.
 */
using UnityEngine;

namespace Assets
{
	public class Bullet : MonoBehaviour
	{
		/// <summary>
		/// Per-weapon placement relative to the weapon: x and z apply to both the start and end
		/// points, fromY is the start height and endY the end height.
		/// </summary>
		public class BulletOffset
		{
			public float x = 0f;

			public float fromY = 0f;

			public float endY = 0f;

			public float z = 0f;

			public BulletOffset(float x, float fromY, float endY, float z)
			{
				this.x = x;
				this.fromY = fromY;
				this.endY = endY;
				this.z = z;
			}
		}

		private Vector3 targetPos = Vector3.zero;

		private Vector3 targetRota = Vector3.zero;

		private Vector3 fromPos = Vector3.zero;

		private Vector3 fromRota = Vector3.zero;

		private Vector3 diffPos = Vector3.zero;

		private Vector3 diffRota = Vector3.zero;

		private float needTime = 0.3f;

		private Weapon weapon;

		private float boxWidth = 0f;

		public bool IsStop = false;

		private int updateTime = 0;

		public Weapon Weapon => weapon;

		public void Init(Transform parent, Weapon weapon, float dur = 0.3f, bool isNotAddColliderListen = false)
		{
			// The duration is doubled before use, so the default 0.3 gives a 0.6-second flight.
			dur *= 2f;
			this.weapon = weapon;
			needTime = dur;
			BulletOffset bulletOffset = Weapon.TryFindValueWithDic(Weapon.TRUE_BULLET_OFFSETS, weapon.Id, new BulletOffset(0.06f, 0.05f, 9f, 1.1f));
			base.transform.SetParent(weapon.transform);
			// Each pose is built in the weapon's local space and then reparented, which keeps the
			// world pose but re-expresses it in the parent's local space, so diffPos and diffRota
			// describe motion relative to the parent.
			base.transform.localPosition = new Vector3(0f + bulletOffset.x, 0f + bulletOffset.endY, 200f + bulletOffset.z);
			base.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			base.transform.SetParent(parent);
			targetPos = base.transform.localPosition;
			targetRota = base.transform.localEulerAngles;
			base.transform.SetParent(weapon.transform);
			base.transform.localPosition = new Vector3(0f + bulletOffset.x, 0f + bulletOffset.fromY, 0f + bulletOffset.z);
			base.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			base.transform.SetParent(parent);
			fromPos = base.transform.localPosition;
			fromRota = base.transform.localEulerAngles;
			diffPos = targetPos - fromPos;
			diffRota = targetRota - fromRota;
			if (!isNotAddColliderListen)
			{
				BulletColliderListen bulletColliderListen = base.transform.gameObject.AddComponent<BulletColliderListen>();
				bulletColliderListen.Root = this;
				bulletColliderListen.FromWeapon = weapon;
				if (Weapon.BOOM_BULLET_IDS.Contains(weapon.Id) || Weapon.WAIT_BOOM_BULLET_IDS.Contains(weapon.Id))
				{
					bulletColliderListen.Type = BulletColliderListen.Mode.RPG;
				}
				else if (weapon.Id == "1107")
				{
					bulletColliderListen.Type = BulletColliderListen.Mode.THROUGH;
				}
			}
			if (Weapon.WAIT_BOOM_BULLET_IDS.Contains(weapon.Id))
			{
				base.transform.gameObject.GetComponentInChildren<BulletWaitColliderListen>().Root = this;
			}
			// Requires a BoxCollider on the bullet; its z size caps each movement step.
			boxWidth = base.transform.GetComponent<BoxCollider>().size.z;
		}

		private void FixedUpdate()
		{
			if (!IsStop)
			{
				Vector3 posStep = diffPos * (Time.deltaTime / needTime);
				Vector3 rotaStep = diffRota * (Time.deltaTime / needTime);
				// Example: a diffPos.z of 200 with needTime 0.6 and a 0.02 s step gives a z step
				// of about 6.7; with a depth of 1, stepScale is 6.7 and the step shrinks to one
				// collider depth. Rotation is scaled by the same factor so it stays in sync with
				// position.
				float stepScale = Mathf.Abs(posStep.z / boxWidth);
				if (stepScale > 1f)
				{
					posStep /= stepScale;
					rotaStep /= stepScale;
				}
				base.transform.localPosition += posStep;
				base.transform.localEulerAngles += rotaStep;
			}
		}

		private void LateUpdate()
		{
			// Wait-boom bullets never age here, so only the position check removes them.
			if (!Weapon.WAIT_BOOM_BULLET_IDS.Contains(weapon.Id))
			{
				updateTime++;
			}
			if (updateTime > 180 || base.transform.localPosition.z <= targetPos.z)
			{
				Object.Destroy(base.transform.gameObject);
			}
		}
	}
}
