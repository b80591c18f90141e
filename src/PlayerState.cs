using UnityEngine;

/// <summary>
/// What the cow is doing, as the sticks and the death sequence set it.
/// </summary>
public class PlayerState
{
    public enum State
    {
        IDLE,
        WALKING,
        SHOOTING,
        SHOOT_WALKING,
        DIE
    }

    public State CurrentState { get; set; }

    public PlayerState(Transform player)
    {
        CurrentState = State.IDLE;
    }
}
