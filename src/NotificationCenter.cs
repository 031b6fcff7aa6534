/*
 * Publish-subscribe hub keyed by NotificationID. Listeners register per id, and PostNotification
 * wraps its arguments in one Notification that every listener of that id receives.
 */
using System;
using System.Collections.Generic;

public class NotificationCenter
{
    private Dictionary<NotificationID, List<Action<Notification>>> listeners = new Dictionary<NotificationID, List<Action<Notification>>>();

    public void AddListener(NotificationID id, Action<Notification> listener)
    {
        if (!listeners.ContainsKey(id))
        {
            listeners[id] = new List<Action<Notification>>();
        }
        listeners[id].Add(listener);
    }

    public void RemoveListener(NotificationID id, Action<Notification> listener)
    {
        if (listeners.ContainsKey(id))
        {
            listeners[id].Remove(listener);
        }
    }

    public void PostNotification(NotificationID id, params object[] info)
    {
        if (!listeners.ContainsKey(id)) { return; }
        Notification notification = new Notification(id, info);
        // The loop runs over a copy, so a listener can add or remove listeners during a post;
        // those changes take effect from the next post.
        foreach (Action<Notification> listener in listeners[id].ToArray())
        {
            listener(notification);
        }
    }
}
