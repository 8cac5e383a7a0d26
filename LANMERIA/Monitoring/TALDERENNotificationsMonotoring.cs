using LANMERIA.Data;
using LANMERIA.Serializers;
using LANMERIA.UnityObjects;
using UnityEngine;


namespace LANMERIA.Monitoring
{
    /// <summary>
    /// Class resposible of implementing TALDERENNotifications for the common triggers and events.
    /// </summary>
    internal static class TALDERENNotificationsMonotoring
    {
        internal static void GameNotRegisteredNotification()
        {
            // Uses the NORMAL notification type rather than an error type. The last argument, 5f,
            // is passed as is.
            TALDERENNotificationManager. AddNotification(NotificationType.NORMAL, "Game not registered", "Please contact game developer!", 5f);
        }

    }

}
