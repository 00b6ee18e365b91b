/*
 * Writes configuration into named contexts through ContextBuilder: analytics settings (async
 * buffering, application id, Adjust tokens and an empty custom event token map), default
 * notification options, and GDPR client settings. CityMergeServices.Initialize calls this before
 * GGApp.Init.
 */
using System.Collections.Generic;
using BrataRen.Framework.Context;
using BrataRen.Framework.GGAnalytics.SDK;
using BrataRen.Framework.Notification;
using BrataRen.Framework.Services.DataPolicy;

namespace BrataRen.CityMerge
{
    public static class ContextInitializer
    {
        public static void Initialize()
        {
			// Notification defaults use the named small and large icons, with no sound or
			// vibration, a minute interval with zero offset, and no send on close.
			ContextBuilder.Create()
				.BeginContext("AnalyticsService")
				.PutData("BufferType", BufferType.ASYNC)
				.PutData("ApplicationId", "YOUR_APPLICATION_ID")
				.PutData("AdjustAppToken", "YOUR_ADJUST_APP_TOKEN")
				.PutData("AdjustAttributionEventToken", "...")
				.PutData("AdjustRevenueEventToken", "...")
				.PutData("AdjustCustomEventTokenMap",
					new Dictionary<string, string>()
				)
                .EndContext()
                .BeginContext(NotificationServiceConstants.CONTEXT_NAME)
                .PutData(NotificationServiceConstants.DEFAULT_OPTIONS,
                    new NotificationOptions(
                        smallIcon: "ic_stat_mergetown",
                        largeIcon: "ic_launcher",
                        sound: false,
                        customSound: null,
                        content: null,
                        title: null,
                        sendOnClose: false,
                        intervalType: NotificationInterval.MINUTE,
                        notificationTimeOffsetInMinutes: 0,
                        playVibration: false,
                        link: null,
                        badgeNumber: null,
                        subText: null,
                        color: null
                    )
                )
                .EndContext();
      
          
        // A separate builder chain stores the GDPR client's hash code and a rollback time scale of
        // 1.
        ContextBuilder.Create()
            .BeginContext("GDPRClientService")
                .PutData("HashSecretCode", "YOUR_HASH_SECRET_CODE")
                .PutData("RollbackTimeScaleValue", 1f)
            .EndContext();

        }
    }  
}
