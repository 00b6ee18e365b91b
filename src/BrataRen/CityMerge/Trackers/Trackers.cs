/*
 * Builds flat string maps for analytics events and sends each one through the IAnalyticsService
 * held by ServiceLocator; every tracker class here goes through Tracker.Send. The analytics
 * service must be registered first, as GGApp.Init does, or GetService returns null and the call
 * throws.
 */
using System.Collections.Generic;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Analytics;

namespace BrataRen.CityMerge.Trackers
{
    internal static class Tracker
    {
        public static void Send(string eventName, Dictionary<string, string> parameters)
        {
            ServiceLocator.Instance.GetService<IAnalyticsService>().TrackEvent(eventName, parameters);
        }
    }

    public static class StoreFunnelTracker
    {
        /// <summary>
        /// Shared by every Track call until it is changed, so callers set it before tracking a
        /// step; a null value is sent as a null entry.
        /// </summary>
        public static string item;

        public static void Track(string step)
        {
            Tracker.Send("store_funnel", new Dictionary<string, string> { { "step", step }, { "item", item } });
        }
    }

    public static class OffersGameTracker
    {
        public static void SendEvent(string step)
        {
            Tracker.Send("offers", new Dictionary<string, string> { { "step", step } });
        }
    }

    public static class TrackerPayload
    {
        public static void MarkAsRevenueCheater()
        {
            // The flag is written and saved to disk at once, before the event goes out.
            ServiceLocator.Instance.GetService<IPersistencyService>().SetBool("revenueCheater", true, true);
            Tracker.Send("revenue_cheater", new Dictionary<string, string>());
        }
    }

    public static class EconomyTracker
    {
        public static void SpendSoftCurrency(BuildingType buildingType, string id, int level, float amount)
        {
            Tracker.Send("economy", new Dictionary<string, string>
            {
                { "type", "spend_soft_currency" }, { "buildingType", buildingType.ToString() }, { "id", id },
                { "level", level.ToString() }, { "amount", amount.ToString() }
            });
        }
    }

    public static class RestartGameTracker
    {
        public static void SendEvent()
        {
            Tracker.Send("restart_game", new Dictionary<string, string>());
        }
    }
}
