/*
 * Moves and aims the player from the joystick pair, using a PlayerController state (IDLE, WALKING,
 * SHOOTING, SHOOT_WALKING) to choose animations. Start caches the closest enemy when the shoot
 * stick is pressed. Move runs each physics step to walk, turn and report travel distance. Stop
 * ends a stick gesture and, for the shoot stick, calls ShootBullet. ShootBullet turns the player
 * toward the cached enemy or the dragged aim with a DOTween rotation and triggers a fire, reload
 * or stand-fire animation depending on the state. Fall recovery, power casting and weapon
 * equipping share a "Gun" animator integer. Coroutines raise it to the current gun, then drop it
 * back to 0 after a delay.
 */
using DG.Tweening;
using EZCameraShake;
using System;
using System.Collections;
using UnityEngine;
using static PowerUp;

public class Locomotion: IWeaponHandler
{
    Transform playerTransform;

    public bool canShoot = true;

    Transform aim;

    Animator animator;

    Rigidbody rigid;

    PlayerController playerController;

    Quaternion boatRotationOffset;

    Quaternion fallRotation;

    public bool alreadyShooting;

    public bool dragged;

    public Vector3 boatPosOffset;

    Vector3 angleOffset = Vector3.zero;

    AutoEnemy autoEnemy;

    #region animations

    int currentAngleHash;

    int engagingHash;

    int jumpingHash;

    int fireHash;

    int forwardsMoveHash;

    int sidewaysMoveHash;

    int reloadHash;

    int fireStandHash;

    int gunSelectHash;

    int fallHash;

    int waterDieHash;
    #endregion

    public Transform Boat { get; set; }

    /// <summary>
    /// A 0.0015 s wait is shorter than a frame, so each yield on it lasts about one frame.
    /// </summary>
    WaitForSeconds waitTime;

    bool setHashes;

    public bool recovered = true;

    bool isGrounded;

    float heading;

    public Transform extraParent;

    float walkSpeed;

    public bool walkEnabled;

    float distanceTravelled;

    Vector3 lastPosition;

    Vector3 aimPosition;

    Transform enemyInRange;

    public Locomotion(Transform _playerTransform, Transform aimTransform)
    {
        playerTransform = _playerTransform;
        aim = aimTransform;
        animator = _playerTransform.GetComponent<Animator>();
        rigid = _playerTransform.GetComponent<Rigidbody>();
        playerController = _playerTransform.GetComponent<PlayerController>();
        autoEnemy = playerTransform.GetComponentInChildren<AutoEnemy>();
        engagingHash = Animator.StringToHash("Engaging");
        jumpingHash = Animator.StringToHash("Jumping");
        fireHash = Animator.StringToHash("Fire");
        reloadHash = Animator.StringToHash("Reloading");
        sidewaysMoveHash = Animator.StringToHash("Horizontal");
        forwardsMoveHash = Animator.StringToHash("Forwards");
        fireStandHash = Animator.StringToHash("FireStand");
        gunSelectHash = Animator.StringToHash("Gun");
        fallHash = Animator.StringToHash("Fall");
        waterDieHash = Animator.StringToHash("WaterDie");
        setHashes = true;
        waitTime = new WaitForSeconds(0.0015f);
        walkSpeed = 4f;
        walkEnabled = true;
        // The reticle starts at 0.4 scale. Shoot grows it to 1 while dragging and shrinks it back
        // to 0.4 when released.
        aim.GetChild(0).DOScale(0.4f, 0.5f);
        lastPosition = playerTransform.position;
        aimPosition = lastPosition;
        aimPosition.y = animator.GetBoneTransform(HumanBodyBones.Chest).position.y;
        aim.position = aimPosition;
    }

    public void ReShoot(string stateName)
    {
      
    }

