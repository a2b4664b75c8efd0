/*
 * Base for per-type singleton components. The first instance of each T to awake becomes Instance
 * and, if it is a root object, survives scene loads. Later copies destroy their own GameObject,
 * and Unity lifecycle calls are forwarded to the abstract OnManager hooks.
 */
using UnityEngine;

namespace Brarator.Unity
{
    /// <summary>
    /// Manages the current scene
    /// </summary>
    public abstract class SbManager<T> : SbBehaviour where T : SbManager<T>
    {
        /// <summary>
        /// A static field in a generic type, so each T has its own slot.
        /// </summary>
        private static T _instance;

        #region Protected methods
        protected abstract void OnManagerAwake();
        protected abstract void OnManagerStart();
        protected abstract void OnManagerDestroy();
        protected abstract void OnManagerUpdate();
        #endregion

        #region Properties
        public static T Instance { get { return _instance; } }
        #endregion

        #region MonoBehaviour methods
        public void Awake()
        {
            if (_instance != null)
            {
                // Destroys the duplicate's whole GameObject, including any other components on it.
                Destroy(gameObject);
            }
            else
            {
                // say not to destoy us even when a new scene is loaded
                if (gameObject.transform.parent == null)
                    DontDestroyOnLoad(gameObject);

                _instance = (T) this;
                OnManagerAwake();
            }
        }

        public void Start()
        {
            OnManagerStart();
        }

        public void OnDestroy()
        {
            // Only the registered instance clears the slot; OnManagerDestroy still runs for
            // duplicates, whose OnManagerAwake never ran.
            if (_instance == this)
                _instance = null;

            OnManagerDestroy();
        }

        public void Update()
        {
            OnManagerUpdate();
        }
        #endregion
    }
}
