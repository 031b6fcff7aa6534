/*
 * Holds the tracking server URL; instance finds the scene's CloudNet component on first use and
 * caches it.
 */
using UnityEngine;

public class CloudNet : MonoBehaviour
{
    private static CloudNet _instance;

    public static CloudNet instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CloudNet>();
            }
            return _instance;
        }
    }

    public string trackingServer;
}
