/*
 * Camera state that skill code can lock to one player. While a player id is locked, only calls
 * with that id change the zoom (ppm) or the look-at point, and unlocking by that same player
 * restores ppm to 100.
 */
using UnityEngine;

/// <summary>
/// The battle camera: follows the battle, or is locked on one player's skill with its zoom and look-at.
/// </summary>
public class GameCamera : MonoBehaviour
{
    private static GameCamera _instance;

    public static GameCamera instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameCamera>();
            }
            return _instance;
        }
    }

    public bool follow = true;
    /// <summary>
    /// 0 means no player holds the lock.
    /// </summary>
    public int lockedPlayer;
    public int ppm = 100;
    public Vector3 lookAt;

    public void SkillLockCamera(int playerID)
    {
        // A new lock replaces an earlier one without resetting ppm.
        lockedPlayer = playerID;
    }

    public void SkillUnlockCamera(int playerID)
    {
        if (lockedPlayer == playerID)
        {
            lockedPlayer = 0;
            ppm = 100;
        }
    }

    public void SkillSetPPM(int playerID, int value)
    {
        if (lockedPlayer == playerID)
        {
            ppm = value;
        }
    }

    public void SkillLookAt(int playerID, Vector3 pos, float time)
    {
        if (lockedPlayer == playerID)
        {
            // Attack.Tick writes lookAt directly, without this lock check.
            lookAt = pos;
        }
    }
}
