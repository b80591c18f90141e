using System;

/// <summary>
/// A transform as the pen layout stores it (the name keeps the layout's spelling).
/// </summary>
[Serializable]
public class JsonTranform
{
    public JsonVector localPosition;
    public JsonVector localScale;
    public JsonVector localEulerAngles;
}
