using UnityEngine;

public class SoundManager
{
    /// <summary>
    /// There is no audio device here: the clip is logged.
    /// </summary>
    public static void PlaySFX(string path)
    {
        Debug.Log("sfx " + path);
    }
}
