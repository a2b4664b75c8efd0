/*
 * Toggles four side markers on a dungeon tile to outline either protection borders or guild
 * territory borders.
 */
using Brarator.Unity;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;
using UnityEngine;

public class DungeonNodeHighlight : SbBehaviour {

    public GameObject N, S, E, W;

    /// <summary>
    /// A side is shown when its linked neighbor is missing or unprotected, so a tile whose four
    /// neighbors are all protected hides every marker.
    /// </summary>
    public void SetForProtection(DungeonNode node) {
        N.SetEnabled(node.N == null || !node.N.IsProtected);
        S.SetEnabled(node.S == null || !node.S.IsProtected);
        E.SetEnabled(node.E == null || !node.E.IsProtected);
        W.SetEnabled(node.W == null || !node.W.IsProtected);
    }

    /// <summary>
    /// Uses grid neighbors rather than linked ones. A side shows where the adjacent cell is absent
    /// or held by another guild, and all sides hide when the node has no territory guild.
    /// </summary>
    public void SetForTerritory(DungeonNode node) {
        PitGuild guild = node.TerritoryGuild;
        if (guild == null) {
            N.Disable();
            S.Disable();
            E.Disable();
            W.Disable();
        }
        else {
            N.SetEnabled(node.GridNeighborN == null || node.GridNeighborN.TerritoryGuild != guild);
            S.SetEnabled(node.GridNeighborS == null || node.GridNeighborS.TerritoryGuild != guild);
            E.SetEnabled(node.GridNeighborE == null || node.GridNeighborE.TerritoryGuild != guild);
            W.SetEnabled(node.GridNeighborW == null || node.GridNeighborW.TerritoryGuild != guild);
        }
    }
}
