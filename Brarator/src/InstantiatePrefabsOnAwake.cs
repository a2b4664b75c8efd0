/*
 * Instantiates each listed prefab on awake, optionally placing it under prefabRoot.
 */
using UnityEngine;

public class InstantiatePrefabsOnAwake : MonoBehaviour 
{
    public GameObject prefabRoot;
    public GameObject[] prefabs;

    void Awake()
    {
        if (prefabs == null) return;

        for (int i = 0; i < prefabs.Length; ++i)
        {
            GameObject go = Instantiate(prefabs[i]);
            // Saved and reapplied because assigning parent keeps the world position, so the
            // prefab's own position becomes its offset under prefabRoot.
            Vector3 aPos = go.transform.localPosition;
            if (null != prefabRoot)
            {
                go.transform.parent = prefabRoot.transform;
                go.transform.localPosition = aPos;
            }
        }
    }
}
