/*
 * Extension methods for game objects and transforms. They set a layer through a whole subtree, get
 * or add a component, and mirror SbBehaviour's activation and sibling-order helpers so the helpers
 * can be called on any GameObject. Most of them delegate to SbBehaviour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarator.Unity {
    public static class SbExtensions {
        public static void SetLayerAndChildLayers(this GameObject obj, string layerName) {
            SetLayerAndChildLayers(obj.transform, layerName);
        }

        public static void SetLayerAndChildLayers(this GameObject obj, int layerId) {
            SetLayerAndChildLayers(obj.transform, layerId);
        }

        public static void SetLayerAndChildLayers(this Transform transform, string layerName) {
            var id = LayerMask.NameToLayer(layerName);
            SetLayerAndChildLayers(transform, id);
        }

        /// <summary>
        /// Depth-first recursion, so every descendant at any depth receives the layer.
        /// </summary>
        public static void SetLayerAndChildLayers(this Transform transform, int layerId) {
            transform.gameObject.layer = layerId;
            for ( int i = 0 ; i < transform.childCount ; i++ ) {
                var child = transform.GetChild(i);
                SetLayerAndChildLayers(child, layerId);
            }
        }

        /// <summary>
        /// Returns the existing component when present; otherwise adds one. A null object gives
        /// null.
        /// </summary>
        public static T GetOrAddComponent<T>(this GameObject obj) where T : Component {
            if ( obj == null )
                return null;
            var comp = obj.GetComponent<T>();
            if ( comp == null )
                comp = obj.AddComponent<T>();
            return comp;
        }

        public static void SetEnabled(this GameObject obj, bool value) {
            if ( obj != null && obj.activeSelf != value )
                obj.SetActive(value);
        }

        public static void Disable(this GameObject obj) {
            if ( obj != null && obj.activeSelf )
                obj.SetActive(false);
        }

        public static void Enable(this GameObject obj) {
            if ( obj != null && !obj.activeSelf )
                obj.SetActive(true);
        }

        public static void Enable(this GameObject obj, bool bringToFront) {
            // The object is brought to front only if it was inactive before the call.
            SbBehaviour.Enable(obj, bringToFront);
        }

        public static void SetEnabled(this IEnumerable<GameObject> objs, bool value) {
            SbBehaviour.SetEnabled(objs, value);
        }

        public static void Enable(this IEnumerable<GameObject> objs) {
            SbBehaviour.Enable(objs);
        }

        public static void Disable(this IEnumerable<GameObject> objs) {
            SbBehaviour.Disable(objs);
        }

        public static void BringToFront(this GameObject obj) {
            if ( obj != null && obj.transform != null )
                obj.transform.SetAsLastSibling();
        }

        public static void SendToBack(this GameObject obj) {
            if ( obj != null && obj.transform != null )
                obj.transform.SetAsFirstSibling();
        }
    }
}
