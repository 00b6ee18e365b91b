/*
 * Runs the purchase panel for the "mergetown_starterpack" store item. Opening the panel fetches
 * the store item behind a loading panel to show its price, and fires a first-view analytics event
 * at most once per kind. Buying pushes the loading panel and passes three callbacks to
 * StoreProvider. One success callback closes the panel and persists player data. The other grants
 * gold per world, turns on remove-ads, sets the better-crate tier, notifies
 * OnBetterCratesPurchaseHandler, and then verifies the transaction. A failure callback shows an
 * error popup.
 */
using BrataRen.CityMerge;
using BrataRen.CityMerge.Data;
using BrataRen.CityMerge.Trackers;
using BrataRen.CityMerge.UI;
using BrataRen.CityMerge.UI.Views;
using BrataRen.CityMerge.WorldArea;
using BrataRen.DungeonRaiders.Shopping;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.Store;
using Game.Scripts.Data;
using BrataRen.Framework.UI;
using System;
using UnityEngine;

namespace Game.Scripts.Controllers.UI.Panels
{
    public class StarterPackPanelController : IUIController
    {
        private readonly UINavigationController _navigationController;
        private readonly GameDataContext _gameDataContext;
        private readonly StarterPackPanelView _starterPackPanelView;

        private StoreProvider storeProvider;
        private PurchaseVerifier verifier;

        private readonly DataProvider _dataProvider;
        private readonly StarterPackController _starterPackController;

        private static Action<bool> mw;
        private string itemId = "mergetown_starterpack";

        /// <summary>
        /// Holds four titles, indexed directly by StarterPackData.LoopCount once the state is
        /// LastChance or later, so LoopCount has to stay between 0 and 3.
        /// </summary>
        private string[] _lastChanceLoopTitles = new string[]
        {
            "LAST CHANCE\nPACK",
            "City Pack",
            "Mayor's Offer",
            "Urban Pack"
        };

        /// <summary>
        /// Binds the view's buttons to this controller and registers it under "starter_pack_panel",
        /// which must already be a registered view id.
        /// </summary>
        public StarterPackPanelController(UINavigationController navigationController, GameDataContext gameDataContext,  StarterPackController starterPackController)
        {
            verifier = new PurchaseVerifier();
            this.storeProvider = ServiceLocator.Instance.GetService<StoreProvider>();
            this._navigationController = navigationController;
            this._gameDataContext = gameDataContext;
            this._dataProvider = ServiceLocator.Instance.GetService<DataProvider>();
            this._starterPackController = starterPackController;
            this._starterPackPanelView = navigationController.GetRegisteredView<StarterPackPanelView>("starter_pack_panel");
            navigationController.RegisterController(this, "starter_pack_panel");

            this._starterPackPanelView.BindOnCancelButton(OnPanelCancel);
            this._starterPackPanelView.BindOnBuyButton(OnShopItemClicked);
            this._starterPackPanelView.Init();
        }

        public event OnBetterCratesPurchase OnBetterCratesPurchaseHandler;

        private void OnPanelCancel()
        {
            this._navigationController.CloseView(this._starterPackPanelView.viewId);
        }

        /// <summary>
        /// Funnel tracking and the loading panel come before the store request. Every store
        /// callback then closes "loading_panel".
        /// </summary>
        private void OnShopItemClicked()
        {
            GGLogger.GetLogWriter("Global").Info($"Attempting to purchase the item with id: {itemId}");
            
            OffersGameTracker.SendEvent("button_click");
            StoreFunnelTracker.item = itemId;
            StoreFunnelTracker.Track("itemClicked");

            this._navigationController.PushView("loading_panel", false);
            storeProvider.PurchaseStoreItemWithID(itemId, OnItemCompletePurchase, OnItemPurchaseFailure,
                OnPurchaseComplete);
        }

        private bool ConfirmCallback(StoreItemData storeItem)
        {
            return true;
        }

