/*
 * Awake subscribes to ShowIapWindowEventArgs. Start runs only on Steam distribution with Products
 * set: it creates a SteamIapStoreListener, adds every product to its builder and passes both to
 * UnityPurchasing.Initialize. Initialization finishes later, when the listener's Controller is
 * set. Until then a window request falls back to the website; after it the request lists the
 * products, and picking one buys its Id with the account name as payload.
 */
using System;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Brarator.Unity.Purchasing
{
    /// <summary>
    /// In-app purchases. On Steam distribution the products are sold through UnityPurchasing and
    /// the Steam store; elsewhere, or while that store is not initialized, the buy-silvers window
    /// is the IAP website.
    /// </summary>
    public class SbIapManager : SbManager<SbIapManager>, ISbIapData
    {
        [Serializable]
        public class IapProduct
        {
            public string Id;
            public string Name;
        }

        #region Publics
        public string SbSteamServiceUrl;
        public string IapWebsiteUrl;
        public IapProduct[] Products;

        /// <summary>
        /// Gives the account name sent with each purchase as its developer payload.
        /// </summary>
        public ISbAccountNameProvider AccountNameProvider { get; set; }

        public string sbSteamServiceUrl
        {
            get { return SbSteamServiceUrl; }
        }

        /// <summary>
        /// Takes the first product with that Id; with no Products array or no match it returns
        /// false and a null name.
        /// </summary>
        public bool TryGetProductName(string productId, out string productName)
        {
            var product = Products == null ? null : Products.FirstOrDefault(o => o.Id == productId);
            productName = product == null ? null : product.Name;
            return product != null;
        }

        /// <summary>
        /// Does nothing when there is no instance or no website URL is set, so the request goes
        /// unanswered.
        /// </summary>
        public static void ShowIapWebsiteBecauseError()
        {
            if (Instance != null && !string.IsNullOrEmpty(Instance.IapWebsiteUrl))
            {
                SbConfigManager.ShowUrl(Instance.IapWebsiteUrl);
            }
        }
        #endregion

        #region Overrides
        protected override void OnManagerAwake()
        {
            MessageManager.Subscribe<ShowIapWindowEventArgs>(this, OnShowIapWindow);
        }

        protected override void OnManagerStart()
        {
            if (!SbConfigManager.IsSteamDistribution || Products == null)
            {
                return;
            }

            _listener = new SteamIapStoreListener(SbConfigManager.SteamAppId, SteamUser.GetSteamID().ToString(),
                SteamApps.GetCurrentGameLanguage(), gameObject, this);
            var builder = _listener.Configure();
            foreach (var product in Products)
            {
                // Consumable lets the same product be bought again and again.
                builder.AddProduct(product.Id, ProductType.Consumable);
            }
            UnityPurchasing.Initialize(_listener, builder);
        }

        protected override void OnManagerDestroy()
        {
        }

        protected override void OnManagerUpdate()
        {
        }
        #endregion

        #region Private
        private SbIapStoreListenerBase _listener;

        private void OnShowIapWindow(ShowIapWindowEventArgs e)
        {
            // There is no listener off Steam, and no controller until OnInitialized runs; in
            // either case the player is sent to the website.
            if (_listener == null || _listener.Controller == null)
            {
                ShowIapWebsiteBecauseError();
                return;
            }

            // Each option shows the product name and carries its Id as State, which
            // OnProductSelected casts back to a string for the purchase.
            var options = Products.Select(o => new SelectTextOption(o.Name, null, o.Id, false)).ToArray<ISelectTextOption>();
            PanelManager.ShowPanel<SelectTextListPanel>().Set("Buy Silvers", options, OnProductSelected);
        }

        private void OnProductSelected(ISelectTextOption option)
        {
            var payload = AccountNameProvider == null ? string.Empty : AccountNameProvider.AccountName;
            Debug.Log(SbUnityLogger.LogFormat("SbIapManager.OnProductSelected", "Purchasing " + option.State));
            // Only reached through the list opened after the controller check, and Controller is
            // never cleared, so it is set here.
            _listener.Controller.InitiatePurchase((string) option.State, payload);
        }
        #endregion
    }
}
