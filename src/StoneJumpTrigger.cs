/*
 * Sets the game's pending action from trigger contacts. A trigger with cowOnBoard set offers
 * STONE_OUT when it touches a Bridge-tagged collider and records that bridge. One without it
 * offers STONE_IN when the Player enters and registers itself as the stone in contact.
 */
using UnityEngine;

public class StoneJumpTrigger : MonoBehaviour
{
    public bool cowOnBoard;
    private void OnTriggerEnter(Collider other)
    {
        if (cowOnBoard && other.CompareTag("Bridge"))
        {
            StoneController.Instance.bridge = other.transform;
            GameController.Instance.Action = GameController.Actions.STONE_OUT;
        }

        if (!cowOnBoard && other.CompareTag("Player"))
        {
            GameController.Instance.Action = GameController.Actions.STONE_IN;
            StoneController.Instance.currentStoneInContact = this;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Leaving resets the action to NONE even if another contact has since set a different
        // action.
        if (cowOnBoard && other.CompareTag("Bridge"))
        {
            GameController.Instance.Action = GameController.Actions.NONE;
        }

        if (!cowOnBoard && other.CompareTag("Player"))
        {
            GameController.Instance.Action = GameController.Actions.NONE;
        }
    }
}