        /// <summary>
        /// Grants rewards only when the product id is the starter pack. Any other id skips the
        /// switch but is still sent for verification.
        /// </summary>
        private void OnPurchaseComplete(StoreItemData product, string transactionId)
        {
            StoreFunnelTracker.Track("success");
            
            this._navigationController.CloseView("loading_panel");
            // Cast with "as" and dereferenced later, so the navigation controller must be a
            // MergeCityNavigationController.
            MergeCityNavigationController mergeCityNavigationController =
                this._navigationController as MergeCityNavigationController;

            IPersistencyService persistencyService = ServiceLocator.Instance.GetService<IPersistencyService>();
            PlayerData playerData = _dataProvider.GetSingleData<PlayerData>("Data/defaultPlayerData");


            switch (product.id)
            {
                case "mergetown_starterpack":
                    string message = "STARTER\nPACK";
                    // Relies on the declaration order of StarterPackState: LastChance and every
                    // state after it take a loop title instead of "STARTER\nPACK".
                    if (playerData.StarterPackData.State >= StarterPackState.LastChance)
                    {
                        message = this._lastChanceLoopTitles[playerData.StarterPackData.LoopCount];
                    }
                    
                    this._gameDataContext.SetInfoPopup("SUCCESS", message, "off");
                    OffersGameTracker.SendEvent("purchase_completed");
                    
                    this._navigationController.PushView("info_panel", false);

                    // Gold granted is gold-per-second × 3600 × hours. For example, 10 gold/s
                    // without remove-ads gives 10 × 3600 × 1.5 = 54000, and with remove-ads gives
                    // 72000.
                    float hours = _dataProvider.IsRemoveAds() ? 2 : 1.5f;
                    
                    this._dataProvider.AddSoftCurrency(
                        this._gameDataContext.GetCurrentGoldPerSecond(WorldType.First) * 60 * 60 * hours,
                        WorldType.First);
                    // The first world always receives gold. The second and third receive it only
                    // if the player has experience there.
                    if (playerData.GetExperience(WorldType.Second) > 0)
                    {
                        this._dataProvider.AddSoftCurrency(
                            this._gameDataContext.GetCurrentGoldPerSecond(WorldType.Second) * 60 * 60 * hours,
                            WorldType.Second);
                    }

                    if (playerData.GetExperience(WorldType.Third) > 0)
                    {
                        this._dataProvider.AddSoftCurrency(
                            this._gameDataContext.GetCurrentGoldPerSecond(WorldType.Third) * 60 * 60 * hours,
                            WorldType.Third);
                    }

                    this._dataProvider.SetPurchasedStarterpack(true);
                    this._gameDataContext.UpdateStarterpackButtonActive(false);
                    this._dataProvider.EnableRemoveAds();
                    this._dataProvider.GetSingleData<PlayerData>("Data/defaultPlayerData").BetterCrateType =
                        BetterCrateType.TierThree;

                    mergeCityNavigationController.CheckProgressButtonIndicatorState();
                    _dataProvider.EnableRemoveAds();
                    persistencyService.SetBool("unlockMoreMysteryNotification", true, false);

                    if (OnBetterCratesPurchaseHandler != null)
                    {
                        // Passes the crate tier read back from player data, which was set to
                        // TierThree just above.
                        OnBetterCratesPurchaseHandler(this._dataProvider
                            .GetSingleData<PlayerData>("Data/defaultPlayerData").BetterCrateType);
                    }
                        break;
            }

            VerifyPurchase(product, transactionId);
        }

        /// <summary>
        /// Closes the loading panel and shows a failure popup. The starter pack panel stays open so
        /// the player can retry.
        /// </summary>
        private void OnItemPurchaseFailure(StoreError storeError)
        {
            StoreFunnelTracker.Track("fail");
            OffersGameTracker.SendEvent("purchase_failed");
            this._navigationController.CloseView("loading_panel");
            this._gameDataContext.SetInfoPopup("Purchase Failed!", "Sorry, purchase failed.", "off");
            this._navigationController.PushView("info_panel", false);
        }

        /// <summary>
        /// Returns true for every product, and closes the starter pack panel whether or not the id
        /// matches. Only a matching id shows the popup and persists player data.
        /// </summary>
        private bool OnItemCompletePurchase(StoreItemData product)
        {
            if (product.id == this.itemId)
            {
                this._gameDataContext.SetInfoPopup("SUCCESS", "PURCHASED STARTER PACK", "off");
                this._navigationController.PushView("info_panel", false);
                this._dataProvider.PersistSingleData<PlayerData>("Data/defaultPlayerData");
            }

            this._navigationController.CloseView(this._starterPackPanelView.viewId);
            return true;
        }


