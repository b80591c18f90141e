using UnityEngine.EventSystems;

/// <summary>
/// Shoot stick: held, the cow is shooting (walking too if the move stick is held); released, it
/// fires: a tap at the closest enemy, a drag along the aim ring.
/// </summary>
public class ShootStick : JoystickController
{
    protected override string horizontalAxisName => "HorizontalShoot";

    protected override string verticalAxisName => "VerticalShoot";

    public override JoystickController.JoystickType joystickType => JoystickController.JoystickType.SHOOT;

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if (playerController.state.CurrentState == PlayerState.State.WALKING)
        {
            playerController.state.CurrentState = PlayerState.State.SHOOT_WALKING;
        }
        else
        {
            playerController.state.CurrentState = PlayerState.State.SHOOTING;
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (playerController.state.CurrentState == PlayerState.State.SHOOT_WALKING)
        {
            playerController.state.CurrentState = PlayerState.State.WALKING;
        }
        else
        {
            playerController.state.CurrentState = PlayerState.State.IDLE;
        }
    }
}
