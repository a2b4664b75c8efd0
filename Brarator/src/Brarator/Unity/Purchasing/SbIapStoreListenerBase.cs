using UnityEngine;
using UnityEngine.Purchasing;

namespace Brarator.Unity.Purchasing
{
    /// <summary>
    /// Listens to UnityPurchasing for one store: Configure builds the store's configuration, and
    /// once the store is initialized Controller starts purchases.
    /// </summary>
    public abstract class SbIapStoreListenerBase : IStoreListener
    {
        protected readonly ISbIapData productData;

        protected SbIapStoreListenerBase(ISbIapData productData)
        {
            this.productData = productData;
        }

        /// <summary>
        /// Null until the store has been initialized.
        /// </summary>
        public IStoreController Controller { get; private set; }

        public abstract ConfigurationBuilder Configure();

        public abstract PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        public abstract void OnPurchaseFailed(Product i, PurchaseFailureReason p);

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log(SbUnityLogger.LogFormat("SbIapStoreListenerBase.OnInitialized", GetType().Name));
            this.Controller = controller;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError(SbUnityLogger.LogFormat("SbIapStoreListenerBase.OnInitializeFailed", GetType().Name + ": " + error));
        }
    }
}
