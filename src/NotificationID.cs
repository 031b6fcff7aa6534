/// <summary>
/// Notification kinds; MyPage.RootPopUp posts VIEW_BRING_TO_FRONT.
/// </summary>
public enum NotificationID
{
    VIEW_BRING_TO_FRONT,
}