        /// <summary>
        /// On failure, closes the panel and shows a fetch error. On success, copies the store's
        /// price text into the view.
        /// </summary>
        private void OnItemFetched(bool success)
        {
            this._navigationController.CloseView("loading_panel");

            if (!success)
            {
                this.OnPanelCancel();
                this._gameDataContext.SetInfoPopup("ERROR", "COULD NOT FETCH\nDATA FROM STORE", "off");
                this._navigationController.PushView("info_panel", false);
            }
            else
            {
                Debug.Log("@@@ Restored items!");
                StoreItemData itemData = storeProvider.GetStoreItemWithID(this.itemId);
                this._starterPackPanelView.priceText.text = itemData.priceText;
            }
        }

        /// <summary>
        /// Persists player data only when the restored id is the starter pack item.
        /// </summary>
        private void ProcessRestoredItem(string restoredId)
        {
            Debug.Log("Resting items with id: " + restoredId);
            if (restoredId == this.itemId)
            {
                Debug.Log("Processing restored item with id: " + itemId);
                this._dataProvider.PersistSingleData<PlayerData>("Data/defaultPlayerData");
            }
        }

        /// <summary>
        /// Verification reports back through a callback. A false result calls
        /// TrackerPayload.MarkAsRevenueCheater, and a true result is only logged.
        /// </summary>
        private void VerifyPurchase(StoreItemData storeItem, string transactionId)
        {
            GGLogger.GetLogWriter("Global").Info("VerifyPurchase");
            verifier.VerifyPurchase(storeItem, transactionId ,obj =>
            {
                if (obj)
                {
                    GGLogger.GetLogWriter("Global").Info("Purchase verified");
                }
                else
                {
                    TrackerPayload.MarkAsRevenueCheater();
                }
            });
        }

        /// <summary>
        /// Treats LastChanceCooldown as LastChance for the default title and for the first-popup
        /// check. The loop-title override tests the unmapped State, though. For example, State
        /// LastChance with LoopCount 2 shows "Mayor's Offer".
        /// </summary>
        public void OnViewAppear()
        {
            StarterPackData starterPackData = _dataProvider.GetSingleData<PlayerData>("Data/defaultPlayerData").StarterPackData;
            StarterPackState state = starterPackData.State;
            
            if (state == StarterPackState.LastChanceCooldown) {
                state = StarterPackState.LastChance;
            }
            string message = state == StarterPackState.LastChance ? "LAST CHANCE PACK" : "STARTER PACK";
            if(starterPackData.State >= StarterPackState.LastChance){
                message = this._lastChanceLoopTitles[starterPackData.LoopCount];
            }
            this.storeProvider.FetchStoreItem(OnItemFetched, ProcessRestoredItem);
            this._navigationController.PushView("loading_panel", false);

            //Label offers funnel "first_pop_up" at the first time the offer panel displays (1 user 1 event max)
            IPersistencyService persistencyService = ServiceLocator.Instance.GetService<IPersistencyService>();
            // The persisted flags limit "first_pop_up" to one event per kind: one for Intro, one
            // for LastChance. The else-if sends at most one event per opening.
            if(!persistencyService.GetBool("firstStarterPackShow", false) && state == StarterPackState.Intro){
                OffersGameTracker.SendEvent("first_pop_up");
                persistencyService.SetBool("firstStarterPackShow", true, false);
            }
            //Label offers funnel "first_pop_up" at the first time the last chance offer panel displays (1 user 1 event max)
            else if(!persistencyService.GetBool("firstLastChancePackShow", false) && state == StarterPackState.LastChance){
                OffersGameTracker.SendEvent("first_pop_up");
                persistencyService.SetBool("firstLastChancePackShow", true, false);
            }
            this._gameDataContext.UpdateStarterpackPopup(message);
        }

        /// <summary>
        /// Nothing needs undoing when the panel closes.
        /// </summary>
        public void OnViewDisappear()
        {
        }
    }
}
