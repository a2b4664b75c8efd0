/*
 * Shows one relic or one dungeon resource as a clickable row. Each Set overload enables the row,
 * stores that item with its callback, and fills the title and bonus text. It also lights
 * IsMovingGraphic when the selected squad is heading for that kind of treasure on the same node.
 * OnDisable clears both items and callbacks, and OnClick tries the relic first, then the resource.
 */
using Brarator.Unity;
using TMPro;
using ThePit.Logic.Dungeons;
using UnityEngine;

public class DungeonTreasureListButton : SbBehaviour
{
    public TextMeshProUGUI TextTitle;
    public TextMeshProUGUI TextBonus;
    public GameObject IsMovingGraphic;

    private DungeonRelic _relic;
    private System.Action<DungeonRelic> _onSelectedRelicCallback;
        
    private DungeonResource _resource;
    private System.Action<DungeonResource> _onSelectedResourceCallback;


    private void Awake()
    {
        TextTitle.text = string.Empty;
        TextBonus.text = string.Empty;
    }

    /// <summary>
    /// Clearing both pairs here means a disabled row holds no item and its OnClick does nothing.
    /// </summary>
    private void OnDisable()
    {
        _relic = null;
        _resource = null;
        _onSelectedRelicCallback = null;
        _onSelectedResourceCallback = null;

        IsMovingGraphic.Disable();
    }

    public void Set(DungeonRelic relic, System.Action<DungeonRelic> onSelectedCallback)
    {
        Enable();
        _relic = relic;
        _onSelectedRelicCallback = onSelectedCallback;

        TextTitle.text = _relic.Name;
        TextBonus.text = _relic.BonusDescription;

        PitSquad squad = ClientManager.SelectedSquad;

        // True only when the client's selected squad has the Relic move option and stands on the
        // relic's node.
        bool isMovingToRelic =
            squad != null &&
            squad.State.MoveOption == SquadMoveOption.Relic &&
            squad.Node == _relic.Node;

        IsMovingGraphic.SetEnabled(isMovingToRelic);
    }

    public void Set(DungeonResource resource, System.Action<DungeonResource> onSelectedCallback)
    {
        Enable();
        _resource = resource;
        _onSelectedResourceCallback = onSelectedCallback;

        TextTitle.text = _resource.Name;
        // A PercentFull of 100 or more reads "Ready to Harvest"; 40 reads "40% to Next Harvest".
        TextBonus.text = _resource.PercentFull >= 100 ? "Ready to Harvest" : _resource.PercentFull + "% to Next Harvest";

        PitSquad squad = ClientManager.SelectedSquad;

        bool isMovingToResource =
            squad != null &&
            squad.State.MoveOption == SquadMoveOption.Resource &&
            squad.Node == _resource.Node;

        IsMovingGraphic.SetEnabled(isMovingToResource);
    }

    public void OnClick()
    {
        if (_relic != null && _onSelectedRelicCallback != null)
        {
            _onSelectedRelicCallback(_relic);
        }
        else if (_resource != null && _onSelectedResourceCallback != null)
        {
            _onSelectedResourceCallback(_resource);
        }
    }
}
