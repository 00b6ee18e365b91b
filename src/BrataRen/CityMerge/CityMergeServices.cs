/*
 * Boots the service layer once. Initialize writes context data, passes GGApp.Init a config holding
 * A/B test callbacks and a data-wipe callback, and listens for "ggapp-init-complete". When that
 * event fires, InitGGAppCallback registers the services with the ServiceLocator, links providers
 * to each other, sets the initialized flag and runs the caller's completion action. The public
 * getters only query the locator, so they return registered services only after that event.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.Context;
using BrataRen.CityMerge.Data;
using UnityEngine;

using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.Store;
using BrataRen.Framework.Services.Advertising;
using BrataRen.Framework.Pooling;
using BrataRen.Framework.Services.ABTest;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.InstrumentsSDK;
using BrataRen.Framework.Services.OFACIntegrationSDK;
using BrataRen.Framework.Services.Firebase;
using BrataRen.Framework.Services.DataPolicy;
using BrataRen.Framework.Services.User;
using BrataRen.Framework.Notification;
using BrataRen.Framework.GGAnalytics.SDK;
using BrataRen.Framework.Core.EventSystem;
using BrataRen.Framework.Core.App;
using BrataRen.Framework.Core;
namespace BrataRen.CityMerge
{
    public static class CityMergeServices
    {
        private static bool isInitialized = false;
        private static System.Action _onComplete = null;
        
        /// <summary>
        /// The flag is set only in the event callback, so only calls made after it return early;
        /// onComplete overwrites any earlier stored action and runs from that callback.
        /// </summary>
        public static void Initialize(Action onComplete)
        {
            if (isInitialized)
            {
                return;
            }
            ContextInitializer.Initialize();
            _onComplete = onComplete;
            var applicationId = "YOUR_APPLICATION_ID";

	        // Added before GGApp.Init so a listener is already in place when the completion event
	        // is raised.
	        EventDispatcher.AddEventListener("ggapp-init-complete", InitGGAppCallback, true);

            GGApp.Init(
                new GGAppConfig(
                    applicationId,
                    OnABSuccess,
                    OnABFail,
                    OnABExitTest,
                    OnABTestBootFlowCompleted,
                    DeleteDataFromDevice
                )
            );
        }
        
        /// <summary>
        /// Wipes local data: analytics data, all database entries and all PlayerPrefs, with Save
        /// writing the PlayerPrefs deletion to disk. It needs the analytics and persistency
        /// services in the locator.
        /// </summary>
        private static void DeleteDataFromDevice()
        {
            GetAnalyticsService().DestroyAnalyticsData();
	        GetDB().DeleteAll();
	        PlayerPrefs.DeleteAll();
	        PlayerPrefs.Save();
        }

        private static void InitGGAppCallback(string i_eventType, Dictionary<string, object> i_payload)
        {
           // Each key is the type later passed to GetService; IPersistencyService,
           // IAnalyticsService, IUserService and IGDPRClientService are not added here, so this
           // call alone does not make them available.
           ServiceLocator.Instance.LoadServices(
				new Dictionary<Type, IService>{
					{typeof(IAdvertising), InitAdProvider()},
                    {typeof(DataProvider), GetDataProvider() },
                    {typeof(StoreProvider), GetStore()},
					{typeof(PoolProvider), GetPoolProvider()},
					{typeof(INotification), new NotificationProvider()},
                    {typeof(StackableService), new StackableService()},
                    {typeof(IAdProvider), new AdService()},
                    {typeof(IInstrumentsSDKService), new InstrumentsSDKService()},
					{typeof(IOFACIntegrationService), new OFACIntegrationService()},
					{typeof(IFirebaseService), new FirebaseService()},
                });

            // Must follow LoadServices, since every step in it fetches services from the locator.
            SetupDependecies();

            isInitialized = true;
            if (_onComplete != null)
            {
                _onComplete.Invoke();
            }
        }
        
        /// <summary>
        /// Links each provider to its backing service: data to persistence, store to data,
        /// stackables to persistence, and ads to analytics.
        /// </summary>
        private static void SetupDependecies()
        {
            ServiceLocator.Instance.GetService<DataProvider>().RegisterProvider(ServiceLocator.Instance.GetService<IPersistencyService>());
            ServiceLocator.Instance.GetService<StoreProvider>().RegisterProvider(ServiceLocator.Instance.GetService<DataProvider>());
            ServiceLocator.Instance.GetService<StackableService>().RegisterProvider(ServiceLocator.Instance.GetService<IPersistencyService>());
            CityMergeServices.GetAds().RegisterProvider(ServiceLocator.Instance.GetService<IAnalyticsService>());
        }

        public static IPersistencyService GetDB()
        {
            return ServiceLocator.Instance.GetService<IPersistencyService>();
        }

        public static IAdvertising GetAds()
        {
            return ServiceLocator.Instance.GetService<IAdvertising>();
        }
        
        public static IAdProvider GetAdManager()
        {
            return ServiceLocator.Instance.GetService<IAdProvider>();
        }

        public static StackableService GetStackableService()
        {
            return ServiceLocator.Instance.GetService<StackableService>();
        }
        
        /// <summary>
        /// Creates a new DataProvider on each call; only the instance passed to LoadServices is
        /// returned by the locator.
        /// </summary>
        private static DataProvider GetDataProvider()
        {
            return new DataProvider();
        }

        /// <summary>
        /// Loads the pool asset named "PoolingSystem" from Resources; the result is null if no such
        /// asset exists.
        /// </summary>
        private static PoolProvider GetPoolProvider()
        {
            return Resources.Load<PoolProvider>("PoolingSystem");
        }

        private static IAnalyticsService GetAnalyticsService()
        {
            return ServiceLocator.Instance.GetService<IAnalyticsService>();
        }

        public static IUserService GetUserService()
		{
			return ServiceLocator.Instance.GetService<IUserService>();
		}
		
		public static IGDPRClientService GetGdprClientService()
		{
			return ServiceLocator.Instance.GetService<IGDPRClientService>();
		}

        
        private static void GdprCallback()
	    {
		    GetAnalyticsService().DestroyAnalyticsData();
		    GetDB().DeleteAll();
		    PlayerPrefs.DeleteAll();
		    PlayerPrefs.Save();
	    }
        /// <summary>
        /// Ad-unit IDs and test mode come from MoPubAdConfig, with one banner type and one
        /// interstitial type.
        /// </summary>
        private static IAdvertising InitAdProvider()
        {
            return new MoPubAdapter(
                MoPubAdConfig.IDs, 
                bannerType: "BANNER", 
                testMode: MoPubAdConfig.TestMode,
                interstitialTypes: new [] { "INTERSTITIAL" }
			);
        }

        public static void OnABSuccess(ABTestInstanceData iTestInstanceData)
        {
        }

        private static void OnABTestBootFlowCompleted()
        {

        }

        private static void OnABExitTest(string i_testkey, string i_extrapayload)
        {
        }

        public static void OnABFail(int iErrorCode , string iErrorMessage)
        {
        }

        /// <summary>
        /// Always returns the Android store adapter, with no platform check here.
        /// </summary>
        private static StoreProvider GetStore()
		{
			return new AndroidStoreAdapter();
		}
    }
}
