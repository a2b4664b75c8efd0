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
        // Only X moves; the current y and z are kept as they are.
        transform.localPosition = new Vector3(Offset.x + Mathf.PingPong(Time.time * Speed, Max),
            transform.localPosition.y,
            transform.localPosition.z);
    }
}
