/*
 * Receives player input: joystick positions for moving and shooting, press and release per
 * joystick, enabling and disabling, and boat jumps.
 */
using UnityEngine;
using UnityEngine.Events;

public interface IPlayerHandler
{
    void OnMoveJoystick(Vector3 currentPos);

    void OnShootJoystick(Vector3 currentPos);

    void OnJoystickPressed(JoystickController.JoystickType type);
    void OnJoystickReleased(JoystickController.JoystickType type);

    void OnJoysticksDisabled();

    void OnJoystickEnabled();

    void BoatJump(Vector3 force, UnityEngine.Events.UnityAction callback);
}
