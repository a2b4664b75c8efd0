/*
 * Switches a fighter's highlight ring between two sets of child objects, showing one set on the
 * owner's turn and the other set at all other times.
 */
using UnityEngine;
using Brarator.Unity;
using UnityEngine.UI;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Players;
using ThePit.Logic.Fighters;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Items;
using ThePit.Logic.Guilds;
using NUtility;

public class FighterHighlightRing : SbBehaviour
{
    public FighterHighlightRing MyPrefab { get; set; }
    public GameObject[] EnableOnMyTurn;
    public GameObject[] EnableOnNotMyTurn;

    public void SetIsMyTurn(bool isMyTurn)
    {
        SetEnabled(EnableOnMyTurn, isMyTurn);
        // An object listed in both arrays ends up in the state set by this second call.
        SetEnabled(EnableOnNotMyTurn, !isMyTurn);
    }
}
