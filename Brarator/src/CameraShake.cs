/*
 * Shakes this object's transform with damped Perlin noise for Duration seconds, using a coroutine.
 * StartShake restarts the shake but keeps the position recorded when the shake first began.
 * StopShake ends the shake early.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour  {
    public float Duration = 0.5f;
    public float Speed = 10.0f;
    public float Magnitude = 1.0f;
    public bool ReturnToOriginalPosition;
    public bool Test;

    private bool shaking;
    private Vector3 shakeStartPosition;

    public void StartShake()
    {
        // Stopping the coroutine by name before starting it keeps a single Shake coroutine
        // running, so repeated calls restart the timer instead of stacking offsets.
        StopCoroutine("Shake");
        // Only the first call of an overlapping run records the start position, so a restart
        // mid-shake does not capture a position that is already displaced.
        if (!this.shaking)
            this.shakeStartPosition = transform.position;
        this.shaking = true;
        StartCoroutine("Shake");
    }

    public void StopShake()
    {
        StopCoroutine("Shake");
        this.shaking = false;
    }

    public void Update()
    {
        // Test acts as a one-shot trigger that fires one shake and then clears itself.
        if (this.Test)
        {
            this.Test = false;
            StartShake();
        }
    }
    
    IEnumerator Shake()
    {
        var startingPosition = this.shakeStartPosition;
        var elapsedTime = 0.0f;
        
        while (elapsedTime < this.Duration)
        {
            elapsedTime += Time.deltaTime;    
            
            var percentComplete = elapsedTime / this.Duration;         
            // damper stays at 1 for the first half, then falls linearly to 0; for example, at
            // percentComplete 0.75, 2*0.75-1 gives 0.5, so damper is 0.5.
            var damper = 1.0f - Mathf.Clamp(2.0f * percentComplete - 1.0f, 0.0f, 1.0f);
            
            var alpha = this.Speed * percentComplete;
            // The noise is remapped from roughly 0..1 to -1..1 and then scaled. x and y sample
            // along different axes so that they differ.
            float x = (Mathf.PerlinNoise(alpha, 0.0f) * 2.0f - 1.0f) * this.Magnitude * damper;
            float y = (Mathf.PerlinNoise(0.0f, alpha) * 2.0f - 1.0f) * this.Magnitude * damper;

            var oldPosition = transform.position;
            // Each frame's offset is added to the current position, not the start position;
            // ReturnToOriginalPosition snaps back only at the end.
            transform.position = new Vector3(oldPosition.x + x, oldPosition.y + y, oldPosition.z);
            
            yield return null;    
        }
        
        this.shaking = false;
        if (this.ReturnToOriginalPosition)
            transform.position = startingPosition;
    }
}
