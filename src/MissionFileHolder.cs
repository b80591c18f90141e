/*
 * Holds a mission TextAsset for the inspector; Start and Update are empty.
 */
using UnityEngine;

public class MissionFileHolder : MonoBehaviour
{
    public TextAsset missionFile;
    void Start()
    {
    }

    private void Update()
    {
        
    }
}
