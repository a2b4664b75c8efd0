/*
 * Store listener for Steam builds. It sets up Unity Purchasing with the custom Steam store module
 * and reacts to purchase results with popups. Configure passes the store the service base URL from
 * the product data, along with the app id, user id and language code given at construction, and
 * the Steam store builds its server requests from these values. A processed purchase is always
 * completed and only shows a success popup. Failures other than a user cancel also open the IAP
 * website.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Brarator;
using Brarator.Unity.Purchasing;
using Brarator.Unity.Steam;

namespace Brarator.Unity.Purchasing
{
    public class SteamIapStoreListener : SbIapStoreListenerBase
    {
        private readonly uint _steamAppId;
        private readonly string _steamUserId;
        private readonly string _languageCode;
        private readonly GameObject _parent;

        public SteamIapStoreListener(uint steamAppId, string steamUserId, string languageCode, GameObject parent, ISbIapData prodData)
            : base(prodData)
        {
            this._steamAppId = steamAppId;
            this._steamUserId = steamUserId;
            this._languageCode = languageCode;
            this._parent = parent;
        }

        public override ConfigurationBuilder Configure()
        {
            // Reuses the module's single instance and points it at _parent, which is the object
            // that receives the store component.
            var module = SbSteamStoreModule.Instance(_parent);
            var builder = ConfigurationBuilder.Instance(module);
            // The configuration object is the store component registered by the module, so these
            // chained setters write straight into it.
            var configStore = builder.Configure<ISteamStoreConfiguration>();
            configStore.SetSbSteamServiceBaseUrl(this.productData.sbSteamServiceUrl)
                .SetSteamAppId(_steamAppId)
                .SetSteamUserId(_steamUserId)
                .SetSteamAppLanguageCode(_languageCode);
            return builder;
        }

        // Only for steam
        public override PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Debug.Log(SbUnityLogger.LogFormat("SteamIapStoreListener.ProcessPurchase", string.Empty));

            SbIapConstants.ShowPurchasingPopup(PurchasingPopupType.Success, "Please allow a few minutes for your order to process!" +
                "\n\nWrite to Contact@vendor.example for help!");
            // Complete is returned without reading the receipt; the Steam store only reports
            // success after its finalize request has succeeded.
            return PurchaseProcessingResult.Complete;
        }

        public override void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            switch (p)
            {
                case PurchaseFailureReason.UserCancelled:
                    // A cancel uses an Info popup here, whereas the payment-service listener uses
                    // the Cancelled type.
                    SbIapConstants.ShowPurchasingPopup(PurchasingPopupType.Info, "Did not complete purchase (Cancel)");
                    break;
                default:
                    SbIapConstants.ShowPurchasingPopup(PurchasingPopupType.Failed, "Did not complete purchase (No charge)" +
                                                       "\n\nWrite to Contact@vendor.example for help!" +
                                                       "\nFail Code: " + p);
                    SbIapManager.ShowIapWebsiteBecauseError();
                    break;
            }
        }
    }
}
