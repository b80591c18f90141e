/*
 * Runs the player character. Awake builds the movement, shooting, trigger and state helpers, and
 * the joystick callbacks forward input to the LocoMotion2 helper. The class also handles damage,
 * health refills, the two death sequences, firing and reloading. Start creates the HealthManager,
 * so Damage, UpdateHealth, Respawn and Health depend on Start having run. The material colour is
 * tweened with DOTween between a grey base, a red hit flash and yellow during refills. Death
 * sequences and boat jumps run as coroutine methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Utility;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using UnityEngine.Advertisements;



public class PlayerController : MonoBehaviour, IPlayerHandler {
    LocoMotion2 locomotion2;
    public LocoMotion2 _Locomotion2 { get { return locomotion2; } }
    Triggers trigger;
    Shooting shooting;
    public Shooting _Shooting { get { return shooting; } }
    [HideInInspector]
    public int totalBullets = -33;
    [HideInInspector]
    public HealthManager healthManager;
    Vector3 tempSpineLocalEulerAngles;
    Transform spine;
    public float Health { get { return healthManager.health; } }

    bool firing;
    public bool Firing { get { return firing; } set { firing = value; } }

    WaitForSeconds waitTime;

    public PlayerState state;

    public bool isOnBoat;

    public bool isOnStone;

    public Transform bulletSpawnParent;
    public Transform leftHand;
    public Transform rightHand;
    public Transform aimTransform;
    public Transform target;
    public Transform extraParent;
    public Slider healthSlider;
    public Vector3 offset;
    public float waitBeforeFall;
    public bool isTutorial;
    public Material mat;
    public Transform[] spawnPositions;
    bool raging;
    Animator _animator;

    void Awake()
    {
        // With spawn points assigned, the player starts at a random one. The integer Random.Range
        // excludes its upper bound, so any index from 0 to Length-1 can be chosen.
        if(spawnPositions != null && spawnPositions.Length > 0)
        {
            Vector3 newSpawn = spawnPositions[UnityEngine.Random.Range(0, spawnPositions.Length)].position;
            this.transform.position = newSpawn;
        }

        locomotion2 = new LocoMotion2(this.transform);
        trigger = new Triggers();
        // Shooting gets the same LocoMotion2 instance that joystick input is forwarded to.
        shooting = new Shooting(bulletSpawnParent, leftHand, rightHand, aimTransform, this.transform,locomotion2);
        state = new PlayerState(this.transform);
        _animator = GetComponent<Animator>();
        spine = _animator.GetBoneTransform(HumanBodyBones.Spine);
        // The first child of aimTransform is the default aim target, which SetTarget(null)
        // restores.
        target = aimTransform.GetChild(0);
        waitTime = new WaitForSeconds(waitBeforeFall);
        // Renderer.material returns this renderer's own material instance, so the tints below do
        // not change other objects sharing the asset.
        mat = GetComponentInChildren<Renderer>().material;
        ResetMaterial();
    }

    public void PowerEnd()
    {
        // Clearing raging lets Damage apply hits again.
        raging = false;
    }

    public void ResetMaterial()
    {
        // A zero duration sets the grey base at once. The hit-flash fade and StopHealthUpdate
        // return to the same colour.
        mat.DOColor(new Color(0.5647059f, 0.5647059f, 0.5647059f, 1f), "_Color", 0f);
    }

    public void YellowMaterial()
    {
        mat.DOColor(Color.yellow, "_Color", 0.1f);
    }

    public void Respawn()
    {
        // Refills to the configured cow health over 0.01 s through UpdateHealth, which also tints
        // the player yellow.
        UpdateHealth(GameManager.Instance.stats.cowHealth, 0.01f);
        healthManager.isDead = false;
        leftHand.gameObject.SetActive(true);
        rightHand.gameObject.SetActive(true);

        FindObjectOfType<InGameUI>().OnAnimationEnd();

        // On a boat the player keeps its current position instead of moving to a random spawn
        // point.
        if (!isOnBoat && spawnPositions != null && spawnPositions.Length > 0)
        {
            Vector3 newSpawn = spawnPositions[UnityEngine.Random.Range(0, spawnPositions.Length)].position;
            this.transform.position = newSpawn;
            Debug.LogError("Respawn Position : " + this.transform.position);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        // Created here and not in Awake, so healthManager stays null until Start has run.
        healthManager = new HealthManager(healthSlider);
        if (FadeObstructionsManager.Instance != null)
        {
            FadeObstructionsManager.Instance.RegisterShouldBeVisible(gameObject);
        }
        if (isOnBoat)
        {
        }
    }

    /// <summary>
    /// Hides both hands and marks the state DIE, then slows time to a tenth while the camera zooms
    /// in. WaitForSeconds uses scaled time, so the 0.5 s wait at timeScale 0.1 lasts about 5 s of
    /// real time before time is restored and the pen game-over screen opens.
    /// </summary>
    public IEnumerator Die(GameObject _friendObj = null, GameObject _bossObj = null, GameObject _minionGO = null)
    {
        Debug.LogError("YO");
        leftHand.gameObject.SetActive(false);
        rightHand.gameObject.SetActive(false);
        state.CurrentState = PlayerState.State.DIE;

        yield return new WaitForSeconds(.2f);

        FindObjectOfType<FollowTarget>().CameraZoomIn();
        Time.timeScale = 0.1f;
        // Scaling fixedDeltaTime with timeScale keeps physics at 0.02 s of game time per step. At
        // 0.1 × 0.02 = 0.002 s, physics stays smooth in slow motion.
        Time.fixedDeltaTime = Time.timeScale * 0.02f;

        yield return new WaitForSeconds(.5f);

        FindObjectOfType<FollowTarget>().CameraZoomOut();
        Time.timeScale = 1f;
        Time.fixedDeltaTime = Time.timeScale * 0.02f;

        yield return new WaitForSeconds(.5f);

        UIHandler.instance.Open_Pen_Over_Screen("Pen Fight", GameController.Instance.userData.totalCoins, _friendObj, _bossObj, _minionGO);
    }

    /// <summary>
    /// Same sequence as the overload above, but it ends on the farm game-over screen with the
    /// friend sprites and farm index.
    /// </summary>
    public IEnumerator Die(Sprite[] _friendsArray, int _farmIndex)
    {
        Debug.LogError("YO");
        leftHand.gameObject.SetActive(false);
        rightHand.gameObject.SetActive(false);
        state.CurrentState = PlayerState.State.DIE;

        yield return new WaitForSeconds(.2f);

        FindObjectOfType<FollowTarget>().CameraZoomIn();
        Time.timeScale = 0.1f;
        Time.fixedDeltaTime = Time.timeScale * 0.02f;

        yield return new WaitForSeconds(.5f);

        FindObjectOfType<FollowTarget>().CameraZoomOut();
        Time.timeScale = 1f;
        Time.fixedDeltaTime = Time.timeScale * 0.02f;

        yield return new WaitForSeconds(.5f);

        UIHandler.instance.Open_Farm_Gameover_Screen("Farm Fight", GameController.Instance.userData.totalCoins, _friendsArray, _farmIndex);
    }


    public void Damage(float damage)
    {
        // While raging, hits neither flash nor reduce health.
        if (raging)
        {
            return;
        }
        // Any running tint tweens on the material are first jumped to their end before the new
        // flash starts.
        mat.DOKill(true);
        // Turns red instantly, then waits 0.1 s and fades back to the grey base over 1 s.
        mat.DOColor(new Color(0.5647059f, 0f, 0f, 1f), "_Color", 0f).OnComplete(() =>{
            mat.DOColor(new Color(0.5647059f, 0.5647059f, 0.5647059f, 1f), "_Color", 1f).SetDelay(0.1f);
        }
        );

        // In the tutorial the flash still plays but health is left unchanged.
        if (isTutorial)
        {
            return;
        }

        healthManager.health -= damage;
        healthManager.UpdateHealth();
    }


    public void UpdateHealth(float targetHealth,float timer)
    {
        // Starts the HealthManager coroutine that moves health from its current value to
        // targetHealth over timer seconds.
        StartCoroutine(healthManager.UpdateHealth(healthManager.health, targetHealth, timer));
        healthManager.isIncreasing = true;
        mat.DOColor(Color.yellow, "_Color", 0.1f);

    }

    public void StopHealthUpdate()
    {
        healthManager.isIncreasing = false;
        StopCoroutine(healthManager.UpdateHealth(healthManager.health, 0, 0));
        mat.DOColor(new Color(0.5647059f, 0.5647059f, 0.5647059f, 1f), "_Color", 0.1f);
    }
  

    public void EnableFire()
    {
        firing = true;
        // Caches the bullet count when firing starts. DisableFire tests this cached value, not a
        // live count.
        totalBullets = shooting.TotalBullets;
    }

    public void PowerAnimation()
    {
        raging = true;
        AudioManager.instance.PlaySound("power-press");
        AudioManager.instance.PlaySound("power-up");
        GameManager.Instance.powerButton.interactable = false;
        GameManager.Instance.powerSlider.fillAmount = 0;
        _animator.SetTrigger("Power");
    }

    public void PlayPowerDownAnimation()
    {
        AudioManager.instance.PlaySound("power-down");
    }

    public void DisableFire()
    {
        Debug.Log("Disable " + totalBullets);
        firing = false;
        target = null;
        // Ammo is spent here only once the cached count has run out. Reload spends ammo as well.
        if(totalBullets <= 0)
        {
            GameController.Instance.weaponController.SpendAmmo();
        }
    }

    public void SetTarget(Transform _target = null)
    {
        // A null argument restores the default aim target under aimTransform.
        if(_target == null)
        {
            target = aimTransform.GetChild(0);
            return;
        }
        target = _target;
    }

    public Transform targetIndicator;
    public Transform target_1;


    void Update()
    {
        if(GameManager.Instance == null)
        {
            return;
        }

        // The indicator is hidden whenever GameManager has no key target. Without an assigned
        // indicator, nothing is done.
        if (GameManager.Instance.keyTargetedObject == null || targetIndicator == null)
        {
            if (targetIndicator != null)
            {
                targetIndicator.gameObject.SetActive(false);
            }
            return;
        }

        targetIndicator.gameObject.SetActive(true);

        // The target's position is flattened to the player's height so the indicator turns only
        // about the vertical axis.
        Vector3 targetPosition = new Vector3(GameManager.Instance.keyTargetedObject.position.x, transform.position.y, GameManager.Instance.keyTargetedObject.position.z);
        Vector3 targetDirection = targetPosition - transform.position;
        Quaternion toRotation = Quaternion.LookRotation(targetDirection.normalized);
        // The factor is deltaTime × 50, so at 60 fps it is about 0.83 per frame and the indicator
        // almost snaps to the target direction.
        targetIndicator.rotation = Quaternion.Slerp(targetIndicator.rotation, toRotation, Time.deltaTime * 50f);
    }

    /// <summary>
    /// Runs after animation has posed the skeleton, so the spine turn made here overrides the
    /// animated pose for the frame.
    /// </summary>
    private void LateUpdate()
    {
        if (firing&&locomotion2.target!=null)
        {
            try
            {
                spine.LookAt(locomotion2.target.position);
                // offset is added in the spine's local space after LookAt, so that the weapon,
                // not the spine itself, lines up with the target.
                spine.rotation = spine.rotation * Quaternion.Euler(offset);
            }
            catch (Exception)
            {

            }

        }
    }

    void FireNew(int muzzle)
    {
        shooting.Shoot(muzzle);
    }

    void Reload()
    {
        // In the tutorial, reloading ends at once without spending ammo or filling the slider.
        if (GameController.Instance.isTutorial)
        {
            locomotion2.isShooting = false;
            locomotion2.isReloading = false;
            firing = false;
            return;
        }
        GameController.Instance.weaponController.SpendAmmo();
        GameManager.Instance._HUDController.reloadSlider.value = 0;
        locomotion2.isReloading = true;
        firing = false;

        // The slider fills from 0 to 1 over shooting.reload seconds. isShooting and isReloading
        // are cleared only when that tween completes, so a reload lasts exactly that long.
        GameManager.Instance._HUDController.reloadSlider.DOValue(1f, shooting.reload).OnComplete(() => {
            Debug.Log("Reload complete ");
            locomotion2.isShooting = false;
            locomotion2.isReloading = false;
        });
    }

    void Power()
    {
        // raging, set by PowerAnimation, stays set until PowerEnd is called.
        locomotion2.Power();
        PlayPowerDownAnimation();
    }

    public void OnJoystickPressed(JoystickController.JoystickType type)
    {
        // Each joystick callback forwards straight to locomotion2.
        locomotion2.JoystickDown(type);
    }

    public void OnMoveJoystick(Vector3 joystickPos)
    {
        locomotion2.Move(joystickPos);
    }

    public void OnShootJoystick(Vector3 joystickPos)
    {
        locomotion2.Aim(joystickPos);
    }

    public void OnJoystickReleased(JoystickController.JoystickType type)
    {
        locomotion2.JoystickUp(type);
    }

    public void OnJoysticksDisabled()
    {
        locomotion2.Idle();
    }

    public void OnJoystickEnabled()
    {
    
    }

    public void BoatJump(Vector3 force,UnityAction callBack)
    {
        if (isOnBoat)
        {
            // On a boat, enemies are cleared before the jump starts.
            GameManager.Instance.KillEnemies();
        }
        StartCoroutine(MakeJump(force,callBack));
    }

    private void OnTriggerEnter(Collider other)
    {
        trigger.OnTriggered(other.transform);
    }

    private void OnTriggerExit(Collider other)
    {
        trigger.OnTriggerExited(other.transform);
    }

    IEnumerator MakeJump(Vector3 force,UnityAction callBack)
    {
        // Landed: falling again with ground just below, or at most 2 s after the push.
        Rigidbody body = GetComponent<Rigidbody>();
        body.AddForce(force, ForceMode.Impulse);
        float airTime = 0;
        // The first 0.2 s are always waited out, so ground still under the take-off point cannot
        // end the loop at once. After that the loop ends when the body is no longer rising and a
        // 0.3 m ray cast from 0.1 m above the transform hits something, reaching 0.2 m below it.
        // After 2 s it ends regardless.
        do
        {
            yield return null;
            airTime += Time.deltaTime;
        }
        while (airTime < 2f && (airTime < 0.2f || body.velocity.y > 0 || !Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, out _, 0.3f)));
        // Leftover speed from the impulse is removed before callBack runs.
        body.velocity = Vector3.zero;
        callBack();
    }
}
