/*
 * Backs the rate-us prompt by wiring the three buttons of the view registered as "rate_us" to
 * close it. The like button also opens the app's store page through Application.OpenURL. The
 * constructor fetches the view before registering itself under the same id, so the view must
 * already be registered with the navigation controller.
 */
using BrataRen.CityMerge.Audio;
using BrataRen.CityMerge.Data;
using BrataRen.CityMerge.UI.Views;
using BrataRen.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.CityMerge.UI
{
    public class RateUsPanelController : IUIController
    {
        UINavigationController navigationController;
        RateUsPanelView panelView;

        public RateUsPanelController(UINavigationController navigationController)
        {
            this.navigationController = navigationController;

            this.panelView = navigationController.GetRegisteredView<RateUsPanelView>("rate_us");
            navigationController.RegisterController(this, "rate_us");

            panelView.BindOnCloseButton(OnPanelClose);
            panelView.BindOnLikeButton(OnLikePressed);
            panelView.BindOnUnlikeButton(OnUnlikePressed);
        }

        private void OnPanelClose()
        {
            navigationController.CloseView(panelView.viewId);
        }

        private void OnLikePressed()
        {
            // The panel is closed before the URL is opened, so it is not left showing when the
            // player returns from the store.
            navigationController.CloseView(panelView.viewId);

            var url = "https://play.google.com/store/apps/details?id=com.brataren.mergetown";

            Application.OpenURL(url);
        }

        private void OnUnlikePressed()
        {
            navigationController.CloseView(panelView.viewId);
        }

        public void OnViewAppear()
        {
        }

        public void OnViewDisappear()
        {
        }
    }
}