    public void Move(Vector3 joystickPos)
    {

        // Outside the tutorial, while DisableMovement is set, the player may only turn. Movement
        // resumes through RecoverFall once nothing on the Enemy layer is within 2.5 units ahead at
        // half-body height.
        if (!playerController.isTutorial)
        {
            if (GameManager.Instance.DisableMovement)
            {
                heading = Mathf.Atan2(joystickPos.x, joystickPos.z);
                playerTransform.rotation = Quaternion.Lerp(playerTransform.rotation, Quaternion.Euler(new Vector3(0f, heading * Mathf.Rad2Deg, 0f)), Time.deltaTime * 100);

                if (Physics.Raycast(playerTransform.position + Vector3.up * 0.5f, playerTransform.forward, 2.5f, LayerMask.GetMask("Enemy")))
                {
                    recovered = false;
                    return;
                }
                else

                {
                    recovered = true;
                    
                    RecoverFall();

                }
            } 
        }

        // Layer 1 is checked by name, so being in the "Falling" state also triggers recovery,
        // whether or not DisableMovement was set.
        if (animator.GetCurrentAnimatorStateInfo(1).IsName("Falling"))

        {
            RecoverFall();

        }

        CheckGroundStatus();

        // Airborne calls force a -4 fall speed and return before the distance bookkeeping, so
        // lastPosition stays put until the player lands and moves again.
        if (!isGrounded)
        {
            rigid.velocity = new Vector3(rigid.velocity.x, -4, rigid.velocity.z);
         
            return;
        }

        float mag = Vector3.Magnitude(joystickPos);

        // Dead zone: below 0.25 the walk blend values are eased to 0 over 0.2 s and the player is
        // not moved.
        if (mag < 0.25f)
        {
            animator.SetFloat(forwardsMoveHash, 0f, 0.2f, Time.fixedDeltaTime);
            animator.SetFloat(sidewaysMoveHash, 0f, 0.2f, Time.fixedDeltaTime);
            return;
        }

        joystickPos = joystickPos * 10.0f;

        joystickPos = Vector3.ClampMagnitude(joystickPos, 1.2f);

        // While shoot-walking the player strafes without turning, so facing stays on the aim. Only
        // the blend parameters follow the stick.
        if (playerController.state.CurrentState == PlayerState.State.SHOOT_WALKING)
        {
            SetAnimatorForWalk(joystickPos);
          
        }

        else
        {
            heading = Mathf.Atan2(joystickPos.x, joystickPos.z);
            SetAnimatorForWalk(joystickPos);
            // Quaternion.Lerp clamps t to 1, and deltaTime * 100 reaches 1 at 100 fps or lower, so
            // in practice the player turns to the heading at once.
            playerTransform.rotation = Quaternion.Lerp(playerTransform.rotation, Quaternion.Euler(new Vector3(0f, heading * Mathf.Rad2Deg, 0f)), Time.deltaTime * 100f);

            if (extraParent)
            {
                extraParent.rotation = Quaternion.Lerp(extraParent.rotation, Quaternion.Euler(new Vector3(0f, heading * Mathf.Rad2Deg, 0f)), Time.deltaTime * 100f);
            }
           
            if (playerController.isOnBoat)
            {
                boatRotationOffset = Quaternion.Euler(new Vector3(0, -90, 0));
            }
        }

        // Applied in both states. With walkSpeed 4 a clamped input of (1.2, 0, 0) gives (4.8,
        // -0.4, 0).
        rigid.velocity = new Vector3(joystickPos.x, -0.1f, joystickPos.z) * walkSpeed;

        if (extraParent)
        {
            extraParent.position = playerTransform.position;
        }

        // The step is measured from where the previous full moving call ended, so it counts real
        // displacement, including any push from collisions.
        float step = Vector3.Distance(playerTransform.position, lastPosition);
        distanceTravelled += step;

        if (!playerController.isTutorial && !GameManager.Instance.debug)
        {
            // Each moving call adds the measured distance to the Travel mission. Water or Land is
            // picked by isOnBoat.
            GameController.Instance.missionController.UpdateMission(OMission.GetMission(OMissionData.GetMissionData(MissionEnums.MissionTypes.Travel, MissionEnums.PrimaryParam.Distance, MissionEnums.SecondaryParam.Any,
               playerController.isOnBoat ? MissionEnums.Territory.Water : MissionEnums.Territory.Land)), step);

        }

        lastPosition = playerTransform.position;
        aimPosition = lastPosition;
        aimPosition.y = animator.GetBoneTransform(HumanBodyBones.Chest).position.y;
        aim.position = aimPosition;
    }

