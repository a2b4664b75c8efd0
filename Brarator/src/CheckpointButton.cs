/*
 * One row of the quick travel list, configured in one of three modes: an empty row with a caption
 * and plain callback, a region summary, or a single checkpoint. Each Set method nulls the fields
 * of the other two modes, so OnClick finds at most one usable callback and passes it the stored
 * checkpoint or region name. OnDisable drops all stored state and callbacks. The map button can
 * only be enabled in checkpoint mode, and only when the dungeon is visible on the world map.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Brarator.Unity;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;

public class CheckpointButton : SbBehaviour
{
    public TextMeshProUGUI DungeonName;
    public TextMeshProUGUI Level;
    public TextMeshProUGUI NodeName;
    public TextMeshProUGUI GridLoc;
    public GameObject InCombatIcon;
    public GameObject HasSquadIcon;
    public GameObject HasGuildEntranceIcon;
    public GameObject InvasionIcon;
    public GameObject MapButton;

    private DungeonNode _checkpoint;
    private string _regionName;
    private Action<string> _onSelectRegion;
    private Action<DungeonNode> _onSelectCheckpoint;
    private Action _onEmptySelect;

    private void Awake()
    {
        DungeonName.text = string.Empty;
        Level.text = string.Empty;
        NodeName.text = string.Empty;
        GridLoc.text = string.Empty;
        InCombatIcon.Disable();
        HasSquadIcon.Disable();
        HasGuildEntranceIcon.Disable();
        InvasionIcon.Disable();
        MapButton.Disable();
    }

    /// <summary>
    /// A pooled row that is hidden keeps no reference to the last checkpoint, region or the owner's
    /// handlers.
    /// </summary>
    private void OnDisable()
    {
        _checkpoint = null;
        _regionName = null;
        _onSelectCheckpoint = null;
        _onSelectRegion = null;
        _onEmptySelect = null;
    }

    public void SetEmpty(string title, Action onSelect)
    {
        Enable();
        _checkpoint = null;
        _regionName = null;
        _onSelectRegion = null;
        _onSelectCheckpoint = null;
        _onEmptySelect = onSelect;
        DungeonName.text = title;
        Level.text = string.Empty;
        NodeName.text = string.Empty;
        GridLoc.text = string.Empty;
        InCombatIcon.Disable();
        HasSquadIcon.Disable();
        HasGuildEntranceIcon.Disable();
        InvasionIcon.Disable();
        MapButton.Disable();
    }

    public void SetRegion(string regionName, int checkpointCount, bool inCombat, bool hasSquad, bool hasGuildEntrance, int levelMin, int levelMax, bool hasInvasion, Action<string> onSelectRegion)
    {
        Enable();
        _checkpoint = null;
        _regionName = regionName;
        _onSelectRegion = onSelectRegion;
        _onSelectCheckpoint = null;
        _onEmptySelect = null;
        DungeonName.text = "Region: " + regionName;
        // With min 3 and max 7 this gives "Region Level 3 to 7"; equal bounds such as 5 and 5 give
        // "Region Level 5".
        Level.text = levelMin == levelMax ? ("Region Level " + levelMin) : ("Region Level " + levelMin + " to " + levelMax);
        // Only a count of exactly one is singular; zero reads "0 Quick Travel Points".
        NodeName.text = checkpointCount == 1 ? "1 Quick Travel Point" : checkpointCount + " Quick Travel Points";
        GridLoc.text = string.Empty;
        InCombatIcon.SetEnabled(inCombat);
        HasSquadIcon.SetEnabled(hasSquad);
        HasGuildEntranceIcon.SetEnabled(hasGuildEntrance);
        InvasionIcon.SetEnabled(hasInvasion);
        MapButton.Disable();
    }

    public void SetCheckpoint(PitPlayer myPlayer, DungeonNode checkpoint, Action<DungeonNode> onSelectCheckpoint)
    {
        Enable();
        _checkpoint = checkpoint;
        _regionName = null;
        _onSelectRegion = null;
        _onSelectCheckpoint = onSelectCheckpoint;
        _onEmptySelect = null;
        PitDungeon dungeon = checkpoint.Dungeon;
        PitGuild guild = dungeon.Guild;
        // A dungeon without a guild shows region, name, node and grid location. A guild hall shows
        // the guild name, its total room count and its relic and treasure counts, and no grid
        // location.
        if (guild == null)
        {
            DungeonName.text = dungeon.Region + ": " + dungeon.Name;
            NodeName.text = checkpoint.Name;
            GridLoc.text = checkpoint.GridDisplayText;
            Level.text = "Level " + dungeon.Level;
        }
        else
        {
            DungeonName.text = guild.Name + " Guild Hall";
            NodeName.text = guild.Stats.GuildHallRoomCountTotal + " Rooms";
            GridLoc.text = string.Empty;
            Level.text = (guild.Stats.RelicCount == 1 ? "1 Relic - " : guild.Stats.RelicCount + " Relics - ") + (guild.Stats.TreasureCount == 1 ? "1 Treasure" : guild.Stats.TreasureCount + " Treasures");
        }

        // True when any of the player's squads is in this dungeon and in battle.
        bool inCombat = myPlayer.Squads.Values.Any(o => o.MyDungeon == dungeon && o.InBattle);
        InCombatIcon.SetEnabled(inCombat);
        HasSquadIcon.SetEnabled(dungeon.Squads.Contains(myPlayer));
        // A player with no guild gets null here, and that never equals the checkpoint's dungeon,
        // so the guild entrance icon stays off.
        PitDungeon myGuildsDeployDungeon = myPlayer.Guild == null ? null : myPlayer.Guild.DeployDungeon;
        HasGuildEntranceIcon.SetEnabled(myGuildsDeployDungeon == dungeon);
        InvasionIcon.SetEnabled(dungeon.InvasionQuest != null);
        MapButton.SetEnabled(dungeon.IsVisibleOnWorldMap);
    }

    public void OnClick()
    {
        // Empty mode is checked first. Checkpoint mode needs both a checkpoint and its callback,
        // and region mode needs a non-empty name and its callback. If none of these holds, the
        // click does nothing.
        if (_onEmptySelect != null)
        {
            _onEmptySelect();
        }
        else if (_checkpoint != null && _onSelectCheckpoint != null)
        {
            _onSelectCheckpoint(_checkpoint);
        }
        else if (!string.IsNullOrEmpty(_regionName) && _onSelectRegion != null)
        {
            _onSelectRegion(_regionName);
        }
    }

    public void OnClick_Map()
    {
        if (_checkpoint != null)
        {
            WorldMapManager.ShowWorldMap(_checkpoint.Dungeon, true);
        }
    }
}
