using UnityEngine;

/// <summary>
/// On character prefabs: a preview copy switches off its scripts so it only stands there.
/// </summary>
public class DisableAllScripts : MonoBehaviour
{
    public void DisableScripts()
    {
        foreach (MonoBehaviour script in GetComponentsInChildren<MonoBehaviour>())
        {
            if (script != this)
            {
                script.enabled = false;
            }
        }
    }
}
