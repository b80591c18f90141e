using System;
using System.Collections.Generic;

/// <summary>
/// One entry of the pen layout: a prefab of the environment bundle and every place it stands.
/// </summary>
[Serializable]
public class CommonObject
{
    public string prefabName;
    public List<JsonTransform> transforms;
}
