// Stand-in for the analytics SDK: reads its context, logs each tracked event and keeps it until
// DestroyAnalyticsData drops what it kept.
using System.Collections.Generic;
using System.Linq;
using BrataRen.Framework.Context;
using BrataRen.Framework.GGAnalytics.SDK;
using UnityEngine;

namespace BrataRen.Framework.Services.Analytics
{
    public class AnalyticsService : IAnalyticsService
    {
        public readonly List<string> Events = new List<string>();

        public AnalyticsService()
        {
            Debug.Log("Analytics for " + ContextBuilder.GetData<string>("AnalyticsService", "ApplicationId") + ", " +
                      ContextBuilder.GetData<BufferType>("AnalyticsService", "BufferType") + " buffer");
        }

        public void TrackEvent(string eventName, Dictionary<string, string> parameters)
        {
            var trackedEvent = eventName + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
            this.Events.Add(trackedEvent);
            Debug.Log("Analytics event: " + trackedEvent);
        }

        public void DestroyAnalyticsData()
        {
            this.Events.Clear();
        }
    }
}
