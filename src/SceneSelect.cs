using UnityEngine;
using UnityEngine.SceneManagement;
 
public class SceneSelect : MonoBehaviour
{
 
    /// <summary>
    /// Stores the farm index under "FarmIndex" and requests the scene named "Farm " followed by
    /// that index.
    /// </summary>
    public void OpenFarm(int farmIndex)
    {
        PlayerPrefs.SetInt("FarmIndex", farmIndex);
        PersistentData.Instance.SetNextLevel("Farm " + farmIndex);
    }

}
