/*
 * Runs a step-by-step in-game tutorial. Each Load_Scene_ method hides every other step's panel,
 * pops in one dialog panel, fills its text from tManager.dialogs, and sets the overlay, joysticks
 * and world markers for that step. currentScene is the shared step counter. ScreenClick advances
 * it on taps, while the gameplay callbacks OnMoveJoystick, OnEnterBarrelVicinity and
 * OnBarrelExploded act only when it holds the step they expect. Update draws a NavMesh route from
 * startPos to targetPos whenever canShowLine is set, which Load_Scene_4 and Load_Scene_12 turn on.
 * Start sets up audio, UI and weapon handlers, then opens step 0.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using UnityEngine.AI;

/// <summary>
/// Most public fields are Inspector references that the step methods use without null checks, so
/// each one must be assigned.
/// </summary>
public class DialogHandler : MonoBehaviour
{
    [Header("Navmesh")]
    float elapsed;
    /// <summary>
    /// Created once in Start and refilled by NavMesh.CalculatePath every frame the line is shown,
    /// rather than reallocated.
    /// </summary>
    NavMeshPath path;
    /// <summary>
    /// End of the drawn route. Load_Scene_4 points it at barrelTransform and Load_Scene_12 at
    /// grassTransform. Update reads it only while canShowLine is true.
    /// </summary>
    public Transform targetPos;
    public Transform startPos;
    public LineRenderer lRenderer;
    /// <summary>
    /// Gate for Update. When false, the line renderer is cleared to zero points each frame. When
    /// true, startPos and targetPos must both be assigned.
    /// </summary>
    public bool canShowLine;
    public Transform barrelTransform;
    public Transform grassTransform;

    [Header("Tutorial Manager")]
    public TutorialManager tManager;
    [Header("Gun Panel")]
    public GameObject gunPanelGO;
    [Header("All Set Popup")]
    public GameObject allSetPopup;
    [Header("Colors")]
    public Color blackOverlay;
    public Color transparentOverlay;
    /// <summary>
    /// Enabled together with mainBG by the overlay helpers and by Load_Scene_11, and disabled by
    /// DisableBG.
    /// </summary>
    public Button screenClickButton;
    public GameObject tapToContinueGO;
    /// <summary>
    /// Set in Start from the first Renderer found under the PlayerController's object.
    /// </summary>
    [HideInInspector] public Material playerMat;

    [Header("Enemy Positions")]
    public Transform pos_1;
    [Header("Enemy Positions")]
    public Transform pos_2;

    [Header("Main BG Panel")]
    public float _animSpeed;
    public GameObject scene_Panel;
    public Image mainBG;
    public GameObject scene_3_left_joystick_animation;
    public GameObject scene_5_right_joystick_animation;
    public GameObject scene_8_right_joystick_animation;

    [Header("Enemies")]
    public GameObject enemies;
    public Transform playerTransform;

    [Header("Joystick")]
    public GameObject main_joystick_panel;
    public GameObject left_joystick_panel;
    public GameObject right_joystick_panel;
    public GameObject power_button;

    [Header("Scene 0")]
    public GameObject scene_0_cow;
    public Image scene_0_Text;

    [Header("Scene 1")]
    public GameObject scene_1_panel;
    public TextMeshProUGUI scene_1_Text;
    public GameObject scene_1_dialogPanel;
    public GameObject scene_1_friendsPanel;

    [Header("Scene 2")]
    public GameObject scene_2_panel;
    public RectTransform scene_2_arrow;
    public TextMeshProUGUI scene_2_Text;
    public GameObject scene_2_dialogPanel;

    [Header("Scene 3")]
    public GameObject scene_3_panel;
    public RectTransform scene_3_arrow;
    public TextMeshProUGUI scene_3_Text;
    public GameObject scene_3_dialogPanel;
    public GameObject joystickMove;

    [Header("Scene 4")]
    public GameObject scene_4_panel;
    public TextMeshProUGUI scene_4_Text;
    public RectTransform barrel_Transform;
    public GameObject scene_4_dialogPanel;

    [Header("Scene 5")]
    public GameObject scene_5_panel;
    public RectTransform scene_5_arrow;
    public TextMeshProUGUI scene_5_Text;
    public GameObject scene_5_dialogPanel;

    [Header("Scene 6")]
    public GameObject scene_6_panel;
    public TextMeshProUGUI scene_6_Text;
    public GameObject scene_6_dialogPanel;

    [Header("Scene 7")]
    public GameObject scene_7_panel;
    public RectTransform scene_7_arrow;
    public TextMeshProUGUI scene_7_Text;
    public GameObject scene_7_dialogPanel;

    [Header("Scene 8")]
    public GameObject scene_8_panel;
    public TextMeshProUGUI scene_8_Text;
    public GameObject scene_8_dialogPanel;


    [Header("Scene 8 Auto")]
    public GameObject scene_8_A_panel;
    public TextMeshProUGUI scene_8_A_Text;
    public GameObject scene_8_A_dialogPanel;
    [Header("Scene 10")]
    public GameObject scene_9_panel;
    public RectTransform scene_12_arrow;
    public TextMeshProUGUI scene_9_Text;
    public GameObject scene_9_dialogPanel;

    [Header("Scene 12")]
    public GameObject scene_12_panel;
    public TextMeshProUGUI scene_12_Text;
    public GameObject scene_12_dialogPanel;
    public BoxCollider grassCollider;
    public RectTransform grass_Transform;

    [Header("Scene 11")]
    public GameObject scene_11_panel;
    public TextMeshProUGUI scene_11_Text;
    public GameObject scene_11_dialogPanel;
    public GameObject scene_11_mission_button;
    public RectTransform scene_11_arrow;


    /// <summary>
    /// Tutorial step index: 0 after Load_Scene_0 and 13 once the all-set popup opens. ScreenClick
    /// increments it before dispatching, and each Load method writes its own value, so the two must
    /// agree: Load_Scene_8_A writes 9, Load_Scene_12 writes 11 and Load_Scene_11 writes 12,
    /// matching the cases that call them.
    /// </summary>
    public int currentScene;
    public Animator textAnim;
    public Animator glowAnim;
    public GameObject skipButton;
    /// <summary>
    /// Seconds the move joystick has been held, totalled across presses by OnMoveJoystick. Between
    /// a press and its release it holds the press time minus the earlier total instead.
    /// </summary>
    float timer;

    /// <summary>
    /// Switches audio to menu music and hides the glow and game UI. It fades the first child image
    /// of the UI canvas to transparent over 0.2 seconds and turns the loader off before the
    /// tutorial opens.
    /// </summary>
    void Start()
    {
        AudioManager.instance.PlaySound("MenuMusic");
        AudioManager.instance.StopSound("GameMusic");
        glowAnim.gameObject.SetActive(false);
        UIHandler.instance.DisableAllHandlers();
        UIHandler.instance.canvasObject.transform.GetChild(0).GetComponent<Image>().DOFade(0, 0.2f);
        UIHandler.instance.Game_Loader_State(false);


        // Registers the player's locomotion and shooting handlers with the shared weapon
        // controller. FindObjectOfType is called for each handler, so the scene must contain a
        // PlayerController.
        WeaponController _WeaponController = GameController.Instance.weaponController;
        List<IWeaponHandler> _Handlers = new List<IWeaponHandler>();

        _Handlers.Add(FindObjectOfType<PlayerController>()._Locomotion2);
        _Handlers.Add(FindObjectOfType<PlayerController>()._Shooting);
        _WeaponController.Register(_Handlers, false);

        // Both world-pointer markers start hidden; Load_Scene_12 is the step here that turns the
        // grass one on.
        barrel_Transform.gameObject.SetActive(false);
        grass_Transform.gameObject.SetActive(false);
        playerMat = FindObjectOfType<PlayerController>().GetComponentInChildren<Renderer>().material;
        // Step 0 opens first. The NavMeshPath is created right after, which is still before the
        // first Update reads it.
        Load_Scene_0();
        path = new NavMeshPath();
        elapsed = 0.0f;
        canShowLine = false;
    }


    /// <summary>
    /// Shows or hides the final popup. Showing it also removes the click overlay and hides the
    /// panels of the last two steps, so the popup stands alone. Hiding it changes nothing else.
    /// </summary>
    void AllSetPopupState(bool _state)
    {
        allSetPopup.SetActive(_state);

        if (_state)
        {
            DisableBG();

            scene_12_panel.SetActive(false);
            scene_11_panel.SetActive(false);
        }
    }


    /// <summary>
    /// Dark overlay mode: enables the full-screen image and its click button and shows the tap
    /// prompt. Load_Scene_1 is the only step that uses it.
    /// </summary>
    void BlackBG()
    {
        mainBG.enabled = true;
        screenClickButton.enabled = true;
        mainBG.color = blackOverlay;
        tapToContinueGO.SetActive(true);
    }

    /// <summary>
    /// Same as BlackBG but tinted with transparentOverlay. Load_Scene_0, 2, 6, 7 and 10 use it for
    /// tap steps that keep the scene visible.
    /// </summary>
    void TransparentBG()
    {
        mainBG.enabled = true;
        screenClickButton.enabled = true;
        mainBG.color = transparentOverlay;
        tapToContinueGO.SetActive(true);
    }

    /// <summary>
    /// Turns off the overlay image, its click button and the tap prompt, for steps that wait on
    /// gameplay callbacks instead of taps.
    /// </summary>
    void DisableBG()
    {
        screenClickButton.enabled = false;
        mainBG.enabled = false;
        tapToContinueGO.SetActive(false);
    }

    /// <summary>
    /// Advances one step per call. Example: during step 2 a tap makes currentScene 3 and calls
    /// Load_Scene_3, which writes 3 again. Cases 9, 11 and 12 call methods whose names differ from
    /// the case number, so any reordering must keep the case and the written value in step. Values
    /// above 13 fall to default and load nothing, but each call still increments the counter.
    /// </summary>
    public void ScreenClick()
    {
        currentScene++;

        switch (currentScene)
        {
            case 1:
                Load_Scene_1();
                break;
            case 2:
                Load_Scene_2();
                break;
            case 3:
                Load_Scene_3();
                break;
            case 4:
                Load_Scene_4();
                break;
            case 5:
                Load_Scene_5();
                break;
            case 6:
                Load_Scene_6();
                break;
            case 7:
                Load_Scene_7();
                break;
            case 8:
                Load_Scene_8();
                break;
            case 9:
                Load_Scene_8_A();
                break;
            case 10:
                Load_Scene_10();
                break;
            case 11:
                Load_Scene_12();
                break;
            case 12:
                Load_Scene_11();
                break;
            case 13:
                AllSetPopupState(true);
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Opening step: shows the cow and the scene_0 image with a transparent tap overlay. It hides
    /// every control and the gun panel, and keeps the grass collider off until Load_Scene_12
    /// enables it.
    /// </summary>
    public void Load_Scene_0()
    {
        currentScene = 0;
        scene_0_cow.SetActive(true);
        TransparentBG();
        scene_0_Text.GetComponent<RectTransform>().localScale = Vector3.zero;
        // Pop-in used by every step: scale starts at zero and tweens to one over _animSpeed with
        // an elastic overshoot (amplitude 2, period 1). Setting zero first makes the animation
        // replay even when the panel is already full size.
        scene_0_Text.GetComponent<RectTransform>().DOScale(Vector3.one, _animSpeed).SetEase(Ease.OutElastic, 2, 1f);

        main_joystick_panel.SetActive(false);
        left_joystick_panel.SetActive(false);
        right_joystick_panel.SetActive(false);
        power_button.SetActive(false);

        scene_11_mission_button.SetActive(false);
        grassCollider.enabled = false;
        gunPanelGO.SetActive(false);

        AllSetPopupState(false);
    }

    public void Load_Scene_1()
    {
        // CancelInvoke drops any pending Invoke on this component, such as OpenAllState or
        // LoadUIScene. Only Load_Scene_1 to Load_Scene_4 do this.
        CancelInvoke();
        currentScene = 1;
        scene_Panel.SetActive(true);
        BlackBG();
        scene_1_panel.SetActive(true);
        scene_2_panel.SetActive(false);
        scene_3_panel.SetActive(false);
        scene_4_panel.SetActive(false);
        scene_5_panel.SetActive(false);
        scene_6_panel.SetActive(false);
        scene_7_panel.SetActive(false);
        scene_8_panel.SetActive(false);
        scene_8_A_panel.SetActive(false);
        scene_9_panel.SetActive(false);
        scene_11_panel.SetActive(false);
        scene_12_panel.SetActive(false);
        scene_0_cow.SetActive(false);
        gunPanelGO.SetActive(false);
        scene_1_friendsPanel.SetActive(false);
        barrel_Transform.gameObject.SetActive(false);
        canShowLine = false;

        scene_1_dialogPanel.GetComponent<RectTransform>().localScale = Vector3.zero;
        scene_1_dialogPanel.GetComponent<RectTransform>().DOScale(Vector3.one, _animSpeed).SetEase(Ease.OutElastic, 2, 1f);
        // tManager.dialogs is indexed 0 to 11 across the steps (Load_Scene_12 uses 10,
        // Load_Scene_11 uses 11). It needs at least twelve entries, or these assignments throw.
        scene_1_Text.text = tManager.dialogs[0];
        scene_1_friendsPanel.SetActive(true);
    }

    public void Load_Scene_2()
    {
        CancelInvoke();
        currentScene = 2;
        scene_Panel.SetActive(true);
        TransparentBG();
        scene_1_panel.SetActive(false);
        scene_2_panel.SetActive(true);
        scene_3_panel.SetActive(false);
        scene_4_panel.SetActive(false);
        scene_5_panel.SetActive(false);
        scene_6_panel.SetActive(false);
        scene_7_panel.SetActive(false);
        scene_8_panel.SetActive(false);
        scene_8_A_panel.SetActive(false);
        scene_9_panel.SetActive(false);
        scene_11_panel.SetActive(false);
        scene_0_cow.SetActive(false);
        barrel_Transform.gameObject.SetActive(false);
        canShowLine = false;

        scene_2_dialogPanel.GetComponent<RectTransform>().localScale = Vector3.zero;
        scene_2_dialogPanel.GetComponent<RectTransform>().DOScale(Vector3.one, _animSpeed).SetEase(Ease.OutElastic, 2, 1f);
        // Bobs the arrow between its current local Y and 0 over half a second each way. A loop
        // count of -1 with Yoyo repeats this indefinitely.
        scene_2_arrow.DOLocalMoveY(0, 0.5f).SetLoops(-1, LoopType.Yoyo);
        scene_2_Text.text = tManager.dialogs[1];
    }

    public void Load_Scene_3()
    {
        CancelInvoke();
        currentScene = 3;
        scene_Panel.SetActive(true);
        // Movement step with no tap overlay. Progress depends on OnMoveJoystick reporting at least
        // three seconds of movement, and only the left joystick is shown.
        DisableBG();
        scene_1_panel.SetActive(false);
        scene_2_panel.SetActive(false);
        scene_3_panel.SetActive(true);
        scene_4_panel.SetActive(false);
        scene_5_panel.SetActive(false);
        scene_6_panel.SetActive(false);
        scene_7_panel.SetActive(false);
        scene_8_panel.SetActive(false);
        scene_8_A_panel.SetActive(false);
        scene_9_panel.SetActive(false);
        scene_11_panel.SetActive(false);
        scene_12_panel.SetActive(false);
        scene_0_cow.SetActive(false);

        scene_3_arrow.DOLocalMoveX(0, 0.5f).SetLoops(-1, LoopType.Yoyo);

        scene_3_dialogPanel.GetComponent<RectTransform>().localScale = Vector3.zero;


        scene_3_dialogPanel.GetComponent<RectTransform>().DOScale(Vector3.one, _animSpeed).SetEase(Ease.OutElastic, 2, 1f);

        barrel_Transform.gameObject.SetActive(false);
        main_joystick_panel.SetActive(true);
        left_joystick_panel.SetActive(true);
        right_joystick_panel.SetActive(false);
        power_button.SetActive(false);
        scene_3_Text.text = tManager.dialogs[2];
    }

    public void Load_Scene_4()
    {
        CancelInvoke();
        currentScene = 4;
        scene_Panel.SetActive(true);
        DisableBG();
        scene_1_panel.SetActive(false);
        scene_2_panel.SetActive(false);
        scene_3_panel.SetActive(false);
        scene_4_panel.SetActive(true);
        scene_5_panel.SetActive(false);
        scene_6_panel.SetActive(false);
        scene_7_panel.SetActive(false);
        scene_8_panel.SetActive(false);
        scene_8_A_panel.SetActive(false);
        scene_9_panel.SetActive(false);
        scene_11_panel.SetActive(false);
        scene_12_panel.SetActive(false);
        scene_0_cow.SetActive(false);
        // Turns on the NavMesh route line to the barrel, which Update redraws from startPos every
        // frame.
        targetPos = barrelTransform;
        canShowLine = true;

        scene_4_dialogPanel.GetComponent<RectTransform>().localScale = Vector3.zero;


        scene_4_dialogPanel.GetComponent<RectTransform>().DOScale(Vector3.one, _animSpeed).SetEase(Ease.OutElastic, 2, 1f);
        main_joystick_panel.SetActive(true);
        // Bounces the barrel marker between its local Z and -500 over half a second each way.
        barrel_Transform.DOLocalMoveZ(-500, 0.5f).SetLoops(-1, LoopType.Yoyo);
        left_joystick_panel.SetActive(true);
        right_joystick_panel.SetActive(false);
        power_button.SetActive(false);
        scene_4_Text.text = tManager.dialogs[3];
    }

    /// <summary>
    /// Reached from OnEnterBarrelVicinity. Unlike steps 1 to 4, it does not cancel pending Invokes.
    /// It hides the route line and swaps the left joystick for the right one.
    /// </summary>
    public void Load_Scene_5()
    {
        currentScene = 5;
        scene_Panel.SetActive(true);
        DisableBG();
        scene_1_panel.SetActive(false);
        scene_2_panel.SetActive(false);
        scene_3_panel.SetActive(false);
        scene_4_panel.SetActive(false);
        scene_5_panel.SetActive(true);
        scene_6_panel.SetActive(false);
        scene_7_panel.SetActive(false);
        scene_8_panel.SetActive(false);
        scene_8_A_panel.SetActive(false);
        scene_9_panel.SetActive(false);
        scene_11_panel.SetActive(false);
        scene_12_panel.SetActive(false);
        scene_0_cow.SetActive(false);
        canShowLine = false;

        scene_5_dialogPanel.GetComponent<RectTransform>().localScale = Vector3.zero;


        scene_5_dialogPanel.GetComponent<RectTransform>().DOScale(Vector3.one, _animSpeed).SetEase(Ease.OutElastic, 2, 1f);
        scene_5_arrow.DOLocalMoveX(200, 0.5f).SetLoops(-1, LoopType.Yoyo);

        main_joystick_panel.SetActive(true);
        barrel_Transform.gameObject.SetActive(false);
        // Idle is called before the left joystick is hidden, so the player is left in its idle
        // state for this step.
        FindObjectOfType<PlayerController>()._Locomotion2.Idle();
        left_joystick_panel.SetActive(false);
        right_joystick_panel.SetActive(true);
        power_button.SetActive(false);
        scene_5_Text.text = tManager.dialogs[4];
    }

    public void Load_Scene_6()
    {
        currentScene = 6;
        scene_Panel.SetActive(true);
        TransparentBG();
        // Tap step that shows the gun panel and turns the glow animator's object on. The glow
        // stays on until LoadUIScene hides it.
        gunPanelGO.SetActive(true);
        glowAnim.gameObject.SetActive(true);
        scene_1_panel.SetActive(false);
        scene_2_panel.SetActive(false);
        scene_3_panel.SetActive(false);
        scene_4_panel.SetActive(false);
        scene_5_panel.SetActive(false);
        scene_6_panel.SetActive(true);
        scene_7_panel.SetActive(false);
        scene_8_panel.SetActive(false);
        scene_8_A_panel.SetActive(false);
        scene_9_panel.SetActive(false);
        scene_11_panel.SetActive(false);
        scene_12_panel.SetActive(false);
        scene_0_cow.SetActive(false);
        barrel_Transform.gameObject.SetActive(false);
        scene_6_dialogPanel.GetComponent<RectTransform>().localScale = Vector3.zero;
        scene_6_dialogPanel.GetComponent<RectTransform>().DOScale(Vector3.one, _animSpeed).SetEase(Ease.OutElastic, 2, 1f);
        main_joystick_panel.SetActive(false);
        scene_6_Text.text = tManager.dialogs[5];
    }

    public void Load_Scene_7()
    {
        currentScene = 7;
        scene_Panel.SetActive(true);
        TransparentBG();
        // Hides textAnim's object; nothing in this class shows it again.
        textAnim.gameObject.SetActive(false);
        scene_7_arrow.DOLocalMoveY(0, 0.5f).SetLoops(-1, LoopType.Yoyo);
        scene_1_panel.SetActive(false);
        scene_2_panel.SetActive(false);
        scene_3_panel.SetActive(false);
        scene_4_panel.SetActive(false);
        scene_5_panel.SetActive(false);
        scene_6_panel.SetActive(false);
        scene_7_panel.SetActive(true);
        scene_8_panel.SetActive(false);
        scene_8_A_panel.SetActive(false);
        scene_9_panel.SetActive(false);
        scene_11_panel.SetActive(false);
        scene_12_panel.SetActive(false);
        scene_0_cow.SetActive(false);
        barrel_Transform.gameObject.SetActive(false);
        scene_7_dialogPanel.GetComponent<RectTransform>().localScale = Vector3.zero;
        scene_7_dialogPanel.GetComponent<RectTransform>().DOScale(Vector3.one, _animSpeed).SetEase(Ease.OutElastic, 2, 1f);
        main_joystick_panel.SetActive(false);
        scene_7_Text.text = tManager.dialogs[6];
    }

    public void Load_Scene_8()
    {
        currentScene = 8;
        scene_Panel.SetActive(true);
        DisableBG();
        scene_1_panel.SetActive(false);
        scene_2_panel.SetActive(false);
        scene_3_panel.SetActive(false);
        scene_4_panel.SetActive(false);
        scene_5_panel.SetActive(false);
        scene_6_panel.SetActive(false);
        scene_7_panel.SetActive(false);
        scene_8_panel.SetActive(true);
        scene_8_A_panel.SetActive(false);
        scene_9_panel.SetActive(false);
        scene_11_panel.SetActive(false);
        scene_12_panel.SetActive(false);
        scene_0_cow.SetActive(false);

        // The loop runs once, spawning one copy of the enemies prefab. SamplePosition looks for
        // NavMesh within 2 units of pos_1. On a hit the agent is warped there; on a miss the copy
        // stays where Instantiate placed it. The prefab root needs a NavMeshAgent for Warp to be
        // called on it.
        for (int i = 0; i < 1; i++)
        {
            var enemiesGo = Instantiate(enemies);
            if (NavMesh.SamplePosition(pos_1.position, out var hit, 2f, NavMesh.AllAreas))
            {
                enemiesGo.GetComponent<NavMeshAgent>().Warp(hit.position);
            }
        }
        barrel_Transform.gameObject.SetActive(false);
        scene_8_dialogPanel.GetComponent<RectTransform>().localScale = Vector3.zero;
        scene_8_dialogPanel.GetComponent<RectTransform>().DOScale(Vector3.one, _animSpeed).SetEase(Ease.OutElastic, 2, 1f);
        main_joystick_panel.SetActive(true);
        scene_8_Text.text = tManager.dialogs[7];
    }

    public void Load_Scene_8_A()
    {
        currentScene = 9;
        scene_Panel.SetActive(true);
        DisableBG();
        scene_1_panel.SetActive(false);
        scene_2_panel.SetActive(false);
        scene_3_panel.SetActive(false);
        scene_4_panel.SetActive(false);
        scene_5_panel.SetActive(false);
        scene_6_panel.SetActive(false);
        scene_7_panel.SetActive(false);
        scene_8_panel.SetActive(false);
        scene_8_A_panel.SetActive(true);
        scene_9_panel.SetActive(false);
        scene_11_panel.SetActive(false);
        scene_12_panel.SetActive(false);
        scene_0_cow.SetActive(false);

        // Same single spawn as Load_Scene_8, so reaching this step adds a second enemy near pos_1.
        for (int i = 0; i < 1; i++)
        {
            var enemiesGo = Instantiate(enemies);
            if (NavMesh.SamplePosition(pos_1.position, out var hit, 2f, NavMesh.AllAreas))
            {
                enemiesGo.GetComponent<NavMeshAgent>().Warp(hit.position);
            }
        }
        barrel_Transform.gameObject.SetActive(false);
        // The pop-in animation runs on the step 8 Auto dialog panel, where the text is written.
        scene_8_A_dialogPanel.GetComponent<RectTransform>().localScale = Vector3.zero;
        scene_8_A_dialogPanel.GetComponent<RectTransform>().DOScale(Vector3.one, _animSpeed).SetEase(Ease.OutElastic, 2, 1f);
        main_joystick_panel.SetActive(true);
        scene_8_A_Text.text = tManager.dialogs[8];
    }

    /// <summary>
    /// Tap step written as currentScene 10, showing the scene_9 panel and dialogs[9]. The next tap
    /// runs case 11, which is Load_Scene_12.
    /// </summary>
    public void Load_Scene_10()
    {
        currentScene = 10;
        scene_Panel.SetActive(true);
        TransparentBG();
        scene_1_panel.SetActive(false);
        scene_2_panel.SetActive(false);
        scene_3_panel.SetActive(false);
        scene_4_panel.SetActive(false);
        scene_5_panel.SetActive(false);
        scene_6_panel.SetActive(false);
        scene_7_panel.SetActive(false);
        scene_8_panel.SetActive(false);
        scene_8_A_panel.SetActive(false);
        scene_9_panel.SetActive(true);
        scene_11_panel.SetActive(false);
        scene_12_panel.SetActive(false);
        scene_0_cow.SetActive(false);
        barrel_Transform.gameObject.SetActive(false);
        scene_9_dialogPanel.GetComponent<RectTransform>().localScale = Vector3.zero;
        scene_9_dialogPanel.GetComponent<RectTransform>().DOScale(Vector3.one, _animSpeed).SetEase(Ease.OutElastic, 2, 1f);
        main_joystick_panel.SetActive(false);
        scene_9_Text.text = tManager.dialogs[9];
    }

    /// <summary>
    /// Runs for case 12 and writes 12. It shows the mission button with a bouncing arrow. Instead
    /// of an overlay helper, it enables the image and click button with the transparent tint
    /// directly. tapToContinueGO stays as Load_Scene_12 left it (off), so a tap can advance to 13
    /// without the prompt showing.
    /// </summary>
    public void Load_Scene_11()
    {
        Debug.LogError("11");
        currentScene = 12;
        scene_Panel.SetActive(true);
        scene_1_panel.SetActive(false);
        scene_2_panel.SetActive(false);
        scene_3_panel.SetActive(false);
        scene_4_panel.SetActive(false);
        scene_5_panel.SetActive(false);
        scene_6_panel.SetActive(false);
        scene_7_panel.SetActive(false);
        scene_8_panel.SetActive(false);
        scene_8_A_panel.SetActive(false);
        scene_9_panel.SetActive(false);
        scene_11_panel.SetActive(true);
        scene_12_panel.SetActive(false);
        scene_0_cow.SetActive(false);
        barrel_Transform.gameObject.SetActive(false);
        scene_11_dialogPanel.GetComponent<RectTransform>().localScale = Vector3.zero;
        scene_11_dialogPanel.GetComponent<RectTransform>().DOScale(Vector3.one, _animSpeed).SetEase(Ease.OutElastic, 2, 1f);
        main_joystick_panel.SetActive(false);
        scene_11_arrow.DOLocalMoveY(300, 0.5f).SetLoops(-1, LoopType.Yoyo);
        scene_11_mission_button.SetActive(true);
        scene_11_Text.text = tManager.dialogs[11];

        mainBG.enabled = true;
        screenClickButton.enabled = true;
        mainBG.color = transparentOverlay;
    }

    /// <summary>
    /// Runs for case 11 and writes 11. It enables the grass collider, points the route line at
    /// grassTransform, shows and bounces the grass marker, and leaves only the left joystick
    /// visible. DisableBG leaves no tap overlay during this step.
    /// </summary>
    public void Load_Scene_12()
    {
        Debug.LogError("12");
        currentScene = 11;
        scene_Panel.SetActive(true);
        DisableBG();
        scene_1_panel.SetActive(false);
        scene_2_panel.SetActive(false);
        scene_3_panel.SetActive(false);
        scene_4_panel.SetActive(false);
        scene_5_panel.SetActive(false);
        scene_6_panel.SetActive(false);
        scene_7_panel.SetActive(false);
        scene_8_panel.SetActive(false);
        scene_8_A_panel.SetActive(false);
        scene_9_panel.SetActive(false);
        scene_11_panel.SetActive(false);
        scene_12_panel.SetActive(true);
        scene_0_cow.SetActive(false);
        grassCollider.enabled = true;
        canShowLine = true;
        targetPos = grassTransform;
        barrel_Transform.gameObject.SetActive(false);
        grass_Transform.gameObject.SetActive(true);
        grass_Transform.DOLocalMoveZ(-500, 0.5f).SetLoops(-1, LoopType.Yoyo);
        scene_12_arrow.DOLocalMoveY(300, 0.5f).SetLoops(-1, LoopType.Yoyo);
        scene_12_dialogPanel.GetComponent<RectTransform>().localScale = Vector3.zero;
        scene_12_dialogPanel.GetComponent<RectTransform>().DOScale(Vector3.one, _animSpeed).SetEase(Ease.OutElastic, 2, 1f);
        main_joystick_panel.SetActive(true);
        left_joystick_panel.SetActive(true);
        right_joystick_panel.SetActive(false);
        scene_12_Text.text = tManager.dialogs[10];
    }

    /// <summary>
    /// Hides the joystick panel, mission button, gun panel and popup directly. It bypasses
    /// AllSetPopupState, so the overlay and step panels keep their current state.
    /// </summary>
    public void DisableAllElements()
    {
        main_joystick_panel.SetActive(false);
        scene_11_mission_button.SetActive(false);
        gunPanelGO.SetActive(false);
        allSetPopup.SetActive(false);
    }

    /// <summary>
    /// Goes through Invoke with zero delay, so LoadUIScene runs on Unity's invoke schedule rather
    /// than inside this call. A CancelInvoke from Load_Scene_1 to Load_Scene_4 before then drops
    /// it.
    /// </summary>
    public void LoadUISceneInvoke()
    {
        Invoke("LoadUIScene", 0f);
    }

    /// <summary>
    /// Ends the tutorial. It stores 1 under the "Tutorial" PlayerPrefs key, hides the glow and skip
    /// button, and starts play through the main menu handler. isTutorial is cleared only after
    /// OnPlayClicked returns, so that call still sees it true.
    /// </summary>
    public void LoadUIScene()
    {
        Debug.LogError("uiuiuiuiuiuiuiuiu");
        PlayerPrefs.SetInt("Tutorial", 1);
        glowAnim.gameObject.SetActive(false);
        skipButton.SetActive(false);
        UIHandler.instance.mainMenuHandler.OnPlayClicked();

        GameController.Instance.isTutorial = false;
    }

    /// <summary>
    /// Totals joystick hold time in timer and advances from step 3 to 4 once the total reaches
    /// three seconds. On press, a zero timer records the press time; otherwise timer becomes press
    /// time minus the total so far. On release, the subtraction gives the new total. Example: press
    /// at 10 (timer 10), release at 12 (timer 2, no advance); press at 15 (timer 13), release at 17
    /// (timer 4), and Load_Scene_4 runs if currentScene is 3.
    /// </summary>
    public void OnMoveJoystick(bool started)
    {
        if (started)
        {
            if (timer <= 0)
            {
                timer = Time.timeSinceLevelLoad;
            }
            else
            {
                timer = Time.timeSinceLevelLoad - timer;
            }


            // Any press hides the step-3 panel, whatever the current step is.
            scene_3_panel.SetActive(false);

        }
        else
        {
            timer = Time.timeSinceLevelLoad - timer;
            if (timer >= 3 && currentScene == 3)
            {
                Load_Scene_4();
            }
        }
    }

    /// <summary>
    /// Advances from step 4 to 5. Calls in any other step are ignored, so repeated triggers cannot
    /// skip ahead.
    /// </summary>
    public void OnEnterBarrelVicinity()
    {
        if (currentScene == 4)
        {
            Load_Scene_5();
        }
    }

    /// <summary>
    /// Acts only during step 5. It replays the pop-in on the step-5 dialog, hides its arrow and
    /// replaces the text with a fixed string rather than one from tManager.dialogs. currentScene
    /// stays 5.
    /// </summary>
    public void OnBarrelExploded()
    {
        if (currentScene == 5)
        {
            scene_5_dialogPanel.GetComponent<RectTransform>().localScale = Vector3.zero;
            scene_5_dialogPanel.GetComponent<RectTransform>().DOScale(Vector3.one, _animSpeed).SetEase(Ease.OutElastic, 2, 1f);
            scene_5_arrow.gameObject.SetActive(false);
            scene_5_Text.text = "Great! now collect the bullet points, which will get converted into bullets automatically.";
        }
    }

    /// <summary>
    /// Shows the popup after 2 seconds. OpenAllState sets allSetPopup active directly, so
    /// AllSetPopupState's overlay and panel cleanup does not run. A CancelInvoke from Load_Scene_1
    /// to Load_Scene_4 during the wait stops it.
    /// </summary>
    public void OpenAllStatePopup()
    {
        Invoke("OpenAllState", 2);
    }

    void OpenAllState()
    {
        allSetPopup.SetActive(true);
    }

    /// <summary>
    /// Redraws the route each frame from scratch. If CalculatePath finds no route, corners is empty
    /// and the line has no points that frame. Each corner is lifted 0.2 units in y so the line sits
    /// slightly above the walkable surface.
    /// </summary>
    private void Update()
    {
        if (!canShowLine)
        {
            lRenderer.positionCount = 0;
            return;
        }
        NavMesh.CalculatePath(startPos.position, targetPos.position, NavMesh.AllAreas, path);  //calculate the path
        lRenderer.positionCount = path.corners.Length;                              //set the array of positions to the amount of corners
        for (int i = 0; i < path.corners.Length; i++)
        {
            lRenderer.SetPosition(i, new Vector3(path.corners[i].x, path.corners[i].y + 0.2f, path.corners[i].z));               //go through each corner and set that to the line renderer's position
        }
    }
}
