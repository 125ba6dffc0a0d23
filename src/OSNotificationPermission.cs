/// <summary>
/// Notification permission states with explicit values, from 0 for NotDetermined to 2 for
/// Authorized.
/// </summary>
public enum OSNotificationPermission
{
    NotDetermined = 0,
    Denied = 1,
    Authorized = 2,
}
