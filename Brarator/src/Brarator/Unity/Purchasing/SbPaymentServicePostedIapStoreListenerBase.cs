/*
 * Base class for store listeners that turn each purchase into a pending order instead of granting
 * it directly. ProcessPurchase first checks for a receipt. It then has the subclass's
 * TryParseReciept turn the receipt into a PendingOrderDetail and passes that to
 * IapUtil.AddPendingOrder. Only when all three steps succeed does it return Complete; every
 * earlier exit returns Pending, so Unity Purchasing keeps the transaction open. Subclasses supply
 * the parsing and can use TryGetReceiptJsonHashtableValue to read required string fields from a
 * deserialized JSON receipt.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Purchasing;

namespace Brarator.Unity.Purchasing
{
    public abstract class SbPaymentServicePostedIapStoreListenerBase : SbIapStoreListenerBase
    {
        /// <summary>
        /// Stores the pending orders; ProcessPurchase finishes a purchase only after this has
        /// accepted the order.
        /// </summary>
        protected ISbIapUtil IapUtil;
        /// <summary>
        /// Holds the account-name provider passed to the constructor, for use by subclasses.
        /// </summary>
        protected ISbAccountNameProvider DevPayloadProvider;

        protected SbPaymentServicePostedIapStoreListenerBase(ISbAccountNameProvider accountNameProvider, ISbIapData prodData, ISbIapUtil iapUtil)
            : base(prodData)
        {
            this.IapUtil = iapUtil;
            this.DevPayloadProvider = accountNameProvider;
        }

        public override PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Debug.Log(SbUnityLogger.LogFormat("SbPaymentServicePostedIapStoreListenerBase.ProcessPurchase", "Processing purchase: " + e.purchasedProduct.definition.id));
            // Without a receipt there is nothing to parse, and returning Pending keeps the
            // transaction open instead of finishing it unrecorded.
            if (!e.purchasedProduct.hasReceipt)
            {
                UnityEngine.Debug.LogError(SbUnityLogger.LogFormat("SbPaymentServicePostedIapStoreListenerBase.ProcessPurchase", "No Receipt"));
                SbIapConstants.ShowPurchasingPopup(PurchasingPopupType.Error, "Did not complete purchase (No receipt)" +
                                                       "\n\nWrite to Contact@vendor.example for help!");
                return PurchaseProcessingResult.Pending;
            }

            string rawReceipt = e.purchasedProduct.receipt;

            PendingOrderDetail orderDetail;
            // Parsing is left to the subclass; a false result keeps the transaction open and shows
            // an error popup.
            if (!this.TryParseReciept(rawReceipt, out orderDetail))
            {
                UnityEngine.Debug.LogError(SbUnityLogger.LogFormat("SbPaymentServicePostedIapStoreListenerBase.ProcessPurchase", "Error parsing reciept for order " + e.purchasedProduct.definition.id));
                UnityEngine.Debug.LogError(SbUnityLogger.LogFormat("SbPaymentServicePostedIapStoreListenerBase.ProcessPurchase", "Setting status to pending, transactionId: " + e.purchasedProduct.transactionID));
                SbIapConstants.ShowPurchasingPopup(PurchasingPopupType.Error, "Did not complete purchase (Parse receipt failed)" +
                                                       "\n\nWrite to Contact@vendor.example for help!");
                return PurchaseProcessingResult.Pending;
            }

            var added = this.IapUtil.AddPendingOrder(orderDetail);
            // If the order could not be stored, the purchase stays Pending so that it is not
            // finished before it is recorded; no popup is shown in this case.
            if (!added)
            {
                Debug.Log(SbUnityLogger.LogFormat("SbPaymentServicePostedIapStoreListenerBase.ProcessPurchase", "Adding order to file " + e.purchasedProduct.definition.id));
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbPaymentServicePostedIapStoreListenerBase.ProcessPurchase", "Setting status to pending, transactionId: " + e.purchasedProduct.transactionID));
                return PurchaseProcessingResult.Pending;
            }

            string rewardName;
            // A failed name lookup is only logged: the purchase still completes, and the log line
            // below shows whatever value the lookup left in rewardName.
            if (!this.productData.TryGetProductName(e.purchasedProduct.definition.id, out rewardName))
            {
                UnityEngine.Debug.LogError(SbUnityLogger.LogFormat("SbPaymentServicePostedIapStoreListenerBase.ProcessPurchase", "Could not get sb product name for " + e.purchasedProduct.definition.id));
            }
            SbIapConstants.ShowPurchasingPopup( PurchasingPopupType.Success, "Please allow a few minutes for your order to process!\n\nWrite to Contact@vendor.example for help!");
            Debug.Log(SbUnityLogger.LogFormat("SbPaymentServicePostedIapStoreListenerBase.ProcessPurchase", "order complete: " + rewardName));

            // Complete is reached only after the order was stored, which lets the store finish the
            // transaction.
            return PurchaseProcessingResult.Complete;
        }

        public override void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            // Only a popup results: UserCancelled gets a Cancelled popup, and every other reason
            // gets a Failed popup that appends the reason's enum name.
            switch (p)
            {
                case PurchaseFailureReason.UserCancelled:
                    SbIapConstants.ShowPurchasingPopup(PurchasingPopupType.Cancelled, "Did not complete purchase (Cancel)");
                    break;
                default:
                    SbIapConstants.ShowPurchasingPopup(PurchasingPopupType.Failed, "Did not complete purchase (No charge)" +
                                                       "\n\nWrite to Contact@vendor.example for help!" +
                                                       "\nFail Code: " + p);
                    break;
            }
        }

        /// <summary>
        /// Implemented per store: turns the raw receipt string into a PendingOrderDetail and
        /// returns false when it cannot.
        /// </summary>
        public abstract bool TryParseReciept(string rawReceipt, out PendingOrderDetail orderDetail);

        /// <summary>
        /// Succeeds only when the key exists and its value is a non-empty string. For a numeric
        /// entry such as "orderid": 12, the as cast yields null and the method returns false. An
        /// empty string logs the error and returns false with value left as "".
        /// </summary>
        protected static bool TryGetReceiptJsonHashtableValue(Dictionary<string, object> jsonHash, string key, out string value)
        {
            value = null;
            object tempValue; // entry is object type
            if (jsonHash.TryGetValue(key, out tempValue))
            {
                value = tempValue as string; // convert entry to string

                // Since value is a string and it was not null or empty
                if (!string.IsNullOrEmpty(value))
                {
                    return true; // value was read, return true
                }
            }

            // Something went wrong
            UnityEngine.Debug.LogError("[SbIapManager.TryParseReceipt] Invalid key in receipt: [" + key + "]");
            return false;
        }
    }
}
