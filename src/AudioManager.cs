using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent sound player. No audio is mixed here: it keeps the names of the sounds playing,
/// which StopSound removes.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public List<string> playing = new List<string>();

    void Awake()
    {
        BattleCowExt.KeepSingle(this, ref instance);
    }

    public void PlaySound(string soundName)
    {
        if (!playing.Contains(soundName))
        {
            playing.Add(soundName);
        }
    }

    public void StopSound(string soundName)
    {
        playing.Remove(soundName);
    }
}
