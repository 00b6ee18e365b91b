/*
 * Runs the real-money currency shop: it shows store items, starts purchases and applies what was
 * bought or restored to the saved player data. OnViewAppear pushes a loading panel and fetches
 * store items; OnItemFetched closes that panel, and ProcessRestoredItem applies restored ids.
 * RestorePurchases repeats the fetch with _ignorePopup set, so no loading panel is closed and no
 * error popup is shown. A click on a real-money item pushes the loading panel and hands three
 * callbacks to the store provider: OnItemCompletePurchase grants the item, OnPurchaseComplete
 * tracks success and starts verification, and OnItemPurchaseFailure shows an error popup. Crate
 * tier changes are announced through OnBetterCratesPurchaseHandler.
 */
using BrataRen.CityMerge.Data;
using BrataRen.CityMerge.Trackers;
using BrataRen.CityMerge.Tutorial;
using BrataRen.CityMerge.UI.Views;
using BrataRen.DungeonRaiders.Shopping;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.Store;
using BrataRen.Framework.UI;
using UnityEngine;

namespace BrataRen.CityMerge.UI
{
    /// <summary>
    /// Signature of OnBetterCratesPurchaseHandler; the argument is the crate type read back from
    /// player data after it was changed.
    /// </summary>
    public delegate void OnBetterCratesPurchase(BetterCrateType type);

    public class CurrencyShopPanelController : IUIController
    {
        private DataProvider dataProvider;
        private GameDataContext gameDataContext;
        private UINavigationController navigationController;
        private StoreProvider storeProvider;
        private CurrencyShopPanelView currShopView;
        /// <summary>
        /// Created once per controller and reused for every purchase verification.
        /// </summary>
        private PurchaseVerifier verifier;
        /// <summary>
        /// True only while a RestorePurchases fetch is pending. OnItemFetched reads it to skip
        /// closing the loading panel and showing the error popup. It is reset to false after each
        /// fetch result, on close and when the view disappears.
        /// </summary>
        private bool _ignorePopup;

        /// <summary>
        /// Must be assigned before any restored item is processed, since ProcessRestoredItem calls
        /// OnTutorialComplete on it without a null check.
        /// </summary>
        public TutorialScriptLibrary TutorialScriptLibrary { get; set; }

        public CurrencyShopPanelController(GameDataContext gameDataContext)
        {
            this.gameDataContext = gameDataContext;
            this.storeProvider = ServiceLocator.Instance.GetService<StoreProvider>();
            this.dataProvider = ServiceLocator.Instance.GetService<DataProvider>();
            // Found with FindObjectOfType, so a UINavigationController must already exist in the
            // loaded scene when this controller is constructed. The purchase and restore handlers
            // later cast it to MergeCityNavigationController.
            this.navigationController = Object.FindObjectOfType<UINavigationController>();
            currShopView = this.navigationController.GetRegisteredView<CurrencyShopPanelView>("currency_shop_view");
            this.navigationController.RegisterController(this, "currency_shop_view");
            this.verifier = new PurchaseVerifier();
            BindButtonHandlers();
        }

        /// <summary>
        /// Bind On Item Clicked Event.
        /// </summary>
        private void BindButtonHandlers()
        {
            this.currShopView.BindOnItemClickedHandler(this.OnShopItemClicked);
            this.currShopView.BindCloseButtonHandler(this.OnCloseButtonPressed);
        }

        /// <summary>
        /// On Every Shop Item Clicked.
        /// </summary>
        private void OnShopItemClicked(ShopItemController itemController)
        {
            // The item id is read from the data context at the clicked item's ContextPath with
            // ".id" appended.
            string itemId = this.gameDataContext.GetValue<string>(itemController.ContextPath + ".id");
            GGLogger.GetLogWriter("Global").Info(string.Format("Attempting to purchase the item with id: {0}",
                itemId));

            // The item id is stored on the tracker before the click event is tracked.
            StoreFunnelTracker.item = itemId;
            StoreFunnelTracker.Track("itemClicked");

            // Only items priced in real money go further; Gem and Unknown items stop here once the
            // click has been tracked.
            switch (this.dataProvider.GetItemCurrencyType(itemId))
            {
                case PriceCurrency.Unknown:
                    break;
                case PriceCurrency.Gem:
                    break;
                case PriceCurrency.RealMoney:
                    this.DoShopPurchaseProcess(itemId);
                    break;
            }
        }

