/*
 * A farm-scene HUD that allows proceeding once all missions are done and turns the action button
 * into boarding or leaving the boat.
 */
using UnityEngine;

public class FarmHUD : HUDController{

    public override void OnDoneClick()
    {
        base.OnDoneClick();
    }

    public override void OnAllMissionsCompleted()
    {
        base.OnAllMissionsCompleted();
        canProceed = true;
    }

    public override void OnActionButton()
    {
        base.OnActionButton();
        // Dispatches on the pending action; any action other than the two boat ones does nothing
        // here.
        switch (GameController.Instance.Action)
        {
            case GameController.Actions.BOAT_IN:
                BoatController2.Instance.OnBoardBoat();
                break;
            case GameController.Actions.BOAT_OUT:
                BoatController2.Instance.OnDeboardBoat();
                break;
        }
    }
}
