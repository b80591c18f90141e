using UnityEngine;

/// <summary>
/// Persistent sound player. There is no audio device here, so a sound is played or stopped silently.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    void Awake()
    {
        BattleCowExt.KeepSingle(this, ref instance);
    }

    public void PlaySound(string soundName)
    {
    }

    public void StopSound(string soundName)
    {
    }
}
