/*
 * Stores a vector's x, y and z as serializable floats for the pen layout, and ToVector3 turns them
 * back into a Unity Vector3.
 */
using System;
using UnityEngine;

[Serializable]
public class JsonVector
{
    public float x;
    public float y;
    public float z;

    public Vector3 ToVector3()
    {
        return new Vector3(x, y, z);
    }
}
