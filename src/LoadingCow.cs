using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent loading overlay: shown before a scene change and hidden once the next scene runs.
/// </summary>
public class LoadingCow : MonoBehaviour
{
    public static LoadingCow instance;

    public GameObject loadingScreen;

    void Awake()
    {
        BattleCowExt.KeepSingle(this, ref instance);
    }

    public void EnableLoading()
    {
        loadingScreen.SetActive(true);
        StartCoroutine(HideWhenLoaded(SceneManager.GetActiveScene().name));
    }

    IEnumerator HideWhenLoaded(string fromScene)
    {
        while (SceneManager.GetActiveScene().name == fromScene)
        {
            yield return null;
        }
        yield return null;
        loadingScreen.SetActive(false);
    }
}
