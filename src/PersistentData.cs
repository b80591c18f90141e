using UnityEngine.SceneManagement;

/// <summary>
/// Carries the next level across a reload of the boot scene, whose GameLoader loads it.
/// </summary>
public class PersistentData
{
    private static PersistentData _instance;
    public static PersistentData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PersistentData();
            }
            return _instance;
        }
    }

    string nextLevel;

    public void SetNextLevel(string sceneName)
    {
        nextLevel = sceneName;
        SceneManager.LoadScene(0);
    }

    // The queued level, once; null when none is queued.
    public string TakeNextLevel()
    {
        string level = nextLevel;
        nextLevel = null;
        return level;
    }
}
