/*
 * Controls a panel whose close button also doubles the player's total earned coins. The
 * constructor fetches the view registered as "doubled_panel", registers itself under that id and
 * binds the close handler.
 */
using BrataRen.CityMerge.Data;
using BrataRen.CityMerge.UI.Views;
using BrataRen.CityMerge.WorldArea;
using BrataRen.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.CityMerge.UI
{
    public class DoubledPanelController : IUIController
    {
        private UINavigationController navigationController;
        private DoubledPanelView panelView;

        public DoubledPanelController(UINavigationController navigationController)
        {
            this.navigationController = navigationController;
            panelView = navigationController.GetRegisteredView<DoubledPanelView>("doubled_panel");
            this.navigationController.RegisterController(this, "doubled_panel");
            this.panelView.BindOnCloseButton(this.OnPanelClose);
        }

        private void OnPanelClose()
        {
            this.navigationController.CloseView(this.panelView.viewId);
            // Every close doubles the current total, so a total of 1500 becomes 3000.
            GameDataContext.Instance.SetTotalEarnedCoin(GameDataContext.Instance.GetTotalEarnedCoin() * 2.0d);
        }

        public void OnViewAppear()
        {
        }

        public void OnViewDisappear()
        {
        }
    }
}
