using System.Collections.Generic;
using ReceiverSdk;

namespace IxroVo
{
    /// <summary>
    /// The notification bus: configuration values posted to the player and the notifications it sends back.
    /// </summary>
    public sealed partial class NotificationManagerManaged
    {
        private static NotificationManagerManaged g_DefaultManager;

        public static NotificationManagerManaged defaultNotificationManager()
        {
            if (g_DefaultManager == null)
                g_DefaultManager = new NotificationManagerManaged();
            return g_DefaultManager;
        }

        /// <summary>
        /// Every handler added for the name gets its own copy of theData, on the player's thread.
        /// </summary>
        public void PostNotification(string Name, Dictionary<string, object> theData)
        {
            Sdk.PostNotification(Name, theData);
        }

        public object AddNotification(string Name, NotificationHandler Handler)
        {
            NotificationManaged listener = new NotificationManaged();
            listener.ListenerEvent += Handler;
            return Sdk.Observe(Name, listener.raise_ListenerEvent);
        }
    }
}
