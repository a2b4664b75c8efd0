/*
 * Rebuilds the quick travel destination list on every panel update from the player's checkpoints,
 * sorted by dungeon level (highest first) and then by name. Guild hall checkpoints come first. The
 * rest are grouped by region and either listed directly or collapsed into one row per region. Once
 * a region row is chosen, the list becomes a back row plus that region's checkpoints. Rows come
 * from a pool of CheckpointButton instances reused by index, and rows past the used count are
 * disabled after each rebuild. Picking a checkpoint opens the squad building panel for it and
 * hides this panel.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Brarator.Unity;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;

public class CheckpointListPanel : DirePanelBase
{
    public TextMeshProUGUI TitleText;
    public ScrollRect ListScroll;
    public GameObject ButtonContainer;
    public GameObject EmptyQueryWarning;
    public CheckpointButton ButtonPrefab;
    private readonly List<CheckpointButton> _buttons = new List<CheckpointButton>();
    private string _regionFilter;

    /// <summary>
    /// Clears the region filter, scrolls to the top and disables every pooled row. It runs on awake
    /// and on hide, so reopening the panel starts at the region list.
    /// </summary>
    private void Reset()
    {
        _regionFilter = null;
        EmptyQueryWarning.Disable();
        ListScroll.verticalNormalizedPosition = 1;
        _buttons.ForEach(o => o.Disable());
    }

    protected override void OnPanelAwake()
    {
        TitleText.text = "Quick Travel Destination";
        Reset();
    }

    protected override void OnPanelStart()
    {
    }

    protected override void OnPanelDestroy()
    {
    }

    protected override void OnPanelShow()
    {
    }

    protected override void OnPanelHide()
    {
        Reset();
    }

    protected override void OnPanelUpdate()
    {
        PitPlayer myPlayer = ClientManager.MyPlayer;
        if (myPlayer == null || !myPlayer.IsLoaded)
        {
            Hide();
            return;
        }

        DungeonNode[] dungeons = myPlayer.Map.Checkpoints
            .OrderByDescending(o => o.Dungeon.Level)
            .ThenBy(o => o.Dungeon.Name)
            .ToArray();
        int count = 0;

        //Draw all Guild Halls on top.
        foreach (DungeonNode checkpoint in dungeons)
        {
            PitDungeon dungeon = checkpoint.Dungeon;
            if (!dungeon.IsGuildHall) { continue; }

            CheckpointButton button = GetNextButton(count);
            ++count;
            button.SetCheckpoint(myPlayer, checkpoint, OnSelectCheckpoint);
        }

        //Draw all other Regions and Checkpoints.
        int totalCheckpoints = 0;
        // Within each region's list, checkpoints keep the level-then-name order of the sorted
        // array.
        var regions = new Dictionary<string, List<DungeonNode>>();

        foreach (DungeonNode checkpoint in dungeons)
        {
            PitDungeon dungeon = checkpoint.Dungeon;
            if (dungeon.IsGuildHall) { continue; }

            if (!regions.TryGetValue(dungeon.Region, out List<DungeonNode> nodes))
            {
                nodes = new List<DungeonNode>();
                regions[dungeon.Region] = nodes;
            }

            nodes.Add(checkpoint);
            ++totalCheckpoints;
        }

        List<DungeonNode> visibleRegion = null;
        // A filter naming a region that has no checkpoints this update leaves visibleRegion null,
        // which falls back to the region list.
        if (!string.IsNullOrEmpty(_regionFilter))
        {
            regions.TryGetValue(_regionFilter, out visibleRegion);
        }

        PitGuild myGuild = myPlayer.Guild;
        // Region of the guild's deploy dungeon, used to flag the matching region row with the
        // guild entrance icon. It is null when there is no guild or no deploy dungeon.
        string myGuildRegion = myGuild == null || myGuild.DeployDungeon == null ? null : myGuild.DeployDungeon.Region;

        if (visibleRegion == null || visibleRegion.Count <= 0)
        {
            //Showing Region List
            foreach (KeyValuePair<string, List<DungeonNode>> entry in regions)
            {
                List<DungeonNode> value = entry.Value;
                // With 16 or fewer non-guild checkpoints in total, every region is listed
                // checkpoint by checkpoint. With 20 in total, a region holding 1 still shows its
                // single checkpoint, while a region holding 5 becomes one region row.
                if (totalCheckpoints <= 16 || value.Count == 1)
                {
                    //Show all checkpoints without a region filter, but only if there is not too many to show.
                    for (int j = 0; j < value.Count; ++j)
                    {
                        CheckpointButton button = GetNextButton(count);
                        ++count;
                        button.SetCheckpoint(myPlayer, value[j], OnSelectCheckpoint);
                    }
                }
                else
                {
                    //Has too many checkpoints available to draw all at once.
                    GetRegionInfo(myPlayer, value, out int levelMin, out int levelMax, out bool inCombat, out bool hasSquad, out bool hasInvasion);
                    CheckpointButton button = GetNextButton(count);
                    ++count;
                    button.SetRegion(entry.Key, value.Count, inCombat, hasSquad, string.Equals(entry.Key, myGuildRegion), levelMin, levelMax, hasInvasion, OnSelectRegion);
                }
            }
        }
        else
        {
            //Showing List of Checkpoints from a Selected Region
            GetRegionInfo(myPlayer, visibleRegion, out int levelMin, out int levelMax, out bool inCombat, out bool hasSquad, out bool hasInvasion);
            CheckpointButton button = GetNextButton(count);
            ++count;
            // The back row's callback clears the filter, so the next update returns to the region
            // list.
            button.SetEmpty("<<< Back to Region List", OnClearRegion);

            foreach (DungeonNode checkpoint in visibleRegion)
            {
                CheckpointButton onlyButton = GetNextButton(count);
                ++count;
                onlyButton.SetCheckpoint(myPlayer, checkpoint, OnSelectCheckpoint);
            }
        }

        // Rows left over from a longer earlier list are disabled so they do not linger below the
        // new one.
        EmptyQueryWarning.SetEnabled(count <= 0);
        while (count < _buttons.Count)
        {
            _buttons[count].Disable();
            ++count;
        }
    }

    private void OnSelectRegion(string region)
    {
        _regionFilter = region;
        // The new filter takes effect on the next update's rebuild; the scroll reset makes that
        // list start at its first row.
        ListScroll.verticalNormalizedPosition = 1;
    }

    private void OnClearRegion()
    {
        _regionFilter = null;
        ListScroll.verticalNormalizedPosition = 1;
    }

    private void OnSelectCheckpoint(DungeonNode checkpoint)
    {
        BuildSquadPanel squadPanel = PanelManager.ShowPanel<BuildSquadPanel>();
        squadPanel.Set(checkpoint);
        Hide();
    }

    private CheckpointButton GetNextButton(int index)
    {
        // Grows the pool until the index exists. Passing false to SetParent keeps the prefab's
        // local layout values under the container.
        while (_buttons.Count <= index)
        {
            CheckpointButton button = Instantiate(ButtonPrefab);
            button.transform.SetParent(ButtonContainer.transform, false);
            _buttons.Add(button);
        }
        
        return _buttons[index];
    }

    private static void GetRegionInfo(PitPlayer myPlayer, List<DungeonNode> nodes, out int levelMin, out int levelMax, out bool inCombat, out bool hasSquad, out bool hasInvasion)
    {
        // Starting from the int extremes lets the first dungeon set both bounds. Every caller
        // passes a non-empty list, because region lists are created only when a node is added and
        // the selected region is checked for Count > 0.
        levelMin = int.MaxValue;
        levelMax = int.MinValue;
        inCombat = false;
        hasSquad = false;
        hasInvasion = false;

        foreach (DungeonNode checkpoint in nodes)
        {
            PitDungeon dungeon = checkpoint.Dungeon;
            if (dungeon.InvasionQuest != null)
            {
                hasInvasion = true;
            }

            if (dungeon.Level < levelMin)
            {
                levelMin = dungeon.Level;
            }

            if (dungeon.Level > levelMax)
            {
                levelMax = dungeon.Level;
            }

            // Dungeons with no squads cannot hold the player's squads, so the scan is skipped.
            // Otherwise any of the player's squads in this dungeon sets hasSquad, and one in
            // battle also sets inCombat.
            if (dungeon.Squads.Count <= 0)
            {
                continue;
            }

            foreach(PitSquad squad in myPlayer.Squads.Values)
            {
                if (squad.MyDungeon != dungeon) { continue; }
                hasSquad = true;
                if (squad.InBattle)
                {
                    inCombat = true;
                }
            }
        }
    }

}
