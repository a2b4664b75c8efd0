using UnityEngine;

namespace Brarator.Unity.Utilities
{
    /// <summary>
    /// Destroys the <see cref="GameObject"/> containing this component after
    /// the specified amount of time.
    /// </summary>
    [DisallowMultipleComponent]
    public class DestroyAfterTime : MonoBehaviour
    {
        public float Delay = 10;

        private void Start()
        {
            // Delay is in seconds and counts from Start. Changing Delay after Start has no effect.
            Destroy(gameObject, Delay);
        }
    }
}
