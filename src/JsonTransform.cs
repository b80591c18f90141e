using System;

/// <summary>
/// A transform as the pen layout stores it.
/// </summary>
[Serializable]
public class JsonTransform
{
    public JsonVector localPosition;
    public JsonVector localScale;
    public JsonVector localEulerAngles;
}
