/*
 * Shows the details of one dungeon and offers actions on it, such as linking it in chat, opening
 * its armory or map, and deploying a squad. The details are its name, region, map level or guild
 * relics, squad counts and status icons. Set stores the dungeon and redraws at once. OnPanelUpdate
 * redraws the panel and hides it when the dungeon or the local player is missing. The static
 * GetDisplayInfo builds the count and level text.
 */
using ThePit.Logic.Dungeons;
using System.Linq;
using Brarator.Unity;
using TMPro;
using UnityEngine;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;

public class DungeonActionsPanel : DirePanelBase
{
    #region Inspector
    public GameObject SuperUserButton;
    public GameObject InCombatIcon;
    public GameObject InvasionIcon;
    public GameObject NoCheckpointGraphic;
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI RegionText;
    public TextMeshProUGUI SubtitleText;
    public TextMeshProUGUI LevelText;
    public TextMeshProUGUI CountsText;
    #endregion

    #region Members
    private PitDungeon _dungeon;
    #endregion

    #region Functions
    public void Set(PitDungeon dungeon)
    {
        _dungeon = dungeon;

        OnPanelUpdate();
    }
    #endregion

    #region SbPanel Overrides
    /// <summary>
    /// Clears the texts and hides the icons until the first update fills them.
    /// </summary>
    protected override void OnPanelAwake()
    {
        TitleText.text = string.Empty;
        RegionText.text = string.Empty;
        SubtitleText.text = string.Empty;
        LevelText.text = string.Empty;
        CountsText.text = string.Empty;

        Disable(SuperUserButton);
        Disable(InCombatIcon);
        Disable(InvasionIcon);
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

    /// <summary>
    /// Dropping the dungeon means the panel shows nothing again until Set is called; any update
    /// before that hides it.
    /// </summary>
    protected override void OnPanelHide()
    {
        _dungeon = null;
    }

    protected override void OnPanelUpdate()
    {
        // A dungeon that isn't loaded yet is treated the same as no dungeon.
        if(_dungeon == null || !_dungeon.IsLoaded)
        {
            Hide();
            return;
        }
            
        var myPlayer = ClientManager.MyPlayer;
        if(myPlayer == null)
        {
            Hide();
            return;
        }

        SetEnabled(SuperUserButton, myPlayer.SuperUser);

        TitleText.text = _dungeon.Name;
        RegionText.text = "Region: " + _dungeon.Region;
        SubtitleText.text = string.Empty;

	    int mySquadCount;
	    int allySquadCount;
        bool inCombat;
        string squadCountInfo;
        string levelInfo;
        GetDisplayInfo(_dungeon, myPlayer, false, out allySquadCount, out mySquadCount, out inCombat, out squadCountInfo, out levelInfo);

        SetEnabled(InCombatIcon, inCombat);
        SetEnabled(InvasionIcon, _dungeon.InvasionQuest != null);
        CountsText.text = squadCountInfo;
        LevelText.text = levelInfo;
        
        // The graphic shows when the local player has no checkpoint in this dungeon;
        // OnClick_DeploySquad uses the same lookup.
        DungeonNode checkpoint = myPlayer.Map.Checkpoints.FirstOrDefault(o => o.Dungeon == _dungeon);
        SetEnabled(NoCheckpointGraphic, checkpoint == null);
    }

    public void OnClick_LinkInChat()
    {
        UiManager.LinkInChat(_dungeon);
        Hide();
    }

    public void OnClick_Armory()
    {
        UiManager.ShowArmory(_dungeon);
    }

    public void OnClick_Map()
    {
        WorldMapManager.ShowWorldMap(_dungeon, true);
    }

    /// <summary>
    /// Deploying needs a discovered checkpoint in this dungeon, and the squad panel is set up with
    /// that checkpoint node.
    /// </summary>
    public void OnClick_DeploySquad()
    {
        DungeonNode dungeonNode = ClientManager.MyPlayer.Map.Checkpoints.FirstOrDefault(o => o.Dungeon == _dungeon);
        if (dungeonNode != null)
        {
            var panel = PanelManager.ShowPanel<BuildSquadPanel>();
            panel.Set(dungeonNode);
        }
        else
        {
            PopupManager.Show("No Checkpoint", "You haven't discovered a quick-travel checkpoint there yet!");
        }
    }
    #endregion

    #region Statics
    /// <summary>
    /// Counts the local player's squads and allied squads in the dungeon and formats the labels.
    /// inCombat reflects only the player's own squads.
    /// </summary>
    public static void GetDisplayInfo(PitDungeon dungeon, PitPlayer myPlayer, bool isCheckpoint, out int mySquadCount, out int allySquadCount, out bool inCombat, out string squadCountInfo, out string levelInfo)
    {
        mySquadCount = 0;
        allySquadCount = 0;
        inCombat = false;

        // A squad owned by the player is never counted as an ally, because the friend check runs
        // only in the else branch.
        foreach(var squad in dungeon.Squads.Values)
        {
            if(squad.Player == myPlayer)
            {
                mySquadCount++;
                if(squad.InBattle)
                    inCombat = true;
            }
            else if(squad.IsFriend(myPlayer))
            {
                allySquadCount++;
            }
        }

        // Singular wording is used only for the 1/0, 0/1 and 1/1 cases. Otherwise both counts are
        // printed; for example, 2 own and 3 allied squads give "2 Squads & 3 Ally Squads".
        if(mySquadCount <= 0 && allySquadCount <= 0)
        {
            squadCountInfo = string.Empty;
        }
        else if(mySquadCount == 1 && allySquadCount <= 0)
        {
            squadCountInfo = "1 Squad";
        }
        else if(mySquadCount <= 0 && allySquadCount == 1)
        {
            squadCountInfo = "1 Ally Squad";
        }
        else if(mySquadCount == 1 && allySquadCount == 1)
        {
            squadCountInfo = "1 Squad & 1 Ally Squad";
        }
        else
        {
            squadCountInfo = mySquadCount + " Squads & " + allySquadCount + " Ally Squads";
        }

	    // Guild dungeons show the guild's relic count instead of the level. A level 5 dungeon
	    // without a guild shows "Level 5 Map".
	    if(dungeon.Guild != null)
	    {
		    GuildStats stats = dungeon.Guild.Stats;
		    if(stats.RelicCount == 1)
		    {
			    levelInfo = "Guild Hall Map - 1 Relic";
			}
		    else if(stats.RelicCount > 1)
		    {
			    levelInfo = "Guild Hall Map - " + stats.RelicCount + " Relics";
			}
		    else
		    {
			    levelInfo = "Guild Hall Map - No Relics";
			}
		}
	    else
	    {
		    levelInfo = "Level " + dungeon.Level + " Map";
		}
	}
    #endregion
}
