/*
 * Runs the remove-ads purchase popup. Each time it appears, it fetches store data under a loading
 * panel and shows the price. The buy button starts a purchase of itemId, and the store provider
 * answers through three callbacks. Failure shows an info popup. Item completion enables
 * remove-ads, refreshes the button and saves player data. Purchase completion tracks the funnel
 * and passes the transaction to a PurchaseVerifier. Restored items reported during the fetch grant
 * the same entitlement. The fetch, failure and purchase-complete callbacks close the loading panel
 * pushed before the store call.
 */
using BrataRen.CityMerge.Data;
using BrataRen.CityMerge.Trackers;
using BrataRen.CityMerge.UI.Views;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.Store;
using BrataRen.Framework.UI;
using BrataRen.DungeonRaiders.Shopping;
using UnityEngine;

namespace BrataRen.CityMerge.UI
{
    public class RemoveAdsPanelController : IUIController
    {
        UINavigationController navigationController;
        RemoveAdsPanelView panelView;
        GameDataContext gameDataContext;
        DataProvider dataProvider;
        RemoveAdsPanelController _fasterCratesController;
        StoreProvider storeProvider;

        /// <summary>
        /// Product id used to start the purchase, look up the fetched price and match restored
        /// items; OnItemCompletePurchase checks a literal with the same text.
        /// </summary>
        string itemId = "mergetown_removeads";
        /// <summary>
        /// One verifier per controller, reused for every completed purchase.
        /// </summary>
        PurchaseVerifier verifier;

        public RemoveAdsPanelController(UINavigationController navigationController, GameDataContext gameDataContext)
        {
            this.gameDataContext = gameDataContext;
            this.navigationController = navigationController;
            storeProvider = ServiceLocator.Instance.GetService<StoreProvider>();
            dataProvider = ServiceLocator.Instance.GetService<DataProvider>();

            this.panelView = navigationController.GetRegisteredView<RemoveAdsPanelView>("remove_ads_popup");

            
            navigationController.RegisterController(this, "remove_ads_popup");
            verifier = new PurchaseVerifier();

            panelView.BindOnCloseButton(OnPanelClose);
            panelView.BindOnBuyRemoveAdsButton(OnRemoveAds);
        }

        private void OnPanelClose()
        {
            navigationController.CloseView(panelView.viewId);
        }

        private void OnRemoveAds()
        {
            // The loading panel stays pushed until OnPurchaseComplete or OnItemPurchaseFailure
            // closes it.
            navigationController.PushView("loading_panel", false);
            storeProvider.PurchaseStoreItemWithID(itemId, OnItemCompletePurchase, OnItemPurchaseFailure, OnPurchaseComplete);
        }

        private bool ConfirmCallback(StoreItemData storeItem)
        {
            return true;
        }

        private void OnPurchaseComplete(StoreItemData product, string transactionId)
        {
            // Tracked before verification, so "success" reflects the store's report, not the
            // verifier's answer.
            StoreFunnelTracker.Track("success");
            navigationController.CloseView("loading_panel");
            VerifyPurchase(product, transactionId);
        }

        private void OnItemPurchaseFailure(StoreError storeError)
        {
            StoreFunnelTracker.Track("fail");
            navigationController.CloseView("loading_panel");
            gameDataContext.SetInfoPopup("Purchase Failed!", "Sorry, purchase failed.", "off");
            navigationController.PushView("info_panel", false);
        }

        /// <summary>
        /// Grants remove-ads only for a matching product id; any other product just closes the
        /// popup, and true is returned either way.
        /// </summary>
        private bool OnItemCompletePurchase(StoreItemData product)
        {
            if (product.id == "mergetown_removeads")
            {
                gameDataContext.SetInfoPopup("SUCCESS", "PURCHASED REMOVE ADS", "off");
                navigationController.PushView("info_panel", false);
                dataProvider.EnableRemoveAds();
                gameDataContext.UpdateRemoveAdsButton();
                // Saves the changed player data under the key "Data/defaultPlayerData" right after
                // the flag is set.
                dataProvider.PersistSingleData<PlayerData>("Data/defaultPlayerData");
            }

            navigationController.CloseView(panelView.viewId);
            return true;
        }

        private void OnItemFetched(bool success)
        {
            // Closed on both branches, matching the push in OnViewAppear.
            navigationController.CloseView("loading_panel");

            if (!success)
            {
                // The popup is closed before the error info panel is pushed, so only the error
                // remains open.
                OnPanelClose();
                gameDataContext.SetInfoPopup("ERROR", "COULD NOT FETCH\nDATA FROM STORE", "off");
                navigationController.PushView("info_panel", false);
            }
            else
            {
                Debug.Log("@@@ Restored items!");
                // On success, the label shows the store's own priceText for itemId.
                var item = storeProvider.GetStoreItemWithID(itemId);
                panelView.priceText.text = item.priceText;
            }
        }

        /// <summary>
        /// Restore callback handed to FetchStoreItem; ids other than itemId are only logged.
        /// </summary>
        private void ProcessRestoredItem(string restoredId)
        {
            Debug.Log("Resting items with id: " + restoredId);

            if (restoredId == itemId)
            {
                Debug.Log("Processing restored item with id: " + itemId);
                dataProvider.EnableRemoveAds();
                gameDataContext.UpdateRemoveAdsButton();
                dataProvider.PersistSingleData<PlayerData>("Data/defaultPlayerData");
            }
        }

        private void VerifyPurchase(StoreItemData storeItem, string transactionId)
        {
            GGLogger.GetLogWriter("Global").Info("VerifyPurchase");
            // The answer arrives through the callback: true only logs, false marks the payload as
            // a revenue cheater; neither branch takes back the grant already applied in
            // OnItemCompletePurchase.
            verifier.VerifyPurchase(storeItem, transactionId, (obj) =>
            {
                if (obj)
                    GGLogger.GetLogWriter("Global").Info("Purchase verified");
                else
                    TrackerPayload.MarkAsRevenueCheater();
            });
        }

        public void OnViewAppear()
        {
            // OnItemFetched later closes the loading panel pushed here and fills priceText.
            storeProvider.FetchStoreItem(OnItemFetched, ProcessRestoredItem);
            navigationController.PushView("loading_panel", false);
        }

        public void OnViewDisappear()
        {
        }
    }
}
