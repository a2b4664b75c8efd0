#region

using Brarator.Unity;
using UnityEngine;

#endregion

/// <summary>
/// Slides the local X position between Offset.x and Offset.x + Max, taking Max / Speed seconds per
/// direction.
/// </summary>
public class PingPongX : MonoBehaviour
{
    public Vector3 Offset;
    public float Max = 3f;
    public float Speed = 5f;

    private void Update()
    {
        // The current y and z are added to Offset, so a non-zero Offset.y or Offset.z pushes the
        // object further on each frame.
        transform.localPosition = Offset + new Vector3(Mathf.PingPong(Time.time * Speed, Max),
            transform.localPosition.y,
            transform.localPosition.z);
    }
}
