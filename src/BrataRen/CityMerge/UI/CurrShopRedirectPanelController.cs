/*
 * Drives a small panel that sends the player to the currency shop. The constructor looks up the
 * view registered as "currency_redirect_shop_view", registers itself under the same id and wires
 * both buttons. The shop button closes this panel and then pushes "currency_shop_view", the id
 * that CurrencyShopPanelController registers itself under.
 */
using BrataRen.CityMerge.UI.Views;
using BrataRen.Framework.UI;
using UnityEngine;

namespace BrataRen.CityMerge.UI
{
    public class CurrShopRedirectPanelController : IUIController
    {
        private UINavigationController navigationController;
        private CurrShopRedirectPanelView panelView;

        public CurrShopRedirectPanelController(UINavigationController navigationController)
        {
            this.navigationController = navigationController;
            panelView = navigationController.GetRegisteredView<CurrShopRedirectPanelView>("currency_redirect_shop_view");
            this.navigationController.RegisterController(this, "currency_redirect_shop_view");
            this.panelView.BindOnCloseButton(this.OnPanelClose);
            this.panelView.BindOnShopButton(this.OnShopRedirect);
        }

        private void OnPanelClose()
        {
            this.navigationController.CloseView(this.panelView.viewId);
        }

        private void OnShopRedirect()
        {
            // The redirect panel is closed before the shop view is pushed, so one click swaps one
            // panel for the other.
            this.OnPanelClose();
            this.navigationController.PushView("currency_shop_view", false);
        }

        public void OnViewAppear()
        {
        }

        public void OnViewDisappear()
        {
        }
    }
}
