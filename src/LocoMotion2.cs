/*
 * Drives a player character from two on-screen joysticks: the move stick turns the player and
 * walks its Rigidbody, or steers the boat when on one, and the shoot stick points a separate aim
 * transform and fires on release. The constructor must run before anything else, because it caches
 * the Animator, the parameter hashes, the Rigidbody, the AutoEnemy and the aim, which is the
 * second child of the player's parent. After each walk or boat step the aim is moved back onto the
 * player at chest height. JoystickUp picks a yaw from the dragged aim, the closest enemy or the
 * player's own facing, then turns the player, passing Shoot as the callback of that turn.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;

public class LocoMotion2 : IWeaponHandler
{

	#region Variables
	public bool isShooting;

	public bool isAutoAiming;

	public bool isReloading;

	public Transform target;

	public float rotAngle;

	Animator animator;

	#region Animations

	int idleHash;

	int forwardsMoveHash;

	int sidewaysMoveHash;

	int shootHash;
	#endregion

	AutoEnemy autoEnemy;

	#region Transforms
	Transform player;

	Transform aim;

	Transform chest;
	#endregion

	#region Components

	Rigidbody rigid;

	#endregion

	#region Parameters
	float moveMagnitude;

	float shootMagnitude;

	Vector3 lastPosition;
	#endregion

	bool isGrounded;

	#region Bools
	public bool dragged;

	#endregion

	#endregion

	#region UnityMethods
	public LocoMotion2(Transform playerTransform)
	{
		animator = playerTransform.GetComponent<Animator>();

		idleHash = Animator.StringToHash("Idle");

		forwardsMoveHash = Animator.StringToHash("Forwards");

		sidewaysMoveHash = Animator.StringToHash("Horizontal");

		shootHash = Animator.StringToHash("Shoot");

		player = playerTransform;

		// The aim is found by position in the hierarchy, so the player's parent needs at least two
		// children, and its second child must itself have a child (the reticle used by Aim and as
		// a target).
		aim = playerTransform.parent.GetChild(1).transform;

		aim.position = player.position;

		rigid = player.GetComponent<Rigidbody>();

		autoEnemy = player.GetComponentInChildren<AutoEnemy>();

		lastPosition = player.position;

		// Only the height comes from the chest bone, so the aim starts level with the chest,
		// directly over the player's feet.
		lastPosition.y = animator.GetBoneTransform(HumanBodyBones.Chest).position.y;

		aim.position = lastPosition;

		// MoveAim keeps the aim at chest height.
		chest = animator.GetBoneTransform(HumanBodyBones.Chest);
	}


	#endregion

	#region DemonMethods

	/// <summary>
	/// Pressing MOVE clears the idle flag. Pressing SHOOT clears dragged, so a release with no drag
	/// falls through to auto-targeting in JoystickUp.
	/// </summary>
	public void JoystickDown(JoystickController.JoystickType type)
	{

		switch (type)
		{
			case JoystickController.JoystickType.MOVE:
				animator.SetBool(idleHash, false);

				if (GameController.Instance.isTutorial)
				{
					UnityEngine.Object.FindObjectOfType<DialogHandler>().OnMoveJoystick(true);
				}

				break;

			case JoystickController.JoystickType.SHOOT:
				dragged = false;
				isAutoAiming = false;
				break;
			
			default:
				break;
		}

	}

	public void Move(Vector3 joystickPos)
	{
		// Scaling by 10 and clamping to 1.2 makes small stick offsets reach full speed: (0.05, 0,
		// 0) becomes (0.5, 0, 0) and stays, while (0.2, 0, 0) becomes (2, 0, 0) and is clamped to
		// (1.2, 0, 0).
		joystickPos = Vector3.ClampMagnitude(joystickPos *10, 1.2f);

		// The move stick only turns the player while no shot is pending, or during a reload, so an
		// aimed shot keeps its facing.
		if (!isShooting || isReloading)
		{
			player.Rotate(Mathf.Atan2(joystickPos.x, joystickPos.z), 100);
		}

		// The boat branch is skipped in the tutorial even if the player is flagged as on a boat.
		if (!GameController.Instance.isTutorial && GameManager.Instance._Player.isOnBoat)
		{
			SurfBoat(joystickPos);
		}

		else

		{
			CheckGroundStatus();

			if (isGrounded)
			{
				Walk(joystickPos);
			}

			else

			{
				// When airborne, horizontal velocity is kept and vertical velocity is forced to
				// -4, so the player falls at a steady rate instead of accelerating.
				rigid.velocity = new Vector3(rigid.velocity.x, -4, rigid.velocity.z);
			}

		}
		
	}

	/// <summary>
	/// Magnitudes under 0.25 are a dead zone and change nothing, not even dragged.
	/// </summary>
	public void Aim(Vector3 joystickPos)
	{
		shootMagnitude = Vector3.Magnitude(joystickPos);

		if (shootMagnitude < 0.25f)
		{
			return;
		}

		// DOScale tweens the reticle up to full size over 0.3 s to show a manual aim is active.
		aim.GetChild(0).DOScale(1, 0.3f);
		aim.Rotate(Mathf.Atan2(joystickPos.x, joystickPos.z), 20);
		dragged = true;
	}

	public void JoystickUp(JoystickController.JoystickType type)
	{
		switch (type)
		{
			case JoystickController.JoystickType.MOVE:

				Idle();

				if (GameController.Instance.isTutorial)
				{
					UnityEngine.Object.FindObjectOfType<DialogHandler>().OnMoveJoystick(false);
				}
				break;

			case JoystickController.JoystickType.SHOOT:

				// A SHOOT release while a shot is still pending only plays the empty-gun sound.
				if (isShooting)
				{
					AudioManager.instance.PlaySound("GunEmpty");
					return;
				}

				if (dragged)
				{
					// Euler angles are in degrees, and the Rotate overload used here takes
					// radians, the same unit as Atan2 in Move.
					rotAngle = aim.eulerAngles.y * Mathf.Deg2Rad;
					target = aim.GetChild(0);
				}

				else if (autoEnemy.SelectClosestEnemy())
				{
					isAutoAiming = true;

					target = autoEnemy.SelectClosestEnemy();

					// LookRotation from the player to the enemy gives the yaw that faces it,
					// converted to radians to match the other branches.
					rotAngle = (Quaternion.LookRotation(target.position - player.position).eulerAngles.y) * Mathf.Deg2Rad;

					aim.Rotate(rotAngle, 0.1f, null);
				}

				else


				{
					target = aim.GetChild(0);
					rotAngle = player.eulerAngles.y * Mathf.Deg2Rad;
					aim.Rotate(rotAngle, 0.1f, null);
				}


				// These flags are set before the turn starts, so a second release during the 0.4 s
				// turn hits the empty-gun branch above.
				isShooting = true;
				player.GetComponent<PlayerController>().Firing = true;
				player.GetComponent<PlayerController>().totalBullets = 2;
				player.Rotate(rotAngle, 0.4f, Shoot);

				break;

			default:
				break;


		}

	}

	void Walk(Vector3 joystick)
	{
		// Forward is clamped to 0.8–1, so any movement plays at least 80% forward blend, even when
		// walking backwards relative to facing.
		animator.SetFloat(forwardsMoveHash, Mathf.Clamp(Vector3.Dot(player.forward, joystick), 0.8f, 1f), 0.1f, Time.fixedDeltaTime);

		// The sideways dot product lies within ±1.2 after the clamp in Move, so rounding picks -1,
		// 0 or 1: a full strafe or none.
		animator.SetFloat(sidewaysMoveHash, Mathf.Round(Vector3.Dot(player.right, joystick)), 0.1f, Time.fixedDeltaTime);

		// Multiplying by 4 gives the walk speed and a vertical push of -0.4 to keep the body
		// pressed to the ground. For (0.5, 0, 0) the velocity is (2, -0.4, 0).
		rigid.velocity = new Vector3(joystick.x, -0.1f, joystick.z) * 4;

		MoveAim();

		// Land travel progress grows by 1 per grounded Move call, whatever distance was covered.
		GameController.Instance.missionController.UpdateMission(OMission.GetMission(OMissionData.GetMissionData(MissionEnums.MissionTypes.Travel, MissionEnums.PrimaryParam.Distance, MissionEnums.SecondaryParam.Any,
		MissionEnums.Territory.Land)),1f);
	}

	void SurfBoat(Vector3 joystick)
	{
		rigid.velocity = new Vector3(joystick.x, -0.1f, joystick.z) * 4;

		MoveAim();

		BoatController2.Instance.MoveBoat(joystick);
	}

	void CheckGroundStatus()
	{

		// The ray starts 0.1 above the pivot and reaches 0.3 down, so ground within 0.2 below the
		// feet counts as grounded.
		if (Physics.Raycast(player.position + Vector3.up * 0.1f, Vector3.down, out RaycastHit hit, 0.3f))
		{
			
			isGrounded = true;
		}

		else

		{
			isGrounded = false;
		}
	}

	void MoveAim()
	{
		lastPosition = player.position;

		lastPosition.y = chest.position.y;

		aim.position = lastPosition;
	}

	public void Idle()
	{
		// Horizontal motion stops but vertical velocity is kept, so a player in the air keeps
		// falling.
		rigid.velocity = new Vector3(0, rigid.velocity.y, 0);
		animator.SetBool(idleHash, true);
		animator.SetFloat(forwardsMoveHash, 0);
		animator.SetFloat(sidewaysMoveHash, 0);
	}

	

	public void EnemyKilled()
	{
		target = aim.GetChild(0);
	}

	/// <summary>
	/// Swaps in the weapon's override controller and replaces its "Shoot" clip with the fire
	/// animation of the weapon's current upgrade level. The level must be a valid index into
	/// weaponUpgrades.
	/// </summary>
	private void ChangeGun(Weapon _equippedWeapon)
	{
		AnimatorOverrideController overrideController = _equippedWeapon.weaponDetails.controller;

		animator.runtimeAnimatorController = overrideController;

		overrideController["Shoot"] = _equippedWeapon.weaponDetails.weaponUpgrades[_equippedWeapon.weaponInfo.weaponLevel].fireAnimation;
	}

	public void SetTarget()
	{
		aim.Rotate(rotAngle, 0.1f, null);
	}

	public void Shoot()
	{
		animator.SetTrigger(shootHash);
	}

	public void Power()
	{
		PowerUp.CastEarthquake(animator.GetBoneTransform(HumanBodyBones.Chest).position, player);
	}

	public void OnWeaponEquipped(Weapon equipped)
	{
		ChangeGun(equipped);
	}

	public void OnWeaponsInitialized(Weapon equipped)
	{
		
	}

	public void OnWeaponSwitched(Weapon switchedWeapon)
	{
	}
	#endregion

}
