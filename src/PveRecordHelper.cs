using UnityEngine;

public class PveRecordHelper
{
    /// <summary>
    /// Marks the entered level cleared.
    /// </summary>
    public static void LevelRecord()
    {
        Singleton<PveEntranceRecord>.Instance.cleared = true;
        Debug.Log("level cleared");
    }
}
