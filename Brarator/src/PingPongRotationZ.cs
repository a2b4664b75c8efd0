/*
 * Swings the object's local Z rotation back and forth each frame between Offset and Offset plus
 * Max degrees, faster as Speed rises.
 */
#region

using Brarator.Unity;
using UnityEngine;

#endregion

public class PingPongRotationZ : MonoBehaviour
{
    public float Offset;
    public float Max = 3f;
    public float Speed = 5f;

    private void Update()
    {
        var angles = transform.localEulerAngles;
        angles.z = Offset + Mathf.PingPong(Time.time * Speed, Max);
        transform.localEulerAngles = angles;
    }
}
