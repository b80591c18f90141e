using UnityEngine;

/// <summary>
/// On the rescued-pen prefab: hands out its walking paths in turn, one to each friend placed in it.
/// </summary>
public class GetPathLists : MonoBehaviour
{
    public Transform[] paths;

    int next;

    public Transform AssignCurves()
    {
        return paths[next++ % paths.Length];
    }
}
