/*
 * Panel view for the rate-us prompt. Each Bind method adds a click-sound listener and then the
 * caller's callback to one button. Each time the component is enabled, it sends a "ui" analytics
 * event with type "rate_us" and screen "main".
 */
using BrataRen.CityMerge.Audio;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BrataRen.CityMerge.UI.Views
{
    public class RateUsPanelView : UIView
    {
        public Button closeButton;
        public Button likeButton;
        public Button unlikeButton;

        IAnalyticsService analytics;

        private void OnEnable()
        {
            // OnEnable runs each time the object becomes active, so the event is sent once per
            // showing, and the service is looked up again each time.
            analytics = ServiceLocator.Instance.GetService<IAnalyticsService>();
            analytics.TrackEvent("ui", new Dictionary<string, string>()
            {
                {
                    "type",
                    "rate_us"
                },
                {
                    "screen",
                    "main"
                }
            });
        }

        public void BindOnCloseButton(UnityAction callback)
        {
            // UnityEvent calls listeners in the order added, so the sound plays before the
            // callback; binding twice adds both listeners again.
            closeButton.onClick.AddListener(() => AudioController.Inst.PlayEffect("buttonClicked"));
            closeButton.onClick.AddListener(callback);
        }

        public void BindOnLikeButton(UnityAction callback)
        {
            likeButton.onClick.AddListener(() => AudioController.Inst.PlayEffect("buttonClicked"));
            likeButton.onClick.AddListener(callback);
        }

        public void BindOnUnlikeButton(UnityAction callback)
        {
            unlikeButton.onClick.AddListener(() => AudioController.Inst.PlayEffect("buttonClicked"));
            unlikeButton.onClick.AddListener(callback);
        }
    }
}
