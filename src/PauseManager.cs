using UnityEngine;

/// <summary>
/// Stops and resumes scaled time in farm and pen scenes; tweens set to unscaled time run on.
/// </summary>
public class PauseManager : MonoBehaviour
{
    public void PauseGame()
    {
        Time.timeScale = 0;
    }

    public void UnPauseGame()
    {
        Time.timeScale = 1;
    }
}
