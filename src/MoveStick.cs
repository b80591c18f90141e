/*
 * Gives the move stick its axis names and MOVE type, and keeps the player state in step with
 * touches: a press starts walking, switching to shoot-walking if a shot is in progress, and a
 * release reverses that.
 */
using UnityEngine.EventSystems;

public class MoveStick : JoystickController
{
    protected override string horizontalAxisName => "Horizontal";

    protected override string verticalAxisName => "Vertical";

    public override JoystickController.JoystickType joystickType => JoystickController.JoystickType.MOVE;

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        // Pressing while SHOOTING becomes SHOOT_WALKING. Any other state, including SHOOT_WALKING,
        // becomes WALKING.
        if (playerController.state.CurrentState == PlayerState.State.SHOOTING)
        {
            playerController.state.CurrentState = PlayerState.State.SHOOT_WALKING;
        }

        else
        {
            playerController.state.CurrentState = PlayerState.State.WALKING;
        }

    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        // Releasing from SHOOT_WALKING returns to SHOOTING. Any other state becomes IDLE.
        if (playerController.state.CurrentState == PlayerState.State.SHOOT_WALKING)
        {
            playerController.state.CurrentState = PlayerState.State.SHOOTING;
        }

        else
        {
            playerController.state.CurrentState = PlayerState.State.IDLE;
        }

    }
}
