/*
 * Declares a purchase-verification contract that reports its result through success and failure
 * callbacks.
 */
using System;

namespace BrataRen.Framework.Services.VerifyPurchase
{
    public interface IVerifyPurchase : IProvider, IService
    {
		void Verify(string base64EncodedTransactionReceipt, Action<string, bool> success, Action<string> fail);
		/// <summary>
		/// Overload for data checked against a separate signature instead of one encoded receipt.
		/// </summary>
		void Verify(string signedData, string signature, Action<string, bool> success, Action<string> fail);
    }
}