        /// <summary>
        /// Starts the purchase of the item through the store provider.
        /// </summary>
        /// <param name="itemId">The item for the shop item.</param>
        private void DoShopPurchaseProcess(string itemId)
        {
            // The loading panel stays up until OnPurchaseComplete or OnItemPurchaseFailure closes
            // it.
            this.navigationController.PushView("loading_panel", false);
            // OnItemCompletePurchase grants the product, OnItemPurchaseFailure handles errors, and
            // OnPurchaseComplete receives the transaction id used for verification.
            this.storeProvider.PurchaseStoreItemWithID(itemId, this.OnItemCompletePurchase, this.OnItemPurchaseFailure,
                this.OnPurchaseComplete);
        }

        /// <summary>
        /// Records the success funnel step, removes the loading panel and passes the product with
        /// its transaction id to VerifyPurchase.
        /// </summary>
        private void OnPurchaseComplete(StoreItemData product, string transactionId)
        {
            StoreFunnelTracker.Track("success");
            this.navigationController.CloseView("loading_panel");
            VerifyPurchase(product, transactionId);
        }

        /// <summary>
        /// Handles purchase error.
        /// </summary>
        private void OnItemPurchaseFailure(StoreError storeError)
        {
            StoreFunnelTracker.Track("fail");
            this.navigationController.CloseView("loading_panel");
            // The popup text is placed in the data context first and info_panel is pushed
            // afterwards; every popup in this class follows the same two steps.
            this.gameDataContext.SetInfoPopup("Purchase Failed!", "Sorry, purchase failed.", "off");
            this.navigationController.PushView("info_panel", false);
        }

