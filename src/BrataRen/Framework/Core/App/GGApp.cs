/*
 * Boots the framework. GGApp.Init registers the persistency, analytics, user and GDPR services in
 * ServiceLocator, starts the AB test boot flow with the config's callbacks, and then dispatches
 * "ggapp-init-complete". GGAppConfig only carries the application id and those callbacks. The
 * services go in first because any GetService call for them returns null until this point.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.Core.EventSystem;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.ABTest;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.DataPolicy;
using BrataRen.Framework.Services.User;

namespace BrataRen.Framework.Core.App
{
    public class GGAppConfig
    {
        public GGAppConfig(string applicationId, Action<ABTestInstanceData> onABSuccess, Action<int, string> onABFail,
            Action<string, string> onABExitTest, Action onABTestBootFlowCompleted, Action onDeleteData)
        {
            this.ApplicationId = applicationId;
            this.OnABSuccess = onABSuccess;
            this.OnABFail = onABFail;
            this.OnABExitTest = onABExitTest;
            this.OnABTestBootFlowCompleted = onABTestBootFlowCompleted;
            // Passed to GDPRClientService when Init builds it.
            this.OnDeleteData = onDeleteData;
        }

        public string ApplicationId { get; }
        public Action<ABTestInstanceData> OnABSuccess { get; }
        public Action<int, string> OnABFail { get; }
        public Action<string, string> OnABExitTest { get; }
        public Action OnABTestBootFlowCompleted { get; }
        public Action OnDeleteData { get; }
    }

    /// <summary>
    /// Puts the app's base services in the locator, runs the AB test boot flow and then announces
    /// "ggapp-init-complete".
    /// </summary>
    public static class GGApp
    {
        public static void Init(GGAppConfig config)
        {
            // If Init runs again, LoadServices overwrites the entries for these four types.
            ServiceLocator.Instance.LoadServices(new Dictionary<Type, IService>
            {
                { typeof(IPersistencyService), new PlayerPrefsPersistencyService() },
                { typeof(IAnalyticsService), new AnalyticsService() },
                { typeof(IUserService), new UserService() },
                { typeof(IGDPRClientService), new GDPRClientService(config.OnDeleteData) }
            });
            ABTestClient.StartBootFlow(config);
            // EventDispatcher keeps no past events, so only listeners added before this line hear
            // it.
            EventDispatcher.DispatchEvent("ggapp-init-complete");
        }
    }
}
