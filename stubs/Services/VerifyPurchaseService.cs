// Stand-in for the purchase receipt verification server: it always refuses.
using System;

namespace BrataRen.Framework.Services.VerifyPurchase
{
    public class VerifyPurchaseService : IVerifyPurchase
    {
        public void RegisterProvider(IService provider)
        {
        }

        public void Verify(string base64EncodedTransactionReceipt, Action<string, bool> success, Action<string> fail)
        {
            fail("receipt refused");
        }

        public void Verify(string signedData, string signature, Action<string, bool> success, Action<string> fail)
        {
            fail("receipt refused");
        }
    }
}
