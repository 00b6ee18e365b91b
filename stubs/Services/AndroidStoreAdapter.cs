// Stand-in for the Android app store billing: fetching lists the game's store items with their price text,
// every purchase answers unpaid and restoring returns nothing. Only a test's own call may mark an item paid or
// restored. It answers on the next frame, as the store does.
using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.Store
{
    public class AndroidStoreAdapter : StoreProvider
    {
        private readonly List<string> paid = new List<string>();
        private readonly List<string> restored = new List<string>();

        public void MarkPaid(string id)
        {
            this.paid.Add(id);
        }

        public void MarkRestored(string id)
        {
            this.restored.Add(id);
        }

        protected override void FetchProducts(StoreItemData[] products, Action<StoreItemData[], string[]> onFetched)
        {
            LeanTween.delayedCall(0f, () => onFetched(products, this.restored.ToArray()));
        }

        protected override void Purchase(StoreItemData product, Action<string> onPaid, Action<StoreError> onFail)
        {
            LeanTween.delayedCall(0f, () =>
            {
                if (this.paid.Contains(product.id))
                {
                    onPaid("transaction_" + Guid.NewGuid().ToString("N"));
                }
                else
                {
                    onFail(new StoreError { message = "unpaid" });
                }
            });
        }

        protected override void Restore(Action<string[]> onRestored)
        {
            LeanTween.delayedCall(0f, () => onRestored(this.restored.ToArray()));
        }
    }
}