        /// <summary>
        /// Handles purchase completion if successfully made.
        /// </summary>
        private bool OnItemCompletePurchase(StoreItemData product)
        {
            // The cast throws InvalidCastException if the navigation controller is not a
            // MergeCityNavigationController. Because it runs before the switch, even unmatched
            // product ids need that type.
            MergeCityNavigationController navController = (MergeCityNavigationController)this.navigationController;
            IPersistencyService persistencyService = ServiceLocator.Instance.GetService<IPersistencyService>();
            // Each case shows its own success popup, changes one entitlement, refreshes the
            // progress button indicator and enables ad removal. Ids with no case, such as
            // mergetown_removeads and mergetown_starterpack, only get the shared steps after the
            // switch.
            switch (product.id)
            {
                case "permanent_crate_2x":
                    this.gameDataContext.SetInfoPopup("SUCCESS", "PURCHASED PERMANENT\nFASTER CRATES", "off");
                    this.navigationController.PushView("info_panel", false);
                    this.dataProvider.SetPurchasedDropIncrease(true);
                    navController.CheckProgressButtonIndicatorState();
                    this.dataProvider.EnableRemoveAds();
                    break;
                case "permanent_mystery_chance":
                    this.gameDataContext.SetInfoPopup("SUCCESS", "PURCHASED PERMANENT\nMORE MYSTERY", "off");
                    this.navigationController.PushView("info_panel", false);
                    // The flag is set on the cached player data object and then persisted under
                    // the same key.
                    dataProvider.GetSingleData<PlayerData>("Data/defaultPlayerData")
                        .PurchasedMoreMysteryBooster = true;
                    dataProvider.PersistSingleData<PlayerData>("Data/defaultPlayerData");
                    navController.CheckProgressButtonIndicatorState();
                    this.dataProvider.EnableRemoveAds();
                    break;
                // The tier cases differ only in the BetterCrateType they store. Each assigns its
                // tier outright, whereas ProcessRestoredItem keeps the higher of the stored and
                // restored tiers.
                case "permanent_crate_tier2":
                    this.gameDataContext.SetInfoPopup("SUCCESS", "PURCHASED PERMANENT\nBETTER CRATES", "off");
                    this.navigationController.PushView("info_panel", false);
                    dataProvider.GetSingleData<PlayerData>("Data/defaultPlayerData").BetterCrateType =
                        BetterCrateType.TierTwo;
                    dataProvider.PersistSingleData<PlayerData>("Data/defaultPlayerData");
                    navController.CheckProgressButtonIndicatorState();
                    this.dataProvider.EnableRemoveAds();
                    // Sets the persistent unlockMoreMysteryNotification flag, which OnViewAppear
                    // clears the next time the shop opens.
                    persistencyService.SetBool("unlockMoreMysteryNotification", true, false);

                    // Subscribers get the tier read back from player data, which at this point is
                    // the value just assigned.
                    if (this.OnBetterCratesPurchaseHandler != null)
                    {
                        this.OnBetterCratesPurchaseHandler(dataProvider
                            .GetSingleData<PlayerData>("Data/defaultPlayerData")
                            .BetterCrateType);
                    }
                    break;
                case "permanent_crate_tier3":
                    this.gameDataContext.SetInfoPopup("SUCCESS", "PURCHASED PERMANENT\nBETTER CRATES", "off");
                    this.navigationController.PushView("info_panel", false);
                    dataProvider.GetSingleData<PlayerData>("Data/defaultPlayerData").BetterCrateType =
                        BetterCrateType.TierThree;
                    dataProvider.PersistSingleData<PlayerData>("Data/defaultPlayerData");
                    navController.CheckProgressButtonIndicatorState();
                    this.dataProvider.EnableRemoveAds();
                    persistencyService.SetBool("unlockMoreMysteryNotification", true, false);

                    if (this.OnBetterCratesPurchaseHandler != null)
                    {
                        this.OnBetterCratesPurchaseHandler(dataProvider
                            .GetSingleData<PlayerData>("Data/defaultPlayerData")
                            .BetterCrateType);
                    }
                    break;
                case "permanent_crate_tier4":
                    this.gameDataContext.SetInfoPopup("SUCCESS", "PURCHASED PERMANENT\nBETTER CRATES", "off");
                    this.navigationController.PushView("info_panel", false);
                    dataProvider.GetSingleData<PlayerData>("Data/defaultPlayerData").BetterCrateType =
                        BetterCrateType.TierFour;
                    dataProvider.PersistSingleData<PlayerData>("Data/defaultPlayerData");
                    navController.CheckProgressButtonIndicatorState();
                    this.dataProvider.EnableRemoveAds();
                    persistencyService.SetBool("unlockMoreMysteryNotification", true, false);

                    if (this.OnBetterCratesPurchaseHandler != null)
                    {
                        this.OnBetterCratesPurchaseHandler(dataProvider
                            .GetSingleData<PlayerData>("Data/defaultPlayerData")
                            .BetterCrateType);
                    }
                    break;
                case "permanent_crate_tier5":
                    this.gameDataContext.SetInfoPopup("SUCCESS", "PURCHASED PERMANENT\nBETTER CRATES", "off");
                    this.navigationController.PushView("info_panel", false);
                    dataProvider.GetSingleData<PlayerData>("Data/defaultPlayerData").BetterCrateType =
                        BetterCrateType.TierFive;
                    dataProvider.PersistSingleData<PlayerData>("Data/defaultPlayerData");
                    navController.CheckProgressButtonIndicatorState();
                    this.dataProvider.EnableRemoveAds();
                    persistencyService.SetBool("unlockMoreMysteryNotification", true, false);

                    if (this.OnBetterCratesPurchaseHandler != null)
                    {
                        this.OnBetterCratesPurchaseHandler(dataProvider
                            .GetSingleData<PlayerData>("Data/defaultPlayerData")
                            .BetterCrateType);
                    }
                    break;
                case "permanent_crate_tier6":
                    this.gameDataContext.SetInfoPopup("SUCCESS", "PURCHASED PERMANENT\nBETTER CRATES", "off");
                    this.navigationController.PushView("info_panel", false);
                    dataProvider.GetSingleData<PlayerData>("Data/defaultPlayerData").BetterCrateType =
                        BetterCrateType.TierSix;
                    dataProvider.PersistSingleData<PlayerData>("Data/defaultPlayerData");
                    navController.CheckProgressButtonIndicatorState();
                    this.dataProvider.EnableRemoveAds();
                    persistencyService.SetBool("unlockMoreMysteryNotification", true, false);

                    if (this.OnBetterCratesPurchaseHandler != null)
                    {
                        this.OnBetterCratesPurchaseHandler(dataProvider
                            .GetSingleData<PlayerData>("Data/defaultPlayerData")
                            .BetterCrateType);
                    }
                    break;
            }

            // Shared by every product id: the shop closes, the store list refreshes, player data
            // is persisted again and the starter pack button image is updated. The method returns
            // true on every path.
            this.navigationController.CloseView(this.currShopView.viewId);
            this.gameDataContext.UpdateCurrencyStoreList();
            dataProvider.PersistSingleData<PlayerData>("Data/defaultPlayerData");
            gameDataContext.SetStarterpackButtonImageState();
            return true;
        }

