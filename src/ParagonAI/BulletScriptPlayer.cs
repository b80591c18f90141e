/*
 * Moves a bullet forward each physics step with a box cast that covers that step's travel. On a
 * hit it snaps to the contact point, sends Damage with the equipped weapon's gun number, spawns a
 * hit or miss effect and deactivates. A coroutine started on enable deactivates it after
 * maxLifeTime if nothing is hit.
 */
using System.Collections;
using UnityEngine;


namespace ParagonAI
{
	public class BulletScriptPlayer : MonoBehaviour
	{
		public LayerMask layerMask;
		public GameObject hitEffect;
		public GameObject missEffect;
		public float speed = 1000f;
		public float maxLifeTime = 3f;
		public float damage = 16f;
		public float bulletForce = 100f;
		public float hitEffectDestroyTime = 1f;
		public string hitEffectTag = "HitBox";
		public float missEffectDestroyTime = 1f;
		public float timeToDestroyAfterHitting = .5f;
		/// <summary>
		/// A quarter per axis gives a cast box 0.5 units on each side.
		/// </summary>
		Vector3 halfExtents = Vector3.one / 4;
		public float homingTrackingSpeed = 3f;
		public float minDistToDetonate = .5f;

		RaycastHit hit;

		Transform myTransform;
		Quaternion targetRotation;
		Transform target;
		float minDistToDetonateSqr;

		void Awake()
		{
			myTransform = transform;
			Move();
		}

		void OnEnable()
		{
			StartCoroutine(SetTimeToDestroy());
		}

		void OnDisable()
		{
			StopAllCoroutines();
		}

		IEnumerator SetTimeToDestroy()
		{
			// An effect appears here only when a target is set; otherwise the bullet just
			// vanishes.
			yield return new WaitForSeconds(maxLifeTime);
			if (target)
				Instantiate(hitEffect, myTransform.position, myTransform.rotation);
			StopAllCoroutines();
			gameObject.SetActive(false);
		}

		IEnumerator ApplyDamage()
		{
			// Receivers without a Damage method are skipped without error.
			object[] paramsToSend = { damage, (MissionEnums.SecondaryParam)(GameController.Instance.weaponController.GetEquippedWeapon().weaponDetails.gunNumber) };
			hit.collider.SendMessage("Damage", paramsToSend, SendMessageOptions.DontRequireReceiver);

			// Only objects with the hit tag get the hit effect; anything else gets the miss
			// effect, nudged 0.01 along the normal and facing out of the surface.
			if (hit.transform.tag == hitEffectTag && hitEffect)
			{
				GameObject _GO = Instantiate(hitEffect, hit.point, myTransform.rotation);
				Destroy(_GO, hitEffectDestroyTime);
			}
			else
			{
				if (missEffect)
				{
					GameObject _GO = Instantiate(missEffect, hit.point + (hit.normal * 0.01f), Quaternion.LookRotation(hit.normal));
					Destroy(_GO, missEffectDestroyTime);
				}
			}
			gameObject.SetActive(false);
			yield return null;
			StopAllCoroutines();
		}

		void FixedUpdate()
		{
			Move();
		}

		void Move()
		{
			// The cast covers this step's travel, so a fast bullet cannot pass a target between steps.
			if (Physics.BoxCast(transform.position, halfExtents, myTransform.forward, out hit, transform.rotation, Time.deltaTime * speed, layerMask.value))
			{
				myTransform.position = hit.point;
				StartCoroutine(ApplyDamage());
			}
			else
			{
				transform.Translate(Vector3.forward * Time.deltaTime * speed);
			}
		}

		public void SetDistToDetonate(float x)
		{
			minDistToDetonateSqr = x * x;
		}
	}
}
