/// <summary>
/// Receives mission progress: each completion with a count, and completion of the whole set.
/// </summary>
public interface IMissionHandler
{
    void OnMissionComplete(int missionsCompleted);

    void OnAllMissionsCompleted();
}
