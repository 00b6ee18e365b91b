// Stand-in for the MoPub ad network adapter and its ad unit configuration: it keeps its settings and the
// analytics it reports to, and shows no ads.
using BrataRen.Framework.Services.Analytics;

namespace BrataRen.Framework.Services.Advertising
{
    public static class MoPubAdConfig
    {
        public static readonly string[] IDs = { "BANNER_AD_UNIT_ID", "INTERSTITIAL_AD_UNIT_ID" };
        public static readonly bool TestMode = true;
    }

    public class MoPubAdapter : IAdvertising
    {
        private readonly string[] ids;
        private readonly string bannerType;
        private readonly bool testMode;
        private readonly string[] interstitialTypes;
        private IAnalyticsService analytics;

        public MoPubAdapter(string[] ids, string bannerType, bool testMode, string[] interstitialTypes)
        {
            this.ids = ids;
            this.bannerType = bannerType;
            this.testMode = testMode;
            this.interstitialTypes = interstitialTypes;
        }

        public void RegisterProvider(IService provider)
        {
            this.analytics = (IAnalyticsService)provider;
        }
    }
}
