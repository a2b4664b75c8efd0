/*
 * Marks its GameObject to survive scene loads, then removes only this component.
 */
using UnityEngine;

namespace Brarator.Unity.Utilities
{
    public class DontDestroyOnLoadOnAwake : MonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
            Destroy(this);
        }
    }
}
