using UnityEngine;

/// <summary>
/// Sits on a boat (trigger collider, with a Rigidbody so it meets bridges). While the cow is aboard
/// it watches for a bridge to leave by; otherwise it watches for the cow to come near.
/// </summary>
public class BoatJumpTrigger : MonoBehaviour
{
    public bool cowOnBoard;
    public Transform bridge;

    private void OnTriggerEnter(Collider other)
    {
        if (cowOnBoard && other.CompareTag("Bridge"))
        {
            bridge = other.transform;
            GameController.Instance.Action = GameController.Actions.BOAT_OUT;
            BoatController2.Instance.OnBridgeApproached(this);
        }

        if (!cowOnBoard && other.CompareTag("Player"))
        {
            GameController.Instance.Action = GameController.Actions.BOAT_IN;
            BoatController2.Instance.OnBoatApproached(this);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if ((cowOnBoard && other.CompareTag("Bridge")) || (!cowOnBoard && other.CompareTag("Player")))
        {
            GameController.Instance.Action = GameController.Actions.NONE;
        }
    }
}
