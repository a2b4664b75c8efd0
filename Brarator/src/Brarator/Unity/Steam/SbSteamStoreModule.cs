/*
 * A purchasing module that registers the custom Steam store with Unity Purchasing under the name
 * "Steam". It keeps one static instance. Either Instance overload creates it on first use, and the
 * overloads differ in how they set the GameObject that will host the store component. Configure
 * adds a new SbSteamStoreImpl component to that object and registers it both as the store and as
 * its ISteamStoreConfiguration. That registration is how the listener's configuration setters
 * reach the store.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace Brarator.Unity.Steam
{
    public class SbSteamStoreModule : IPurchasingModule
    {
        private static SbSteamStoreModule m_Instance = null;

        public static SbSteamStoreModule Instance()
        {
            // An existing instance is returned as it is, keeping whichever object either overload
            // set before.
            if (m_Instance != null)
            {
                return m_Instance;
            }
            m_Instance = new SbSteamStoreModule();
            // Looks for a GameObject named "SteamStoreImpl" and, if none is found, creates one
            // with that name.
            GameObject storeImplParent = GameObject.Find("SteamStoreImpl");
            if (null == storeImplParent)
            {
                storeImplParent = new GameObject("SteamStoreImpl");
                // Keeps the store's object alive across scene loads.
                GameObject.DontDestroyOnLoad(storeImplParent);
            }
            m_Instance.storeImplObj = storeImplParent;
            return m_Instance;
        }

        public static SbSteamStoreModule Instance(GameObject storeImplParent)
        {
            UnityEngine.Debug.Log(LogFormat("SbSteamworksPurchasingModule", "Instance()"));
            if (m_Instance == null)
            {
                m_Instance = new SbSteamStoreModule();
            }
            // Replaces storeImplObj on every call, so the most recent parent is the one used.
            m_Instance.storeImplObj = storeImplParent;
            return m_Instance;
        }

        public void Configure(IPurchasingBinder binder)
        {
            binder.RegisterStore("Steam", InstantiateSteamStore(binder));
        }

        [NotNull]
        private IStore InstantiateSteamStore(IPurchasingBinder binder)
        {
            // AddComponent runs on every Configure call, so configuring again adds another store
            // component to the same object.
            var store = storeImplObj.AddComponent<SbSteamStoreImpl>();
            binder.RegisterConfiguration<ISteamStoreConfiguration>(store);
            return store;
        }

        private bool IsSupportedPlatform()
        {
            return true;
        }

        private GameObject storeImplObj;

        /// <summary>
        /// Prefixes the message with the current frame number and the tag, for example "[120][tag]
        /// - message".
        /// </summary>
        private static string LogFormat(string tag, string message) { return "[" + Time.frameCount + "][" + tag + "] - " + message; }
    }
}
