/*
 * Navigation controller for the city game, with a progress indicator check and a shortcut to the
 * first land.
 */
using BrataRen.CityMerge.WorldArea;
using BrataRen.Framework.Services;
using BrataRen.Framework.UI;
using UnityEngine.UI;

namespace BrataRen.CityMerge.UI
{
    public class MergeCityNavigationController : UINavigationController
    {
        public Button prestigeButton;

        /// <summary>
        /// The progress button shows its indicator while an unlock notification waits.
        /// </summary>
        public void CheckProgressButtonIndicatorState()
        {
            var persistency = ServiceLocator.Instance.GetService<IPersistencyService>();
            // True when either notification flag is set; a missing flag reads false because
            // GetBool defaults to false.
            GameDataContext.Instance.SetValue("ui.button.progress.indicator",
                persistency.GetBool("unlockMoreMysteryNotification") || persistency.GetBool("unlockFasterCratesNotification"));
        }

        public void GoGreenLand(bool animated)
        {
            // Only the static active world changes; World.ChangeWorld raises its event with the
            // old type.
            World.ChangeWorld(WorldType.First);
        }
    }
}
