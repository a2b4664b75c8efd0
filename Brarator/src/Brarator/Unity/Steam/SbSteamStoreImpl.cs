/*
 * A custom Unity Purchasing store that sells consumables on Steam through a server that starts and
 * finalizes Steam microtransactions. Purchase stores the product in _inProgress and starts a
 * coroutine that calls the service's begin endpoint. The MicroTxnAuthorizationResponse callback,
 * registered in Initialize, then reports whether the user authorized the order. For an authorized
 * order of this app, a second coroutine calls the finalize endpoint and, on success, reports the
 * purchase to Unity Purchasing with the order id as the transaction id. FinishTransaction clears
 * _inProgress. The configuration setters must run before Purchase, because both URLs are built
 * from the values they set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Steamworks;
using Brarator.Unity.Purchasing;
using Brarator.Unity.SbWww;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;


namespace Brarator.Unity.Steam
{
    public class SbSteamStoreImpl : MonoBehaviour, IStore, ISteamStoreConfiguration
    {
        public string sbSteamServiceBaseUrl { get; private set; }
        public uint steamAppId { get; private set; }
        public string steamUserId { get; private set; }
        public string languageCode { get; private set; }

        /// <summary>
        /// The Unity Purchasing callback set in Initialize. Results are reported through it, so
        /// Initialize must run before Purchase or RetrieveProducts.
        /// </summary>
        private IStoreCallback m_Biller;
        /// <summary>
        /// Keeps the Steamworks callback registration alive until OnDestroy disposes it.
        /// </summary>
        protected Callback<MicroTxnAuthorizationResponse_t> m_MicroTxnAuthorizationResponse;

        /// <summary>
        /// The only product being bought. A second Purchase before FinishTransaction replaces it,
        /// so authorization responses always apply to the latest purchase.
        /// </summary>
        private ProductDefinition _inProgress;

        #region ISteamStoreConfiguration

        /// <summary>
        /// Each setter returns this so the calls can be chained, and each value is read only when a
        /// request URL is built.
        /// </summary>
        public ISteamStoreConfiguration SetSbSteamServiceBaseUrl(string url)
        {
            sbSteamServiceBaseUrl = url;
            return this;
        }

        public ISteamStoreConfiguration SetSteamAppId(uint appId)
        {
            steamAppId = appId;
            return this;
        }

        public ISteamStoreConfiguration SetSteamUserId(string userId)
        {
            steamUserId = userId;
            return this;
        }

        public ISteamStoreConfiguration SetSteamAppLanguageCode(string language)
        {
            languageCode = language;
            return this;
        }

        #endregion

        #region IStore

        public void Initialize(IStoreCallback callback)
        {
            m_Biller = callback;
            // Turns off Unity Purchasing's own transaction log for this store.
            m_Biller.useTransactionLog = false;
            // The handler is called for every MicroTxnAuthorizationResponse_t that Steam delivers,
            // and the app-id check in it drops responses for other apps.
            m_MicroTxnAuthorizationResponse = Callback<MicroTxnAuthorizationResponse_t>.Create(OnMicroTxnAuthorizationResponse);
        }

        /// forum.unity3d.com/threads/100354
        /// Backend/Client Architecture (#2) as per above link: 
        /// Get userId, appId, lang, productId from unity purchasing store
        /// send these ids with the developer payload to the steam service to begin the Steam transaction
        public void Purchase(ProductDefinition product, string developerPayload)
        {
            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbSteamStoreImpl", "Purchase()"));

            // Only consumables are accepted; any other type throws before _inProgress changes.
            if (product.type != ProductType.Consumable)
            {
                throw new System.NotImplementedException("NonConsumable products not supported");
            }
            _inProgress = product;

            // The network work runs as a coroutine on this MonoBehaviour, so it continues only
            // while this component and its GameObject are active.
            StartCoroutine(InitSteamTxn_Coroutine(product, developerPayload));
        }

        // Return a list of values that represent the products that you would like to retrieve from the store’s server.
        public void RetrieveProducts(ReadOnlyCollection<ProductDefinition> productDefinitions)
        {
            var list = new List<ProductDescription>();

            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbSteamStoreImpl", "RetrieveProducts()"));

            foreach (var productDefinition in productDefinitions)
            {
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("RetrieveProducts", "Product: id[" + productDefinition.id
                    + "] storeSpecificId[" + productDefinition.storeSpecificId
                    + "] type[" + productDefinition.type + "]"));
                // Each product is reported with its store-specific id and empty metadata, so no
                // title or price comes from Steam, and every definition passed in is reported as
                // available.
                list.Add(new ProductDescription(productDefinition.storeSpecificId, new ProductMetadata()));
            }

            m_Biller.OnProductsRetrieved(list);
        }

        public void FinishTransaction(ProductDefinition product, string transactionId)
        {
            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbSteamStoreImpl", "FinishTransaction()"));
            // After this, an authorized callback that arrives without a new Purchase is reported
            // as "No purchase in progress".
            _inProgress = null;
        }

        #endregion

        #region Callback Handlers

        // cleanup callbacks finishing
        void OnDestroy()
        {
            // Releases the Steamworks registration so Steam stops calling into a destroyed object.
            m_MicroTxnAuthorizationResponse.Dispose();
        }

        void OnMicroTxnAuthorizationResponse(MicroTxnAuthorizationResponse_t pCallback)
        {
            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("OnMicroTxnAuthorizationResponse", "Begin"));
            // A response for another app id opens the website, but m_Biller is not told, and
            // _inProgress stays set.
            if (steamAppId != pCallback.m_unAppID)
            {
                UnityEngine.Debug.LogError(SbUnityLogger.LogFormat("OnMicroTxnAuthorizationResponse", "Callback appId does not match"));

                SbIapManager.ShowIapWebsiteBecauseError();
                return;
            }

            // A value of 1 means the user approved the order in Steam; any other value is handled
            // as a refusal.
            if (pCallback.m_bAuthorized == 1)
            {
                if (_inProgress == null)
                {
                    UnityEngine.Debug.LogError(SbUnityLogger.LogFormat("OnMicroTxnAuthorizationResponse", "_inProgress null"));
                    // With no product in progress, the failure is reported under the id "no id".
                    m_Biller.OnPurchaseFailed(new PurchaseFailureDescription("no id", PurchaseFailureReason.UserCancelled, "No purchase in progress"));
                    SbIapManager.ShowIapWebsiteBecauseError();
                    return;
                }
                StartCoroutine(FinalizeSteamTxn_Coroutine(pCallback.m_ulOrderID));
            }
            else
            {
                UnityEngine.Debug.LogError(SbUnityLogger.LogFormat("OnMicroTxnAuthorizationResponse", "Steam Authorization returned false"));
                if (_inProgress != null)
                    m_Biller.OnPurchaseFailed(new PurchaseFailureDescription(_inProgress.storeSpecificId, PurchaseFailureReason.UserCancelled, "Steam Authorization returned false"));
                SbIapManager.ShowIapWebsiteBecauseError();
                return;
            }
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Values are placed into the path by plain formatting. For example, base B, user 7, app
        /// 42, language en, product gems and payload p give
        /// B/BeginSteamPurchaseTxn/steamid=7&amp;appid=42&amp;language=en&amp;productId=gems&amp;devpayload=p.
        /// </summary>
        private const string BEGIN_STEAM_TXN_FMT = "{0}/BeginSteamPurchaseTxn/steamid={1}&appid={2}&language={3}&productId={4}&devpayload={5}";
        private const string FINALIZE_STEAM_TXN_FMT = "{0}/FinalizeSteamPurchaseTxn/steamid={1}&appid={2}&orderId={3}";

        private string GetSteamReceipt(ulong orderId)
        {
            // Builds a small JSON receipt; for example, order 123 gives {"orderid":123}.
            return "{\"orderid\":" + orderId + "}";
        }

        private string GetBeginSteamPurchaseTxnUrl(string langCode, string productId, string devPayload)
        {
            return string.Format(BEGIN_STEAM_TXN_FMT, sbSteamServiceBaseUrl, steamUserId, steamAppId, langCode, productId, devPayload);
        }

        private string GetFinalizeSteamPurchaseTxnUrl(ulong orderId)
        {
            return string.Format(FINALIZE_STEAM_TXN_FMT, sbSteamServiceBaseUrl, steamUserId, steamAppId, orderId);
        }

        // Setup the Steam Transaction
        private IEnumerator<WaitForEndOfFrame> InitSteamTxn_Coroutine(ProductDefinition product, string devPayload)
        {
            // Waiting one frame lets Purchase return to its caller before any request is made.
            yield return new WaitForEndOfFrame();

            // Setup the web request
            string url = GetBeginSteamPurchaseTxnUrl(languageCode, product.id, devPayload);
            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbSteamStoreImpl", "InitSteamTxn_Coroutine() url: " + url));

            string responseString;
            // GetKeepingUrlCase keeps the case of the ids and the payload; the using block
            // disposes the request on every exit, including yield break.
            using (var request = SbWebRequest.GetKeepingUrlCase(url))
            {
                request.Send();
                // Polls once per frame. Because an unsent request already reports done, Send must
                // come before this loop.
                while (request.isDone == false)
                {
                    yield return new WaitForEndOfFrame();
                }

                if (request.isError)
                {
                    string msg = request.error;
                    if (string.IsNullOrEmpty(msg))
                    {
                        // When there is no error text, the response body is logged in its place.
                        msg = request.GetText();
                    }
                    UnityEngine.Debug.LogError(SbUnityLogger.LogFormat("SbSteamStoreImpl", "InitSteamTxn_Coroutine() error: " + msg));
                    m_Biller.OnPurchaseFailed(new PurchaseFailureDescription(_inProgress.id, PurchaseFailureReason.PurchasingUnavailable, request.error));
                    SbIapManager.ShowIapWebsiteBecauseError();
                    yield break;
                }
                responseString = request.GetText();
            }

            // An empty body only logs and opens the website; m_Biller is not told, so the purchase
            // stays open.
            if (string.IsNullOrEmpty(responseString))
            {
                UnityEngine.Debug.LogError(SbUnityLogger.LogFormat("SbSteamStoreImpl", "InitSteamTxn_Coroutine() response string was empty"));
                SbIapManager.ShowIapWebsiteBecauseError();
                yield break;
            }

            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbSteamStoreImpl", "InitSteamTxn_Coroutine() response string: " + responseString));
            // Success here only means the order was started; the purchase completes later through
            // the authorization callback.
            PopupManager.Show("Steam Order", "Starting a new Steam order...\n\nVisit www.vendor.example if this doesn't work");
        }

        private IEnumerator<WaitForEndOfFrame> FinalizeSteamTxn_Coroutine(ulong orderId)
        {
            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbSteamStoreImpl.FinalizeSteamTxn_Coroutine()", "Begin"));
            yield return new WaitForEndOfFrame();

            // Setup the web request
            string url = GetFinalizeSteamPurchaseTxnUrl(orderId);
            string responseString;
            using (var request = SbWebRequest.GetKeepingUrlCase(url))
            {
                request.Send();
                while (request.isDone == false)
                {
                    yield return new WaitForEndOfFrame();
                }

                if (request.isError)
                {
                    UnityEngine.Debug.LogError(SbUnityLogger.LogFormat("SbSteamStoreImpl.InitSteamTxn_Coroutine()", "error: " + request.error));
                    m_Biller.OnPurchaseFailed(new PurchaseFailureDescription(_inProgress.id, PurchaseFailureReason.PurchasingUnavailable, request.error));
                    SbIapManager.ShowIapWebsiteBecauseError();
                    yield break;
                }
                responseString = request.GetText();
            }

            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbSteamStoreImpl.InitSteamTxn_Coroutine()", "response string: " + responseString));
            // Reports the store-specific id, the JSON receipt and the order id as transaction id.
            // This leads Unity Purchasing to call the listener's ProcessPurchase, and then
            // FinishTransaction once that returns Complete.
            m_Biller.OnPurchaseSucceeded(_inProgress.storeSpecificId, GetSteamReceipt(orderId), orderId.ToString());
        }

        #endregion
    }
}
