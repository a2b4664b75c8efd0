using UnityEngine;

namespace Brarator.Unity.Utilities
{
    /// <summary>
    /// Keeps the object on Target's position, and on its rotation with ApplyRotation, after the
    /// target has moved each frame. Without a target it stays where it is.
    /// </summary>
    public class StayWithTarget : MonoBehaviour
    {
        public GameObject Target;
        public bool ApplyRotation = true;

        private void LateUpdate()
        {
            if (Target == null)
            {
                return;
            }

            transform.position = Target.transform.position;
            if (ApplyRotation)
            {
                transform.rotation = Target.transform.rotation;
            }
        }
    }
}
