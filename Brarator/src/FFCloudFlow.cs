/*
 * Scrolls the renderer's main texture horizontally, its offset growing m_SpeedU units per second
 * of game time.
 */
using UnityEngine;

public class FFCloudFlow : MonoBehaviour {
    public float m_SpeedU = 0.1f;

    private void Update() {
        float x = Time.time * this.m_SpeedU;
        if (base.GetComponent<Renderer>()) {
            base.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(x, 0f);
        }
    }
}
