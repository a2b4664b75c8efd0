/*
 * Calls Enable, then shows on IconImage the sprite that DireSpriteManager returns for the given
 * squad action.
 */
using UnityEngine;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;

public class DireIcon : Brarator.Unity.SbBehaviour
{
    //
    // Inspector
    //
    public UnityEngine.UI.Image IconImage;

    public void Set(SquadAction action)
    {
        Enable();
        IconImage.sprite = DireSpriteManager.Get(action);
    }
}
