using UnityEngine;

namespace Brarator.Unity
{
    /// <summary>
    /// The project's edge-detection image effect on a camera. SbConfigManager switches it with
    /// the quality settings, and off on mobile; the engine stand-in draws no image effects.
    /// </summary>
    public class SbEdgeDetection : MonoBehaviour
    {
    }
}
