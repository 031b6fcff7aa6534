/*
 * Logs the alert text as an error and ignores the callbacks, type and parameter.
 */
using UnityEngine;

public class Alert
{
    public static void Init(string text, object onOk, object onCancel, int type, object param)
    {
        Debug.LogError(text);
    }
}
