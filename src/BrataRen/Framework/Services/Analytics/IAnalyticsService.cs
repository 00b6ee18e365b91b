/*
 * Analytics contract; Tracker.Send calls TrackEvent with flat string parameter maps.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Services.Analytics
{
    public interface IAnalyticsService : IService
    {
        void TrackEvent(string eventName, Dictionary<string, string> parameters);
        void DestroyAnalyticsData();
    }
}
