using System;
using UnityEngine;

public class MyPage
{
    /// <summary>
    /// Opens the popup of that name, a GameObject with the script so named, and brings it to the front.
    /// </summary>
    public static GameObject RootPopUp(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent(Type.GetType(name));
        Singleton<NotificationCenter>.Instance.PostNotification(NotificationID.VIEW_BRING_TO_FRONT, name);
        return go;
    }
}