    void SetAnimatorForWalk(Vector3 _joystickPos)
    {
        // When walkEnabled is false both blend values are driven to 0, so the walk animation stops
        // while Move still sets the velocity.
        animator.SetFloat(forwardsMoveHash, Mathf.Clamp(Vector3.Dot(playerTransform.forward, _joystickPos), 0.8f, 1f) * (walkEnabled ? 1 : 0), 0.1f, Time.fixedDeltaTime);

        animator.SetFloat(sidewaysMoveHash, Mathf.Round(Vector3.Dot(playerTransform.right, _joystickPos)) * (walkEnabled ? 1 : 0), 0.1f, Time.fixedDeltaTime);
    }

    /// <summary>
    /// Unlike Move, this call keeps the raw stick vector. Only its direction sets the aim yaw, and
    /// the 0.25 threshold decides whether it counts as a drag.
    /// </summary>
    public void Shoot(Vector3 joystickPos)
    {

        float mag = Vector3.Magnitude(joystickPos);

        if (mag < 0.25f)
        {
            dragged = false;
            aim.GetChild(0).DOScale(0.4f, 0.5f);
            return;
        }
        dragged = true;
        heading = Mathf.Atan2(joystickPos.x, joystickPos.z);
        aim.rotation = Quaternion.Euler(new Vector3(0f, heading * Mathf.Rad2Deg, 0f));
        aim.GetChild(0).DOScale(1f, 0.3f);
        aim.rotation = Quaternion.Lerp(aim.rotation, Quaternion.Euler(new Vector3(0f, heading * Mathf.Rad2Deg, 0f)), Time.deltaTime * 20f);
    }

    public void Jump(Vector3 force)
    {
        // Existing velocity is cleared and root motion turned off, so the impulse alone sets the
        // jump arc and the animation cannot override it.
        rigid.velocity = Vector3.zero;
        
        animator.applyRootMotion = false;

        rigid.AddForce(force, ForceMode.Impulse);

        animator.SetTrigger(jumpingHash);
    }

    public void Start(JoystickController.JoystickType joystickType)
    {
       
        if(joystickType == JoystickController.JoystickType.SHOOT)
        {
            // The target is fixed when the shoot stick is pressed. ShootBullet uses this cached
            // enemy on release even if a closer one has appeared since.
            enemyInRange = autoEnemy.SelectClosestEnemy();
        }

        if (joystickType == JoystickController.JoystickType.MOVE)
        {
            if (playerController.isTutorial)
            {
                UnityEngine.Object.FindObjectOfType<DialogHandler>().OnMoveJoystick(true);
            }
        }

    }

    public void Stop(JoystickController.JoystickType joystickType, MonoBehaviour invoker)
    {
        Debug.Log("Old code");
        // Velocity is zeroed on the release of either stick.
        rigid.velocity = Vector3.zero;

        if (joystickType == JoystickController.JoystickType.MOVE)
        {
            RecoverFall();
            invoker.StartCoroutine(BacktoIdle());
           
            if (playerController.isTutorial)
            {
                UnityEngine.Object.FindObjectOfType<DialogHandler>().OnMoveJoystick(false);
            }
        }

        if (joystickType == JoystickController.JoystickType.SHOOT && canShoot)
        {
            var playerCon = GameObject.FindObjectOfType<PlayerController>();
            // Outside the tutorial this clears canShoot, so later SHOOT releases skip ShootBullet
            // until canShoot is set true again.
            if (!playerCon.isTutorial) { canShoot = false; }
       
            ShootBullet();
        }
    }