        /// <summary>
        /// Process and apply restored item to the game.
        /// </summary>
        /// <param name="restoredId">The item id of the restored item.</param>
        private void ProcessRestoredItem(string restoredId)
        {
            MergeCityNavigationController navController = (MergeCityNavigationController)this.navigationController;
            IPersistencyService persistencyService = ServiceLocator.Instance.GetService<IPersistencyService>();

            Debug.Log("Resting items with id: " + restoredId);

            // The stored tier is read once before the switch; each tier case compares against this
            // value.
            BetterCrateType betterCrateLevel = dataProvider.GetSingleData<PlayerData>("Data/defaultPlayerData")
                .BetterCrateType;

            // Restoring the same id again leaves the same state, because flags are set to true
            // again and the tier cases never lower the stored level.
            switch (restoredId)
            {
                case "permanent_crate_2x":
                    this.dataProvider.SetPurchasedDropIncrease(true);
                    navController.CheckProgressButtonIndicatorState();
                    this.dataProvider.EnableRemoveAds();
                    break;
                case "permanent_mystery_chance":
                    dataProvider.GetSingleData<PlayerData>("Data/defaultPlayerData")
                        .PurchasedMoreMysteryBooster = true;
                    dataProvider.PersistSingleData<PlayerData>("Data/defaultPlayerData");
                    navController.CheckProgressButtonIndicatorState();
                    this.dataProvider.EnableRemoveAds();
                    break;
                case "permanent_crate_tier2":
                    // A stored value below TierTwo is raised to TierTwo; any value at or above it
                    // is written back unchanged.
                    betterCrateLevel = betterCrateLevel < BetterCrateType.TierTwo
                        ? BetterCrateType.TierTwo
                        : betterCrateLevel;
                    dataProvider.GetSingleData<PlayerData>("Data/defaultPlayerData").BetterCrateType =
                        betterCrateLevel;
                    break;
                case "permanent_crate_tier3":
                    betterCrateLevel = betterCrateLevel < BetterCrateType.TierThree
                        ? BetterCrateType.TierThree
                        : betterCrateLevel;
                    dataProvider.GetSingleData<PlayerData>("Data/defaultPlayerData").BetterCrateType =
                        betterCrateLevel;
                    break;
                case "permanent_crate_tier4":
                    betterCrateLevel = betterCrateLevel < BetterCrateType.TierFour
                        ? BetterCrateType.TierFour
                        : betterCrateLevel;
                    dataProvider.GetSingleData<PlayerData>("Data/defaultPlayerData").BetterCrateType =
                        betterCrateLevel;
                    break;
                case "permanent_crate_tier5":
                    betterCrateLevel = betterCrateLevel < BetterCrateType.TierFive
                        ? BetterCrateType.TierFive
                        : betterCrateLevel;
                    dataProvider.GetSingleData<PlayerData>("Data/defaultPlayerData").BetterCrateType =
                        betterCrateLevel;
                    break;
                case "permanent_crate_tier6":
                    betterCrateLevel = betterCrateLevel < BetterCrateType.TierSix
                        ? BetterCrateType.TierSix
                        : betterCrateLevel;
                    dataProvider.GetSingleData<PlayerData>("Data/defaultPlayerData").BetterCrateType =
                        betterCrateLevel;
                    break;
                // Besides enabling ad removal, the remove-ads button is refreshed through the data
                // context.
                case "mergetown_removeads":
                    this.dataProvider.EnableRemoveAds();
                    gameDataContext.UpdateRemoveAdsButton();
                    break;
                // A restored starter pack marks the pack as bought and hides its button. It also
                // enables ad removal, raises the crate tier to at least TierThree, sets the
                // mystery notification flag, notifies subscribers and persists player data.
                case "mergetown_starterpack":
                    this.dataProvider.SetPurchasedStarterpack(true);
                    gameDataContext.UpdateStarterpackButtonActive(false);

                    this.dataProvider.EnableRemoveAds();

                    betterCrateLevel = betterCrateLevel < BetterCrateType.TierThree
                        ? BetterCrateType.TierThree
                        : betterCrateLevel;
                    dataProvider.GetSingleData<PlayerData>("Data/defaultPlayerData").BetterCrateType =
                        betterCrateLevel;

                    navController.CheckProgressButtonIndicatorState();
                    this.dataProvider.EnableRemoveAds();

                    persistencyService.SetBool("unlockMoreMysteryNotification", true, false);

                    if (this.OnBetterCratesPurchaseHandler != null)
                    {
                        this.OnBetterCratesPurchaseHandler(dataProvider
                            .GetSingleData<PlayerData>("Data/defaultPlayerData")
                            .BetterCrateType);
                    }

                    dataProvider.PersistSingleData<PlayerData>("Data/defaultPlayerData");
                    break;
            }

            // Raised after every restored id, whether or not that id touched the crate tier.
            if (this.OnBetterCratesPurchaseHandler != null)
            {
                this.OnBetterCratesPurchaseHandler(dataProvider.GetSingleData<PlayerData>("Data/defaultPlayerData")
                    .BetterCrateType);
            }

            // Each processed restore ends by completing the "Shop_completed" tutorial step.
            this.TutorialScriptLibrary.OnTutorialComplete("Shop_completed");
        }

