// Stand-in for the OneSignal push SDK. Not OneSignal: StartInit(...).EndInit() logs that push
// notifications start; the opened handler is kept for a test to call.
using UnityEngine;

public class OSNotificationOpenedResult { }

public class OneSignal
{
    public enum OSInFocusDisplayOption { InAppAlert, Notification }
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public static OSInFocusDisplayOption inFocusDisplayType { get; set; } = OSInFocusDisplayOption.InAppAlert;
    public static NotificationOpened OpenedHandler { get; private set; }
    public static bool Started { get; private set; }

    public class UnityBuilder
    {
        internal string appId;
        public UnityBuilder HandleNotificationOpened(NotificationOpened handler) { OpenedHandler = handler; return this; }
        public void EndInit() { Started = true; Debug.Log("OneSignal started for " + appId); }
    }

    public static UnityBuilder StartInit(string appId, string googleProjectNumber = null) { return new UnityBuilder { appId = appId }; }
}
