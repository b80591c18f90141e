using UnityEngine;

/// <summary>
/// A copy of a transform's pose that outlives the transform (BattleCowExt.CopyTransform).
/// </summary>
public struct TransformSnapshot
{
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 localScale;
}
