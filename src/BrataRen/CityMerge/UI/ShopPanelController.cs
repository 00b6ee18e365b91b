/*
 * Drives the building shop for all three worlds through one controller. It looks up the three
 * registered ShopPanelView instances, keyed by WorldType, and binds the same handlers to each one.
 * At call time it picks the view, crate spawner and gift-box controller through World.ActiveWorld.
 * A purchase goes through an unlock check, a land check (CanSpawnBuilding), and then either a gold
 * spend or a rewarded video, before a crate is spawned and the current tab's data is refreshed.
 * The close button stays inert until some view raises ShopItemsLoaded. OnViewDisappear resets the
 * scroll and raises ShopCloseHandler for listeners outside the shop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrataRen.CityMerge.Audio;
using BrataRen.CityMerge.Controllers;
using BrataRen.CityMerge.Data;
using BrataRen.CityMerge.Trackers;
using BrataRen.CityMerge.UI.Views;
using BrataRen.CityMerge.WorldArea;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.UI;
using Game.Scripts.Controllers;
using Game.Scripts.Controllers.GAchievement;
using Game.Scripts.Data;
using Game.Scripts.Data.GAchievement;
using UnityEngine;

namespace BrataRen.CityMerge.UI
{
    public class ShopPanelController : IUIController
    {
        private DataProvider dataProvider;
        /// <summary>
        /// One flag per world, indexed by World.ActiveWorld. The first auto-scroll in each world
        /// waits 1 second, and later ones run at once.
        /// </summary>
        private readonly bool[] _isFirstTime = new bool[] {true, true, true};
        private GameDataContext gameDataContext;

        private readonly World[] _worlds;

        private BuildingType currentTab = BuildingType.Residential;

        private UINavigationController navigationController;

        private readonly ShopPanelView[] _shopPanelViews;
        private Vector2 scrollViewInitPos;

        /// <summary>
        /// Static, so it is shared by every instance. It is set true just before a rewarded video
        /// is shown and cleared in the reward callback or in OnRewardedFailedToPlay.
        /// </summary>
        public static bool IsWatchingRewardingVideo = false;

        /// <summary>
        /// Set by whichever of the three views first raises ShopItemsLoaded and never reset to
        /// false afterwards, so loading in one world also allows closing in the others.
        /// </summary>
        private bool _canClose = false;
        
        public ShopPanelController(GameDataContext gameDataContext, World[] worlds)
        {
            this.gameDataContext = gameDataContext;
            this._worlds = worlds;

            // The constructor needs a UINavigationController in the scene and views registered
            // under all three ids below; otherwise the indexing that follows dereferences null.
            dataProvider = ServiceLocator.Instance.GetService<DataProvider>();
            navigationController = UnityEngine.Object.FindObjectOfType<UINavigationController>();
            
            _shopPanelViews = new ShopPanelView[3];
            
            const string mainWorld = "shop_panel_view"; 
            _shopPanelViews[(int) WorldType.First] = navigationController.GetRegisteredView<ShopPanelView>(mainWorld);
            _shopPanelViews[(int) WorldType.First].GameDataContext = gameDataContext;
            _shopPanelViews[(int) WorldType.First].ShopItemsLoaded += (items) =>
            {
                this._canClose = true;
            };
            const string sunsetWorld = "shop_panel_view_Second";
            _shopPanelViews[(int) WorldType.Second] = navigationController.GetRegisteredView<ShopPanelView>(sunsetWorld);
            _shopPanelViews[(int) WorldType.Second].GameDataContext = gameDataContext;
            _shopPanelViews[(int) WorldType.Second].ShopItemsLoaded += (items) =>
            {
                this._canClose = true;
            };
            const string winterWorld = "shop_panel_view_Third";
            _shopPanelViews[(int) WorldType.Third] = navigationController.GetRegisteredView<ShopPanelView>(winterWorld);
            _shopPanelViews[(int) WorldType.Third].GameDataContext = gameDataContext;
            _shopPanelViews[(int) WorldType.Third].ShopItemsLoaded += (items) =>
            {
                this._canClose = true;
            };
            
            navigationController.RegisterController(this, mainWorld);
            navigationController.RegisterController(this, sunsetWorld);
            navigationController.RegisterController(this, winterWorld);

            BindTabButtonHandlers();

            // Taken from the first world's view only, yet OnViewDisappear writes it back to
            // whichever panel is current.
            scrollViewInitPos = _shopPanelViews[(int)WorldType.First].scrollViewContent.anchoredPosition;
        }

        public event ShopCloseDelegate ShopCloseHandler;

        /// <summary>
        /// Resolved on each access, so a change of active world redirects spawning without
        /// rebinding anything.
        /// </summary>
        private CrateSpawnController CrateSpawnController => _worlds[(int) World.ActiveWorld].CrateSpawnController;

        private void BindTabButtonHandlers()
        {
            foreach (var shopPanelView in _shopPanelViews)
            {
                shopPanelView.BindResidentialButtonHandler(OnResidentialTabPressed);
                shopPanelView.BindServicesButtonHandler(OnServicesTabPressed);
                shopPanelView.BindCommercialButtonHandler(OnCommercialButtonPressed);
                shopPanelView.BindCloseButtonHandler(OnCloseButtonPressed);
                shopPanelView.BindOnItemClickedHandler(OnShopItemClicked);
                shopPanelView.BindOnItemRewardedClickedHandler(OnShopRewardedClicked);
                shopPanelView.BindOnMysterBoxClickedHandler(OnMysteryBoxClicked);
            }
        }

        /// <summary>
        /// Uses the "residential_0" building only to test for free land. When there is land but the
        /// gift box is not ReadyForClaim, nothing happens and no popup is shown.
        /// </summary>
        private void OnMysteryBoxClicked()
        {
            BuildingVO movieBox = dataProvider.GetBuildingById("residential_0");

            int shopBoxCost = dataProvider.GetMysteryBoxShopCost();

            if (CrateSpawnController.CanSpawnBuilding(movieBox))
            {
                GiftBoxReplenishController giftBoxReplenishController = GiftBoxReplenishController;
                // Spawning happens before ClaimMisteryBox, so the claim is recorded only after a
                // crate was actually placed.
                if (giftBoxReplenishController.ReadyForClaim)
                {
                    CrateSpawnController.SpawnCrate(movieBox, true, DataProvider.GIFT_BOX_SHOP_ID);
                    giftBoxReplenishController.ClaimMisteryBox();

                    dataProvider.SetPlayerRewardedVideoFlag();
                    gameDataContext.SetInfoPopup("SUCCESS!", "You just received your free\ngift box. Come back\nlater for another!","onGift");
                    navigationController.PushView("info_panel");
                }
            }
            else
            {
                gameDataContext.SetInfoPopup("SORRY!", "NOT ENOUGH LAND!", "off");
                navigationController.PushView("info_panel",false);
            }
        }

        public GiftBoxReplenishController GiftBoxReplenishController => _worlds[(int)World.ActiveWorld].GiftBoxReplenishController;

        /// <summary>
        /// Reads the item's building id from the data context at "&lt;ContextPath&gt;.id". A locked
        /// building is only logged. Missing land and failed spending each show a "SORRY!" popup
        /// without spawning. On success it spawns a crate, counts the purchase, plays a sound,
        /// refreshes the current tab, and reports to economy and achievement tracking.
        /// </summary>
        private void OnShopItemClicked(ShopItemController itemController)
        {
            string id = gameDataContext.GetValue<string>(itemController.ContextPath + ".id");

            if (!dataProvider.IsBuildingUnlocked(id))
            {
                GGLogger.GetLogWriter("Global").Info($"This building has not been unlocked. Can't build. {id}");
                return;
            }

            GGLogger.GetLogWriter("Global").Info($"Attempting to purchase the item with id: {id}");
            BuildingVO building = dataProvider.GetBuildingDataById(id);

            if (CrateSpawnController.CanSpawnBuilding(building))
            {
                // The cost is read before spending and reused for the economy tracker, so both see
                // the same amount.
                float purchaseCost = dataProvider.GetPurchaseCostOfBuildingId(building.id);

                // The crate is spawned only when SpendGold reports success for the active world.
                if (dataProvider.SpendGold(purchaseCost, World.ActiveWorld))
                {
                    CrateSpawnController.SpawnCrate(building, true, dataProvider.GetCrateDataForBuildingType(building).id, true);
                    dataProvider.AddBuildingIdPurchaseCount(building.id, 1);
                    AudioController.Inst.PlayEffect("goldSpend");
                    UpdateTabData();

                    // Economy Tracker: Spend SC to buy
                    EconomyTracker.SpendSoftCurrency(building.buildingType, building.id, building.level + 1,
                        purchaseCost);

                    // Achievement Purchase Building
                    AchievementManager.Instance.Update(AchievementType.Buy, World.ActiveWorld, 1);
                }
                else
                {
                    gameDataContext.SetInfoPopup("SORRY!", "NOT ENOUGH GOLD!", "off");
                    navigationController.PushView("info_panel",false);
                }
            }
            else
            {
                gameDataContext.SetInfoPopup("SORRY!", "NOT ENOUGH LAND!", "off");
                navigationController.PushView("info_panel",false);
            }
        }

        /// <summary>
        /// Follows the same unlock and land checks as a gold purchase, then pays with a rewarded
        /// video instead of gold. A tap while the ad manager is already processing is ignored
        /// silently. If no video can be shown, the error panel appears and IsWatchingRewardingVideo
        /// stays false.
        /// </summary>
        private void OnShopRewardedClicked(ShopItemController itemController)
        {
            string id = gameDataContext.GetValue<string>(itemController.ContextPath + ".id");

            if (!dataProvider.IsBuildingUnlocked(id))
            {
                GGLogger.GetLogWriter("Global")
                    .Info($"This building has not been unlocked. Can't build. {id}");
                return;
            }

            GGLogger.GetLogWriter("Global").Info($"Attempting to purchase the item with id: {id}");
            BuildingVO building = dataProvider.GetBuildingDataById(id);

            if (CrateSpawnController.CanSpawnBuilding(building))
            {
                if (CityMergeServices.GetAdManager().IsProcessing())
                {
                    return;
                }

                if (!CityMergeServices.GetAdManager().CanShowRewardedVideo())
                {
                    ErrorPanelController.Show(navigationController, gameDataContext);
                    return;
                }

                IsWatchingRewardingVideo = true;

                // Registered on each attempt, so a failed playback clears the watching flag and
                // shows the error panel.
                CityMergeServices.GetAdManager().AddFailedToPlayListener(OnRewardedFailedToPlay);
                // Everything inside runs only when the ad manager grants the reward. It spawns a
                // free crate with the movie-box spawn id, closes the shop, shows a success popup
                // and advances the player's rewarded state.
                CityMergeServices.GetAdManager().ShowRewardedVideo(() =>
                {
                    CrateSpawnController.SpawnCrate(building, isFree: true, spawnId: DataProvider.MOVIE_BOX_SPAWN_ID,
                        isRewarded: true);
                    dataProvider.AddBuildingIdPurchaseCount(building.id, 1);
                    UpdateTabData();
                    navigationController.CloseView(CurrentPanel().viewId);
                    gameDataContext.SetInfoPopup("SUCCESS!", "You just received your \n FREE " + building.displayName,
                        "onMovie");
                    navigationController.PushView("info_panel");

                    gameDataContext.NextPlayerRewardedState();
                    // The analytics event is tracked only when the success info panel is closed,
                    // not when the reward is granted.
                    InfoPanelController.Instance.AddCloseEventHandler(delegate()
                        {
                            IAnalyticsService analytics = ServiceLocator.Instance.GetService<IAnalyticsService>();
                            Dictionary<string, string> parameter = new Dictionary<string, string>
                            {
                                {"type", "rewarded_building_success"},
                                {"screen", "rewarded_building_popup"}
                            };
                            analytics.TrackEvent("ui", parameter);
                        });
                    IsWatchingRewardingVideo = false;
                });
            }
            else
            {
                gameDataContext.SetInfoPopup("SORRY!", "NOT ENOUGH LAND!", "off");
                navigationController.PushView("info_panel",false);
            }
        }

        private void OnRewardedFailedToPlay()
        {
            IsWatchingRewardingVideo = false;
            ErrorPanelController.Show(navigationController, gameDataContext, true);
        }

        /// <summary>
        /// Re-reads shop data for the tab last selected, so prices and counts reflect the purchase
        /// just made.
        /// </summary>
        private void UpdateTabData()
        {
            gameDataContext.UpdateAllShopDataForBuildingType(currentTab);
        }

        /// <summary>
        /// isOn is not checked, so any value change of the toggle refreshes this tab's data and
        /// records it as current.
        /// </summary>
        private void OnResidentialTabPressed(bool isOn)
        {
            gameDataContext.UpdateAllShopDataForBuildingType(BuildingType.Residential);

            currentTab = BuildingType.Residential;
        }

        private void OnServicesTabPressed(bool isOn)
        {
            gameDataContext.UpdateAllShopDataForBuildingType(BuildingType.Service);

            currentTab = BuildingType.Service;
        }

        private void OnCommercialButtonPressed(bool isOn)
        {
            gameDataContext.UpdateAllShopDataForBuildingType(BuildingType.Commercial);

            currentTab = BuildingType.Commercial;
        }

        private void OnCloseButtonPressed()
        {
            if (_canClose)
            {
                navigationController.CloseView(CurrentPanel().viewId);
            }
        }

        /// <summary>
        /// Clears the new-item flag for the active world and hides the shop notification in the
        /// others. It then refreshes mystery-box and current-tab data, hands the current panel to
        /// the gift-box controller, scrolls, and updates building images on the active world's
        /// view.
        /// </summary>
        public void OnViewAppear()
        {
            
            foreach (World world in _worlds)
            {
                if (world.Type == World.ActiveWorld)
                {
                    world.SoftCurrGenController.HasNewItemInShop = false;
                }
                else
                {
                    world.SoftCurrGenController.HideShopNotification();
                }
            }

            gameDataContext.UpdateMysteryBoxData();
            gameDataContext.UpdateAllShopDataForBuildingType(currentTab);
            GiftBoxReplenishController.OnViewOpened(this.CurrentPanel());
            GGLogger.GetLogWriter("Global").Info(CurrentPanel().viewId + " appeared");
            
            AdjustScroller();
            
            _shopPanelViews[(int) World.ActiveWorld].UpdateShopBuildings();

            IPersistencyService persistencyService = ServiceLocator.Instance.GetService<IPersistencyService>();
            if (!_canClose)
            {
                _canClose = false;
            }
        }

        /// <summary>
        /// Scrolls only by the residential building count of the active world, whatever tab is
        /// current. For example, 6 available buildings give 6 - 4 = 2, so the content moves to y =
        /// 253 * 2 = 506. With 4 or fewer, no scroll happens.
        /// </summary>
        private void AdjustScroller()
        {
            int availableBuildingCount =
                gameDataContext.GetAvailableBuildingsCount(BuildingType.Residential, World.ActiveWorld);

            const int grid = 4; // total items displayed on one view at a time

            // if we have more than 4 available building we add space until auto-scroll built in all available buildings
            float autoMoveCount = availableBuildingCount - grid;
            
            if (autoMoveCount > 0)
            {
                // The flag is cleared before the delayed call runs, so a second opening within the
                // delay already gets 0.
                float delayCall = _isFirstTime[(int)World.ActiveWorld] ? 1.0f : 0.0f;
                _isFirstTime[(int)World.ActiveWorld] = false;
                LeanTween.delayedCall(delayCall, () =>
                {
                    CurrentPanel().scrollViewContent.anchoredPosition =
                        new Vector2(0, 253f * autoMoveCount);
                });
            }
        }

        /// <summary>
        /// Indexes the three-view array by the active world's integer value, so it follows world
        /// switches.
        /// </summary>
        public ShopPanelView CurrentPanel()
        {
            return _shopPanelViews[(int) World.ActiveWorld];
        }

        /// <summary>
        /// Resets the scroll that AdjustScroller applied and hides every "new" badge on the active
        /// world's items. It raises ShopCloseHandler last, after the shop's own cleanup.
        /// </summary>
        public void OnViewDisappear()
        {
            GGLogger.GetLogWriter("Global").Info(CurrentPanel().viewId + " disappeared");
            CurrentPanel().scrollViewContent.anchoredPosition = scrollViewInitPos;
            
            GiftBoxReplenishController.OnViewClosed();
            
            foreach (ShopItemController shopItem in _shopPanelViews[(int) World.ActiveWorld].shopItems)
            {
                if (shopItem.NewImage != null)
                {
                    shopItem.NewImage.SetActive(false);
                }
            }

            //OnViewDisappear event
            this.OnShopCloseHandler();
        }

        /// <summary>
        /// Shows the "new" badge on items of the given world whose id appears in newbuildings with
        /// a matching worldType. Badges that are already on are left as they are.
        /// </summary>
        public void UpdateNewShopBuildings(List<BuildingVO> newbuildings, WorldType worldType)
        {
            foreach (ShopItemController shopitem in _shopPanelViews[(int) worldType].shopItems)
            {
                string id = gameDataContext.GetValue<string>(shopitem.ContextPath + ".id");

                if (newbuildings.Any((buildingVo) => buildingVo.id == id && buildingVo.worldType == worldType))
                {
                    shopitem.NewImage.SetActive(true);
                }
            }
        }

        //Event
        protected virtual void OnShopCloseHandler() => this.ShopCloseHandler?.Invoke();
    }
}
