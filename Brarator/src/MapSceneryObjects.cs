using NUtility.Shared;
using UnityEngine;

/// <summary>
/// Scenery of a battle scene: DireBattleManager has it put one of the Prefabs, picked at random,
/// on every blocked tile of the battle map.
/// </summary>
public class MapSceneryObjects : MonoBehaviour
{
    public GameObject[] Prefabs = new GameObject[0];

    /// <summary>
    /// blocked is indexed [y][x]; tile (x, y) is placed like the fighters, at
    /// x * TILE_SIZE + xOffset and y * TILE_SIZE + zOffset.
    /// </summary>
    public void Populate(bool[][] blocked, GameObject parent, float xOffset, float zOffset)
    {
        if (Prefabs.Length == 0)
        {
            return;
        }

        for (int y = 0; y < blocked.Length; y++)
        {
            for (int x = 0; x < blocked[y].Length; x++)
            {
                if (!blocked[y][x])
                {
                    continue;
                }

                GameObject instance = Instantiate(Prefabs[RNG.R.Next(Prefabs.Length)]);
                instance.transform.SetParent(parent.transform, false);
                instance.transform.position = new Vector3(x * DireBattleManager.TILE_SIZE + xOffset, 0f, y * DireBattleManager.TILE_SIZE + zOffset);
            }
        }
    }
}
