/*
 * Holds the Unity references for one world's shop panel and relays its buttons and item clicks to
 * whoever binds handlers. When the data-bound list finishes creating items, it rebuilds shopItems
 * from the children of shopItemRoot, re-subscribes to each item's buy and reward events, refreshes
 * building images, and raises ShopItemsLoaded. Item-click handlers are stored as single delegates,
 * so a new bind replaces the old one. Button handlers are added as listeners, so they accumulate.
 */
using System.Collections.Generic;
using BrataRen.CityMerge.Audio;
using BrataRen.CityMerge.UI;
using BrataRen.Framework.UI;
using BrataRen.CityMerge.WorldArea;
using BrataRen.Framework.DataBinding.UnityComponents;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.CityMerge.UI.Views
{
    //event
    public delegate void ShopItemsLoaded(List<ShopItemController> shopitems);

    public class ShopPanelView : UIView
    {
        public Toggle defaultTab;
        public Toggle residentialTabButton;
        public Toggle servicesTabButton;
        public Toggle commercialTabButton;
        public Button closeButton;
        public Button mysteryBoxButton;
        public Button mysteryBoxCountDownButton;
        public GameObject shopItemRoot;
        public RectTransform scrollViewContent;

        /// <summary>
        /// Filled only when the list binding reports its items created. UpdateShopBuildings and the
        /// controller iterate it, so they rely on that having happened first.
        /// </summary>
        public List<ShopItemController> shopItems;
        
        private UnityEngine.Events.UnityAction<ShopItemController> onShopitemClicked;
        private UnityEngine.Events.UnityAction<ShopItemController> onItemRewardButtonClicked;
        
        public ListComponentBinding shopListComponentBinding;
        public GameDataContext GameDataContext;

        protected override void Awake()
        {
            base.Awake();

            shopListComponentBinding.OnListItemsCreatedEvent += () =>
            {
                shopItems =
                    new List<ShopItemController>(shopItemRoot.GetComponentsInChildren<ShopItemController>());
                // Unsubscribing first keeps an item that survives a rebuild from being subscribed
                // twice. Removing a handler that was never added does nothing in C#.
                DetachEventHandlers();
                AttachEventHandlers();
                UpdateShopBuildings();
                this.OnShopItemsLoaded(this.shopItems);
            };
        }

        /// <summary>
        /// For each item, finds the building with the same id in the active world among the
        /// residential buildings returned by GetPurchasableBuildingsCount, and sets the item's
        /// image from that building's level. Items with no match keep their current image.
        /// </summary>
        public void UpdateShopBuildings()
        {
            var residencialBuildings =
                GameDataContext.GetPurchasableBuildingsCount(BuildingType.Residential, World.ActiveWorld);

            foreach (ShopItemController item in shopItems)
            {
                string id = GameDataContext.GetValue<string>(item.ContextPath + ".id");
                foreach (var buildingVo in residencialBuildings)
                {
                    if (buildingVo.id == id && buildingVo.worldType == World.ActiveWorld)
                    {
                        item.UpdateBuildingImage(buildingVo.level, buildingVo.worldType);
                        break;
                    }
                }
            }
            
        }

        private void DetachEventHandlers()
        {
            foreach (ShopItemController item in shopItems)
            {
                item.OnClickedBuyEvent -= OnItemBuyButtonClicked;
                item.OnClickedRewardEvent -= OnItemRewardButtonClicked;
            }
        }

        private void AttachEventHandlers()
        {
            foreach (ShopItemController item in shopItems)
            {
                item.OnClickedBuyEvent += OnItemBuyButtonClicked;
                item.OnClickedRewardEvent += OnItemRewardButtonClicked;
            }
        }

        /// <summary>
        /// Forwards to the handler bound through BindOnItemClickedHandler. With none bound, the
        /// click is dropped.
        /// </summary>
        private void OnItemBuyButtonClicked(ShopItemController itemController)
        {
            onShopitemClicked?.Invoke(itemController);
        }

        private void OnItemRewardButtonClicked(ShopItemController itemController)
        {
            onItemRewardButtonClicked?.Invoke(itemController);
        }

        public void BindOnMysterBoxClickedHandler(UnityEngine.Events.UnityAction onClick)
        {
            this.mysteryBoxButton.onClick.AddListener(onClick);
        }

        public void BindOnItemClickedHandler(UnityEngine.Events.UnityAction<ShopItemController> onClick)
        {
            // Assignment, not AddListener: a later bind replaces the earlier handler.
            this.onShopitemClicked = onClick;
        }

        public void BindOnItemRewardedClickedHandler(UnityEngine.Events.UnityAction<ShopItemController> onClick)
        {
            this.onItemRewardButtonClicked = onClick;
        }

        public void BindResidentialButtonHandler(UnityEngine.Events.UnityAction<bool> onClick)
        {
            // Added to onValueChanged, so the handler also runs when the toggle turns off.
            residentialTabButton.onValueChanged.AddListener(onClick);
        }

        public void BindCommercialButtonHandler(UnityEngine.Events.UnityAction<bool> onClick)
        {
            commercialTabButton.onValueChanged.AddListener(onClick);
        }

        public void BindServicesButtonHandler(UnityEngine.Events.UnityAction<bool> onClick)
        {
            servicesTabButton.onValueChanged.AddListener(onClick);
        }

        public void BindCloseButtonHandler(UnityEngine.Events.UnityAction onClick)
        {
            this.closeButton.onClick.AddListener(onClick);
        }

        public event ShopItemsLoaded ShopItemsLoaded;

        protected virtual void OnShopItemsLoaded(List<ShopItemController> shopitems)
        {
            ShopItemsLoaded?.Invoke(shopitems);
        }
    }
}
