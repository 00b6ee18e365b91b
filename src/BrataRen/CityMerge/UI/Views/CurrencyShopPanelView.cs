/*
 * View for the currency shop list. When the list binding reports new items, it collects every
 * ShopItemController under shopItemRoot and subscribes to their buy events. Each click is
 * forwarded to the single handler set by BindOnItemClickedHandler.
 */
using System.Collections.Generic;
using BrataRen.CityMerge.Audio;
using BrataRen.Framework.DataBinding.UnityComponents;
using BrataRen.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.CityMerge.UI.Views
{
    public class CurrencyShopPanelView : UIView
    {
        public Button closeButton;
        public GameObject shopItemRoot;

        // we keep a list of child instances to store some references about instantiated game objects
        private List<ShopItemController> shopItems;
        private ListComponentBinding currencyShopListBinding;

        private UnityEngine.Events.UnityAction<ShopItemController> onStoreitemClicked;

        protected override void Awake()
        {
            base.Awake();
            this.currencyShopListBinding = this.GetComponentInChildren<ListComponentBinding>();
            // Detaching before attaching stops items that survive a rebuild from being subscribed
            // twice and firing the handler twice per click.
            this.currencyShopListBinding.OnListItemsCreatedEvent += () =>
            {
                this.shopItems =
                    new List<ShopItemController>(this.shopItemRoot.GetComponentsInChildren<ShopItemController>());

                this.DetachEventHandlers();
                this.AttachEventHandlers();
            };
        }

        private void DetachEventHandlers()
        {
            foreach (var item in this.shopItems)
            {
                item.OnClickedBuyEvent -= this.OnItemBuyButtonClicked;
            }
        }

        private void AttachEventHandlers()
        {
            foreach (var item in this.shopItems)
            {
                item.OnClickedBuyEvent += this.OnItemBuyButtonClicked;
            }
        }

        private void OnItemBuyButtonClicked(ShopItemController itemController)
        {
            if (this.onStoreitemClicked != null)
            {
                this.onStoreitemClicked(itemController);
            }
        }

        public void BindOnItemClickedHandler(UnityEngine.Events.UnityAction<ShopItemController> onClick)
        {
            // Replaces any previous handler rather than adding to it; clicks that arrive before a
            // handler is set are ignored.
            this.onStoreitemClicked = onClick;
        }

        public void BindCloseButtonHandler(UnityEngine.Events.UnityAction onClick)
        {
            this.closeButton.onClick.AddListener(onClick);
        }
    }
}