        /// <summary>
        /// Closes the shop currency window 
        /// </summary>
        private void OnCloseButtonPressed()
        {
            this.navigationController.CloseView(this.currShopView.viewId);
            // The shop button is refreshed once the shop is closed. Clearing _ignorePopup means
            // the next fetch result is handled as a normal open.
            this.gameDataContext.UpdateShopButton();

            _ignorePopup = false;
        }

        /// <summary>
        /// Checks for the availability of the store.
        /// </summary>
        private void OnItemFetched(bool success)
        {
            // RestorePurchases pushes no loading panel, so only a normal open closes it here.
            if (!_ignorePopup)
            {
                this.navigationController.CloseView("loading_panel");
            }

            if (!success)
            {
                if (!_ignorePopup)
                {
                    // On a normal open, a failed fetch closes the whole shop through
                    // OnCloseButtonPressed and replaces it with an error popup; during a restore
                    // the failure is only logged.
                    this.OnCloseButtonPressed();
                    this.gameDataContext.SetInfoPopup("ERROR", "COULD NOT FETCH\nDATA FROM STORE", "off");
                    this.navigationController.PushView("info_panel", false);
                }

                Debug.Log("------ Restore Purchase not Fetched " + this._ignorePopup);
            }
            else
            {
                // On success the currency store list in the data context is refreshed.
                this.gameDataContext.UpdateCurrencyStoreList();
            }
            // Reset here so the suppression covers a single fetch result only.
            _ignorePopup = false;
        }

        /// <summary>
        /// Verify the purchased item to check if it is valid.
        /// </summary>
        private void VerifyPurchase(StoreItemData storeItem, string transactionId)
        {
            GGLogger.GetLogWriter("Global").Info("VerifyPurchase");

            // The result arrives through a callback. A failed check only marks the player as a
            // revenue cheater; it does not undo what OnItemCompletePurchase granted.
            this.verifier.VerifyPurchase(storeItem, transactionId, (status) =>
            {
                if (status)
                {
                    GGLogger.GetLogWriter("Global").Info("Purchase verified");
                }
                else
                {
                    TrackerPayload.MarkAsRevenueCheater();
                }
            });
        }

        public void OnViewAppear()
        {
            StoreFunnelTracker.Track("storeOpen");
            // Pushed before fetching; OnItemFetched closes it when the fetch result arrives.
            this.navigationController.PushView("loading_panel", false);
            // The second callback receives restored product ids, so opening the shop also
            // reapplies restored purchases.
            storeProvider.FetchStoreItem(OnItemFetched, ProcessRestoredItem);

            IPersistencyService persistencyService = ServiceLocator.Instance.GetService<IPersistencyService>();

            // Opening the shop clears both notification flags; each flag is written only when it
            // is currently true.
            if (persistencyService.GetBool("unlockMoreMysteryNotification", false))
            {
                persistencyService.SetBool("unlockMoreMysteryNotification", false, false);
            }

            if (persistencyService.GetBool("unlockFasterCratesNotification", false))
            {
                persistencyService.SetBool("unlockFasterCratesNotification", false, false);
            }
        }

        public void OnViewDisappear()
        {
            _ignorePopup = false;
        }

        /// <summary>
        /// Fetches store items with loading-panel and popup handling turned off, leaving
        /// ProcessRestoredItem to apply restored ids.
        /// </summary>
        public void RestorePurchases()
        {
            _ignorePopup = true;
            this.storeProvider.FetchStoreItem(OnItemFetched, ProcessRestoredItem);
        }

        /// <summary>
        /// Raised with the new crate type after a tier purchase and after every processed restore.
        /// It may have no subscribers, so each raise is null-checked.
        /// </summary>
        public event OnBetterCratesPurchase OnBetterCratesPurchaseHandler;
    }
}
