/*
 * Base component for the UI objects, with helpers that activate, deactivate, destroy and reorder
 * game objects. The helpers only call SetActive when the active state actually changes, and they
 * skip null objects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Brarator.Unity {
    public abstract class SbBehaviour : MonoBehaviour {
        public virtual void Destroy() {
            // Object.Destroy is deferred, so the object still exists until the end of the current
            // frame.
            if ( gameObject != null )
                Destroy(gameObject);
        }

        public virtual void BringToFront() {
            // Moving an object to the last sibling draws it on top and makes it the top panel for
            // PanelManager.
            BringToFront(gameObject);
        }

        public virtual void SendToBack() {
            SendToBack(gameObject);
        }

        public virtual void Disable() {
            if ( gameObject != null && gameObject.activeSelf )
                gameObject.SetActive(false);
        }

        public virtual void Enable() {
            if ( gameObject != null && !gameObject.activeSelf )
                gameObject.SetActive(true);
        }

        /// <summary>
        /// Starts from the root transforms that FindObjectsOfType returns, which are active objects
        /// only, then collects T from each root downward; includeInactive applies to the
        /// descendants. Yields lazily.
        /// </summary>
        public static IEnumerable<T> GetAllInScene<T>(bool includeInactive) where T : Component {
            var allXforms = FindObjectsOfType<Transform>();
            var rootXforms = allXforms.Where(o => o.parent == null);
            var rootObjects = rootXforms.ToArray();
            foreach ( var rootObj in rootObjects ) {
                var childMessages = rootObj.GetComponentsInChildren<T>(includeInactive);
                foreach ( var childMessage in childMessages )
                    yield return childMessage;
            }
        }

        public static void Enable(IEnumerable<GameObject> objs) { SetEnabled(objs, true); }
        public static void Disable(IEnumerable<GameObject> objs) { SetEnabled(objs, false); }

        public static void SetEnabled(IEnumerable<GameObject> objs, bool value) {
            if (objs == null)
                return;
            foreach ( var obj in objs )
                if ( obj != null && obj.activeSelf != value )
                    obj.SetActive(value);
        }

        public static void SetEnabled(GameObject obj, bool value) {
            if ( obj != null && obj.activeSelf != value )
                obj.SetActive(value);
        }

        public static void Disable(GameObject obj) {
            if ( obj != null && obj.activeSelf )
                obj.SetActive(false);
        }

        public static void Enable(GameObject obj, bool bringToFront = false) {
            if ( obj != null ) {
                if ( !obj.activeSelf ) {
                    obj.SetActive(true);
                    if ( bringToFront )
                        BringToFront(obj);
                }
            }
        }

        public static void BringToFront(GameObject obj) {
            if ( obj != null && obj.transform != null )
                obj.transform.SetAsLastSibling();
        }

        public static void SendToBack(GameObject obj) {
            if ( obj != null && obj.transform != null )
                obj.transform.SetAsFirstSibling();
        }
    }
}
