// Stand-in for the App Center SDK (Microsoft.AppCenter, Microsoft.AppCenter.Push), not served by
// NuGet: no service is reached. Start marks the SDK configured, and the phone stand-in delivers a
// notification through Push.Deliver.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static bool Configured { get; private set; }

        public static void Start(string appSecret, params Type[] services)
        {
            Configured = true;
        }
    }
}

namespace Microsoft.AppCenter.Push
{
    public class PushNotificationReceivedEventArgs : EventArgs
    {
        public IDictionary<string, string> CustomData { get; set; }
    }

    public class Push
    {
        public static event EventHandler<PushNotificationReceivedEventArgs> PushNotificationReceived;

        /// <summary>
        /// Hands a notification with this custom data to the app, as the phone does when one
        /// arrives.
        /// </summary>
        public static void Deliver(IDictionary<string, string> customData)
        {
            PushNotificationReceived?.Invoke(null, new PushNotificationReceivedEventArgs { CustomData = customData });
        }
    }
}
