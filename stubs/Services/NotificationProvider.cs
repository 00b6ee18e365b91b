// Stand-in for the device's local notifications: reads its context's default options and sends nothing.
using BrataRen.Framework.Context;
using UnityEngine;

namespace BrataRen.Framework.Notification
{
    public class NotificationProvider : INotification
    {
        private readonly NotificationOptions defaultOptions =
            ContextBuilder.GetData<NotificationOptions>(NotificationServiceConstants.CONTEXT_NAME, NotificationServiceConstants.DEFAULT_OPTIONS);

        public NotificationProvider()
        {
            Debug.Log("Local notifications with icon " + this.defaultOptions.SmallIcon);
        }
    }
}
