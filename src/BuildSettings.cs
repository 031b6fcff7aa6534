/*
 * Holds the build's BraneVioID; instance finds the scene's BuildSettings component on first use
 * and caches it.
 */
using UnityEngine;

public class BuildSettings : MonoBehaviour
{
    private static BuildSettings _instance;

    public static BuildSettings instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BuildSettings>();
            }
            return _instance;
        }
    }

    public string BraneVioID;
}
