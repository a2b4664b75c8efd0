/*
 * Each frame, turns its object to face Target and, when Rotate is set, also orbits it around
 * Target's position about RotationDirection at 20 × RotateSpeed degrees per second; without a
 * Target it does nothing.
 */
using UnityEngine;

namespace Brarator.Unity.Utilities
{
    public class LookAtTargetAndRotate : MonoBehaviour
    {
        public GameObject Target;
        public bool Rotate;
        public float RotateSpeed = 1;
        public Vector3 RotationDirection = new Vector3(0, 1, 0);

        public void Update()
        {
            if (Target != null)
            {
                transform.LookAt(Target.transform);
                if (Rotate)
                {
                    transform.RotateAround(Target.transform.position, RotationDirection, 20 * Time.deltaTime * RotateSpeed);
                }
            }
        }
    }
}
