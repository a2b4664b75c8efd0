using UnityEngine;

namespace Brarator.Unity.Utilities
{
    /// <summary>
    /// Moves the object along its own MoveDirection at MoveSpeed units per second and turns it about
    /// the up axis at RotateSpeed turns per second, each while switched on.
    /// </summary>
    public class TranslateOverTime : MonoBehaviour
    {
        public bool Move;
        public Vector3 MoveDirection;
        public float MoveSpeed;
        public bool Rotate;
        public float RotateSpeed;

        private void Update()
        {
            if (Move)
            {
                transform.Translate(MoveDirection * MoveSpeed * Time.deltaTime);
            }

            if (Rotate)
            {
                transform.Rotate(Vector3.up, 360f * RotateSpeed * Time.deltaTime);
            }
        }
    }
}