    void ShootBullet()
    {
        // Auto-aim is used only when the stick was not dragged past the dead zone and an enemy was
        // found at press time. Otherwise the shot follows the aim's rotation.
        if (!dragged && enemyInRange)
        {
            playerController.SetTarget(enemyInRange);

            Vector3 toEnemy = enemyInRange.position - playerTransform.position;


            angleOffset = playerTransform.localEulerAngles;

            // The 0.1 s turn toward the enemy must finish before the animation fires. The aim is
            // then copied from the player so the reticle points at the target.
            playerTransform.DORotateQuaternion(Quaternion.LookRotation(toEnemy, Vector3.up), 0.1f).OnComplete(() => {

                aim.rotation = playerTransform.rotation;

                // SHOOTING fires the standing animation. SHOOT_WALKING fires Fire, or Reloading if
                // alreadyShooting is set. Any other state triggers nothing.
                if (playerController.state.CurrentState == PlayerState.State.SHOOTING)
                {
                    animator.SetTrigger(fireStandHash);
                }
                else if (playerController.state.CurrentState == PlayerState.State.SHOOT_WALKING)
                {
                    if (alreadyShooting)
                    {
                        animator.SetTrigger(reloadHash);
                    }
                    else
                    {
                        animator.SetTrigger(fireHash);
                    }

                }

                else { }

                alreadyShooting = false;
            });
           
        }

        else
        {
            playerController.SetTarget(null);

            // Multiplying by the inverse gives the rotation between player and aim. If its Euler
            // angles are under 1 in magnitude, they are treated as aligned and the shot fires
            // without turning.
            if ((playerTransform.rotation * Quaternion.Inverse(aim.rotation)).eulerAngles.magnitude < 1)
            {
                if (playerController.state.CurrentState == PlayerState.State.SHOOTING)
                {

                    animator.SetTrigger(fireStandHash);

                }

                else if (playerController.state.CurrentState == PlayerState.State.SHOOT_WALKING)
                {
                    if (alreadyShooting)
                    {
                        animator.SetTrigger(reloadHash);
                    }
                    else
                    {
                        animator.SetTrigger(fireHash);

                    }
                    alreadyShooting = false;

                }

                else { }
                return;
            }
            else

            {
                // Not aligned: the player tweens to the aim's rotation over 0.1 s and picks the
                // animation when the turn completes.
                playerTransform.DORotate(aim.rotation.eulerAngles, 0.1f).OnComplete(() => {
                    if (playerController.state.CurrentState == PlayerState.State.SHOOTING)
                    {
                        animator.SetTrigger(fireStandHash);

                    }
                    else if (playerController.state.CurrentState == PlayerState.State.SHOOT_WALKING)
                    {
                        if (alreadyShooting)
                        {
                            animator.SetTrigger(reloadHash);
                        }
                        else
                        {
                            animator.SetTrigger(fireHash);

                        }

                    }
                    else { }

                    alreadyShooting = false;
                });

            }

        }

    }

    IEnumerator RotateToShoot()
    {
        // All 20 lerps run in the same frame before the first yield. The snap after the wait sets
        // the final rotation and then triggers Fire.
        for (int k = 0; k < 20; k++)
        {

            playerTransform.rotation = Quaternion.Lerp(playerTransform.rotation, aim.rotation, Time.deltaTime * 10f);

        }
        yield return waitTime;
        playerTransform.rotation = aim.rotation;

        animator.SetTrigger(fireHash);


    }

    public IEnumerator BacktoIdle()
    {
        
        // Twenty steps of about one frame each, damping both blend values toward 0 with a fixed
        // 0.1 delta, then a hard set to 0 so nothing is left partly blended.
        for (int i = 0; i < 20; i++)
        {
            animator.SetFloat(forwardsMoveHash, 0f, 0.2f, 0.1f);

            animator.SetFloat(sidewaysMoveHash, 0f, 0.2f, 0.1f);

            yield return waitTime;

        }
        animator.SetFloat(forwardsMoveHash, 0f);
        animator.SetFloat(sidewaysMoveHash, 0f);
    }

    public void RecoverFall()
    {
        // Does nothing in the tutorial or when movement is not disabled, so repeated calls from
        // Move and Stop are harmless.
        if (!playerController.isTutorial)
        {
            if (GameManager.Instance.DisableMovement)
            {
                GameManager.Instance.DisableMovement = false;
                animator.SetInteger(gunSelectHash, GameController.Instance.currentGun);

                // The coroutine runs on GameManager because this class is not a MonoBehaviour and
                // cannot run one itself.
                GameManager.Instance.StartCoroutine(ResetAnim());
            } 
        }
        
    }

