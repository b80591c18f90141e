using UnityEngine;

/// <summary>
/// Boards, steers and leaves the boats of a farm (the action button calls OnBoardBoat and
/// OnDeboardBoat). The cow jumps aboard, and while it surfs the boat moves with it.
/// </summary>
public class BoatController2 : MonoBehaviour, IBoatHandler
{
    public static BoatController2 Instance;

    public float jumpUp = 5f;
    public float jumpForward = 3f;
    public float boatSpeed = 4f;

    BoatJumpTrigger boat;
    BoatJumpTrigger deboardingPoint;

    void Awake()
    {
        Instance = this;
    }

    public void OnBoatApproached(BoatJumpTrigger boardingPoint)
    {
        boat = boardingPoint;
    }

    public void OnBridgeApproached(BoatJumpTrigger _deboardingPoint)
    {
        deboardingPoint = _deboardingPoint;
    }

    public void OnBoardBoat()
    {
        PlayerController cow = GameManager.Instance._Player;
        cow.BoatJump(JumpForce(cow.transform.position, boat.transform.position), () =>
        {
            cow.transform.position = boat.transform.position;
            cow.isOnBoat = true;
            boat.cowOnBoard = true;
            GameController.Instance.Action = GameController.Actions.NONE;
        });
    }

    public void OnDeboardBoat()
    {
        PlayerController cow = GameManager.Instance._Player;
        Transform bridge = deboardingPoint.bridge;
        cow.BoatJump(JumpForce(cow.transform.position, bridge.position), () =>
        {
            cow.transform.position = bridge.position;
            cow.isOnBoat = false;
            deboardingPoint.cowOnBoard = false;
            GameController.Instance.Action = GameController.Actions.NONE;
        });
    }

    // Same speed as the surfing cow (LocoMotion2 sets its velocity to input × 4), so it stays aboard.
    public void MoveBoat(Vector3 input)
    {
        Vector3 step = new Vector3(input.x, 0, input.z);
        boat.transform.position += step * boatSpeed * Time.fixedDeltaTime;
        if (Vector3.Magnitude(step) > 0)
        {
            boat.transform.rotation = Quaternion.LookRotation(step);
        }
    }

    Vector3 JumpForce(Vector3 from, Vector3 to)
    {
        Vector3 across = to - from;
        across.y = 0;
        return across.normalized * jumpForward + Vector3.up * jumpUp;
    }
}
