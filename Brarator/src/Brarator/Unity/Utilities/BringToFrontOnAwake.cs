/*
 * Makes its object the last sibling on awake, so UI draws it above its siblings.
 */
using UnityEngine;

namespace Brarator.Unity.Utilities
{
    public class BringToFrontOnAwake : MonoBehaviour
    {
        void Awake()
        {
            gameObject.transform.SetAsLastSibling();
        }
    }
}
