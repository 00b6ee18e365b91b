/*
 * Declares the notification service's marker interface, its constant context strings, an interval
 * enum and an immutable settings record for one notification.
 */
using BrataRen.Framework.Services;

namespace BrataRen.Framework.Notification
{
    /// <summary>
    /// Marker interface; it adds nothing to IService.
    /// </summary>
    public interface INotification : IService
    {
    }

    public static class NotificationServiceConstants
    {
        /// <summary>
        /// Constant context name and options key strings for the notification service.
        /// </summary>
        public const string CONTEXT_NAME = "NotificationService";
        public const string DEFAULT_OPTIONS = "DefaultOptions";
    }

    public enum NotificationInterval
    {
        /// <summary>
        /// The only interval value defined.
        /// </summary>
        MINUTE
    }

    /// <summary>
    /// Every field is readonly and set once by the constructor, so a built options object does not
    /// change; changing any setting means creating a new one.
    /// </summary>
    public class NotificationOptions
    {
        public readonly string SmallIcon;
        public readonly string LargeIcon;
        public readonly bool Sound;
        public readonly string CustomSound;
        public readonly string Content;
        public readonly string Title;
        public readonly bool SendOnClose;
        public readonly NotificationInterval IntervalType;
        public readonly int NotificationTimeOffsetInMinutes;
        public readonly bool PlayVibration;
        public readonly string Link;
        /// <summary>
        /// Nullable, so a caller can leave the badge number unset.
        /// </summary>
        public readonly int? BadgeNumber;
        public readonly string SubText;
        public readonly string Color;

        public NotificationOptions(string smallIcon, string largeIcon, bool sound, string customSound, string content,
            string title, bool sendOnClose, NotificationInterval intervalType, int notificationTimeOffsetInMinutes,
            bool playVibration, string link, int? badgeNumber, string subText, string color)
        {
            this.SmallIcon = smallIcon;
            this.LargeIcon = largeIcon;
            this.Sound = sound;
            this.CustomSound = customSound;
            this.Content = content;
            this.Title = title;
            this.SendOnClose = sendOnClose;
            this.IntervalType = intervalType;
            this.NotificationTimeOffsetInMinutes = notificationTimeOffsetInMinutes;
            this.PlayVibration = playVibration;
            this.Link = link;
            this.BadgeNumber = badgeNumber;
            this.SubText = subText;
            this.Color = color;
        }
    }
}
