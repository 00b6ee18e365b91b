/*
 * Base for store adapters. Subclasses implement FetchProducts, Purchase and Restore, and the
 * public methods wrap them with the game's item list, an id lookup and result handling.
 * RegisterProvider must receive the DataProvider before FetchStoreItem runs, because
 * FetchStoreItem reads that provider's store items.
 */
using System;
using System.Linq;
using BrataRen.CityMerge.Data;

namespace BrataRen.Framework.Services.Store
{
    public class StoreItemData
    {
        public string id;
        public string priceText;
    }

    public class StoreError
    {
        public string message;
    }

    /// <summary>
    /// Base of the app store adapters: fetches the game's store items, buys and restores them.
    /// </summary>
    public abstract class StoreProvider : IService, IProvider
    {
        private DataProvider dataProvider;

        /// <summary>
        /// Starts empty, so lookups return null until a fetch succeeds.
        /// </summary>
        public StoreItemData[] StoreItems { get; private set; } = new StoreItemData[0];

        public void RegisterProvider(IService provider)
        {
            this.dataProvider = (DataProvider)provider;
        }

        public void FetchStoreItem(Action<bool> onFetched, Action<string> onRestored)
        {
            this.FetchProducts(this.dataProvider.GameData.storeItems.ToArray<StoreItemData>(), (products, restoredIds) =>
            {
                // A failed fetch, reported as null products, keeps the previous list, and
                // onFetched then gets false.
                this.StoreItems = products ?? this.StoreItems;
                // Restored ids go to onRestored one at a time, whether or not the fetch succeeded.
                Array.ForEach(restoredIds, id => onRestored(id));
                onFetched(products != null);
            });
        }

        public StoreItemData GetStoreItemWithID(string id)
        {
            return Array.Find(this.StoreItems, i => i.id == id);
        }

        /// <summary>
        /// When the store has been paid, onComplete applies the item and, if it accepts it, onPurchaseComplete
        /// gets the transaction.
        /// </summary>
        public void PurchaseStoreItemWithID(string id, Func<StoreItemData, bool> onComplete, Action<StoreError> onFail,
            Action<StoreItemData, string> onPurchaseComplete)
        {
            // Null for an unknown id; it is passed to Purchase as it is.
            var product = this.GetStoreItemWithID(id);
            this.Purchase(product, transactionId =>
            {
                // onComplete must return true for onPurchaseComplete to get the transaction id;
                // onFail goes straight to Purchase.
                if (onComplete(product))
                {
                    onPurchaseComplete(product, transactionId);
                }
            }, onFail);
        }

        public void RestorePurchases(Action<bool, StoreItemData[]> onRestoreComplete)
        {
            // Null ids mean failure and give false with a null array; an id not in StoreItems maps
            // to a null entry.
            this.Restore(ids => onRestoreComplete(ids != null, ids?.Select(this.GetStoreItemWithID).ToArray()));
        }

        protected abstract void FetchProducts(StoreItemData[] products, Action<StoreItemData[], string[]> onFetched);

        protected abstract void Purchase(StoreItemData product, Action<string> onPaid, Action<StoreError> onFail);

        protected abstract void Restore(Action<string[]> onRestored);
    }
}
