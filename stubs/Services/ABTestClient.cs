// Stand-in for the AB test server: no test is assigned, so the boot flow completes at once.
using BrataRen.Framework.Core.App;

namespace BrataRen.Framework.Services.ABTest
{
    public static class ABTestClient
    {
        public static void StartBootFlow(GGAppConfig config)
        {
            config.OnABTestBootFlowCompleted();
        }
    }
}
