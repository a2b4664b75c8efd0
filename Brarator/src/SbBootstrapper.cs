/*
 * Spawns the startup prefabs in stages, one frame apart. The general prefabs come first, then the
 * Steam-only prefabs when SbConfigManager reports a Steam distribution, and then the quality
 * settings are applied. Finally it destroys its own object, so the sequence runs once per
 * instance.
 */
using System.Collections;
using UnityEngine;

public class SbBootstrapper : MonoBehaviour {
    public GameObject[] Prefabs;
    public GameObject[] SteamPrefabs;

    private IEnumerator Start() {
        // Waiting for the end of the first frame lets the other objects in the scene finish their
        // own Start first.
        yield return new WaitForEndOfFrame();
        Debug.Log("[" + Time.frameCount + "] SbBootstrapper.Start: Loading Prefabs...");
        if ( Prefabs != null ) {
            foreach ( var prefab in Prefabs ) {
                if (prefab != null) {
                    Debug.Log("[" + Time.frameCount + "]SbBootstrapper.Start: Creating " + prefab.name);
                    Instantiate(prefab);
                }
            }
        }
        yield return new WaitForEndOfFrame();
        // Steam prefabs are created after the general ones have had a frame to initialise.
        if (Brarator.Unity.SbConfigManager.IsSteamDistribution) {
            foreach ( var prefab in SteamPrefabs ) {
                if ( prefab != null ) {
                    Debug.Log("[" + Time.frameCount + "]SbBootstrapper.Start: Creating Steam Prefab" + prefab.name);
                    Instantiate(prefab);
                }
            }
        }
        yield return new WaitForEndOfFrame();
        Debug.Log("[" + Time.frameCount + "]SbBootstrapper.Start: Applying quality settings...");
        Brarator.Unity.SbConfigManager.ApplyQualitySettings();
        yield return new WaitForEndOfFrame();
        // Removes the bootstrapper once every stage has run.
        Destroy(gameObject);
    }
}
