/// <summary>
/// Posted message: an id plus an argument array, read by index, giving null past the end.
/// </summary>
public class Notification
{
    public NotificationID id;
    private object[] info;

    public Notification(NotificationID id, object[] info)
    {
        this.id = id;
        this.info = info;
    }

    public object GetInfo(int index)
    {
        return index < info.Length ? info[index] : null;
    }
}