    public void Falling(MonoBehaviour invoker)
    {
        animator.SetTrigger(fallHash);
        invoker.StartCoroutine(BacktoIdle());

        // The facing at the moment of the fall is saved in fallRotation.
        fallRotation = playerTransform.rotation;
    }

    public void FallDeath()
    {
        animator.SetTrigger(waterDieHash);
    }

   
    /// <summary>
    /// The effect spawns 0.25 above the chest bone and 0.5 in front of the player, with world
    /// rotation.
    /// </summary>
    public void Power()
    {
        Vector3 pos = animator.GetBoneTransform(HumanBodyBones.Chest).position;

        pos.y += 0.25f;

        pos += playerTransform.forward * 0.5f;
        GameObject powerEffect = GameObject.Instantiate(GameManager.Instance.stats.playerPowerEffect, pos, Quaternion.identity);

        CameraShaker.Instance.ShakeOnce(4f, 4f, 0.1f, 1f);

        GameManager.Instance.StartCoroutine(RecoverPower());
    }

    /// <summary>
    /// Timeline: after 1 s the current gun is selected and the right index and thumb bones are made
    /// active. After another 1 s the Gun integer returns to 0 and the Use/Power mission gains 1.
    /// </summary>
    public IEnumerator RecoverPower()
    {
        yield return new WaitForSeconds(1f);
        animator.SetInteger(gunSelectHash, GameController.Instance.currentGun);
        animator.GetBoneTransform(HumanBodyBones.RightIndexProximal).gameObject.SetActive(true);
        animator.GetBoneTransform(HumanBodyBones.RightThumbProximal).gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        animator.SetInteger(gunSelectHash, 0);
        GameController.Instance.missionController.UpdateMission(OMission.GetMission(OMissionData.GetMissionData(MissionEnums.MissionTypes.Use,
          MissionEnums.PrimaryParam.Power, MissionEnums.SecondaryParam.Any, MissionEnums.Territory.Land)), 1f);

    }

    void CheckGroundStatus()
    {

        // Same probe as in LocoMotion2: ground within 0.2 below the feet counts as grounded.
        if (Physics.Raycast(playerTransform.position + Vector3.up * 0.1f, Vector3.down, out RaycastHit hit, 0.3f))
        {

            isGrounded = true;
        }

        else

        {
            isGrounded = false;
        }
    }

    public void StopShoot()
    {
        // Only an active shot is ended. A SHOOTING player returns to IDLE, and any other state
        // becomes WALKING.
        if (alreadyShooting)
        {
            if(playerController.state.CurrentState == PlayerState.State.SHOOTING)
            {
                playerController.state.CurrentState = PlayerState.State.IDLE;
            }
            else
            {
                playerController.state.CurrentState = PlayerState.State.WALKING;
            }
           
            aim.GetChild(0).DOScale(0.4f, 0.5f);
            alreadyShooting = false;
        }
    }

    public void OnWeaponEquipped(Weapon equipped)
    {
        animator.SetInteger(gunSelectHash, equipped.weaponDetails.gunNumber);
        GameController.Instance.currentGun = equipped.weaponDetails.gunNumber;
        // ResetAnim must run through a MonoBehaviour, so PlayerController hosts it.
        playerController.StartCoroutine(ResetAnim());
    }

    /// <summary>
    /// Timeline after the call: at 1 s the Gun integer goes to 0, at 1.5 s back to the current gun,
    /// at 2.5 s to 0 again. The bullet count is then zeroed and firing disabled.
    /// </summary>
    IEnumerator ResetAnim()
    {
        yield return new WaitForSeconds(1f);
        animator.SetInteger(gunSelectHash, 0);
        yield return new WaitForSeconds(0.5f);
        animator.SetInteger(gunSelectHash, GameController.Instance.currentGun);
        yield return new WaitForSeconds(1f);
        animator.SetInteger(gunSelectHash, 0);
        playerController.totalBullets = 0;
        playerController.DisableFire();
    }

    public void OnWeaponsInitialized(Weapon equipped)
    {
        
    }

    public void OnWeaponSwitched(Weapon switchedWeapon)
    {
    }
}
