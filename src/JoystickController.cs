using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// An on-screen stick. The drag from the press point, over range pixels, is the input (x, 0, y),
/// published on the stick's virtual axes and handed to the cow's IPlayerHandler.
/// </summary>
public abstract class JoystickController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public enum JoystickType
    {
        MOVE,
        SHOOT
    }

    public float range = 100f;

    protected PlayerController playerController;

    protected abstract string horizontalAxisName { get; }

    protected abstract string verticalAxisName { get; }

    public abstract JoystickType joystickType { get; }

    CrossPlatformInputManager.VirtualAxis horizontalAxis;
    CrossPlatformInputManager.VirtualAxis verticalAxis;
    Vector2 pressPosition;
    Vector3 input;
    bool held;

    // The sticks live in the persistent UI, so the cow is looked up again in every scene.
    bool CowAlive
    {
        get
        {
            FindCow();
            return !playerController.healthManager.isDead;
        }
    }

    void FindCow()
    {
        if (playerController == null)
        {
            playerController = FindObjectOfType<PlayerController>();
        }
    }

    void OnEnable()
    {
        horizontalAxis = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
        CrossPlatformInputManager.RegisterVirtualAxis(horizontalAxis);
        verticalAxis = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
        CrossPlatformInputManager.RegisterVirtualAxis(verticalAxis);
    }

    // Hidden under a popup: the stick lets go and the cow stops.
    void OnDisable()
    {
        horizontalAxis.Remove();
        verticalAxis.Remove();
        if (held && playerController != null)
        {
            playerController.OnJoysticksDisabled();
        }
        held = false;
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        FindCow();
        held = true;
        pressPosition = eventData.position;
        SetInput(Vector3.zero);
        playerController.OnJoystickPressed(joystickType);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (held)
        {
            SetInput(Vector3.ClampMagnitude((eventData.position - pressPosition) / range, 1f));
        }
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        held = false;
        SetInput(Vector3.zero);
        // A dead cow does not fire, but a released move stick always lets it stand.
        if (joystickType == JoystickType.MOVE || CowAlive)
        {
            playerController.OnJoystickReleased(joystickType);
        }
    }

    // Screen x and y of the drag become the ground's x and z.
    void SetInput(Vector3 offset)
    {
        input = new Vector3(offset.x, 0, offset.y);
        horizontalAxis.Update(offset.x);
        verticalAxis.Update(offset.y);
    }

    // Walking sets the body's velocity, so input is handed over on the physics step.
    void FixedUpdate()
    {
        if (!held || Vector3.Magnitude(input) == 0 || !CowAlive)
        {
            return;
        }
        if (joystickType == JoystickType.MOVE)
        {
            playerController.OnMoveJoystick(input);
        }
        else
        {
            playerController.OnShootJoystick(input);
        }
    }
}
