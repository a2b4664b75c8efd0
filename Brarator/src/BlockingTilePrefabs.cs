/*
 * Picks one of several inspector-assigned edge prefabs for a blocked map tile from which of its
 * four sides are blocked. The prefab fields are serialized so the battle manager's inspector can
 * fill them in.
 */
using System;
using NUtility;
using Brarator.Unity;
using ThePit.Logic.Battles;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using UnityEngine;

[Serializable]
public class BlockingTilePrefabs
{
    public GameObject N_S_E_W;
    public GameObject N_S_E_X;
    public GameObject N_S_X_X;
    public GameObject N_X_X_X;
    public GameObject X_S_X_X;
    public GameObject N_X_E_X;
    public GameObject X_X_E_X;
    public GameObject N_S_X_W;
    public GameObject N_X_X_W;
    public GameObject X_X_X_W;
    public GameObject N_X_E_W;
    public GameObject X_S_E_W;
    public GameObject X_S_E_X;
    public GameObject X_S_X_W;
    public GameObject X_X_E_W;
    public GameObject X_X_X_X;
    public GameObject N_W;
    public GameObject N_E;
    public GameObject S_W;
    public GameObject S_E;
    
    /// <summary>
    /// Each side whose flag is false keeps its letter in the returned field's name, and each
    /// blocked side shows X. For example, north and west blocked with south and east open returns
    /// X_S_E_X. All four blocked returns X_X_X_X, and none blocked returns N_S_E_W. An unassigned
    /// field returns null, which the caller checks for.
    /// </summary>
    public GameObject GetEdge(bool isNorthBlocked, bool isSouthBlocked, bool isEastBlocked, bool isWestBlocked)
    {
        if (isNorthBlocked)
        {
            if (isSouthBlocked)
            {
                if (isEastBlocked)
                {
                    return isWestBlocked ? X_X_X_X : X_X_X_W;
                }
                return isWestBlocked ? X_X_E_X : X_X_E_W;
            }
            if (isEastBlocked)
            {
                return isWestBlocked ? X_S_X_X : X_S_X_W;
            }
            return isWestBlocked ? X_S_E_X : X_S_E_W;
        }
        if (isSouthBlocked)
        {
            if (isEastBlocked)
            {
                return isWestBlocked ? N_X_X_X : N_X_X_W;
            }
            return isWestBlocked ? N_X_E_X : N_X_E_W;
        }
        if (isEastBlocked)
        {
            return isWestBlocked ? N_S_X_X : N_S_X_W;
        }
        return isWestBlocked ? N_S_E_X : N_S_E_W;
    }
}
