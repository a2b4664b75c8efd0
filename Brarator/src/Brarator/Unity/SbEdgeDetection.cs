using UnityEngine;

namespace Brarator.Unity
{
    /// <summary>
    /// The project's edge-detection image effect on a camera. SbConfigManager switches it with
    /// the quality settings, and off on mobile.
    /// </summary>
    public class SbEdgeDetection : MonoBehaviour
    {
    }
}
