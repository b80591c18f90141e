/// <summary>
/// Receives boat events: nearing a boarding or bridge trigger, which is passed in, and boarding or
/// leaving.
/// </summary>
public interface IBoatHandler
{
    void OnBoatApproached(BoatJumpTrigger boardingPoint);

    void OnBridgeApproached(BoatJumpTrigger deboardingPoint);

    void OnBoardBoat();

    void OnDeboardBoat();
}
