using System;
using BrataRen.Framework.Services.Store;
using BrataRen.Framework.Services.VerifyPurchase;

namespace BrataRen.DungeonRaiders.Shopping
{
    /// <summary>
    /// Checks a purchase's receipt; the callback tells whether it is valid.
    /// </summary>
    public class PurchaseVerifier
    {
        private readonly IVerifyPurchase verifyPurchase = new VerifyPurchaseService();

        public void VerifyPurchase(StoreItemData storeItem, string transactionId, Action<bool> onVerified)
        {
            this.verifyPurchase.Verify(transactionId, (id, valid) => onVerified(valid), error => onVerified(false));
        }
    }
}
