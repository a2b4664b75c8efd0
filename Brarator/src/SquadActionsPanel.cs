/*
 * Shows the action panel for one inspected squad. Set reports the squad to the client's
 * InspectSquad call, stores it and runs OnPanelUpdate. OnPanelUpdate rebuilds every label, icon
 * and button from the squad's current state, and hides the panel when the squad, client or local
 * player is missing. Buttons split by ownership: command buttons for the local player's own squad,
 * and attack and leader buttons for other squads. Click handlers forward to client or
 * DireDungeonManager calls, and most hide the panel only when that call returns true. Following
 * uses two list steps: first a category, then a squad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using Brarator.Unity;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Players;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;

public class SquadActionsPanel : DirePanelBase
{
	public GameObject FollowButton;
	public GameObject AttackButton;
	public GameObject JoinBattleButton;
	public GameObject PvPIcon;
	public TextMeshProUGUI JoinBattleButtonText;
	public GameObject UnGuardButton;
	public GameObject SelectSquadButton;
	public GameObject GuardButton;
	public GameObject SearchButton;
	public GameObject ExitDungeonButton;
	public GameObject LeaderButton;
	public GameObject DeployGuildHallButton;
	public GameObject BuildGuildRoomButton;
	public GameObject ProtectedIcon;
	public GameObject TogglePvPButton;
	public GameObject CaptureTerritoryButton;
	public GameObject CaptureTerritoryIcon;
	public GameObject CombatPriorityButton;
	public GameObject InvasionIcon;
	public GameObject MapButton;
	public TextMeshProUGUI CaptureStatusText;
	public TextMeshProUGUI ProtectedTimeText;
	public TextMeshProUGUI FollowButtonText;
	public TextMeshProUGUI TogglePvPText;
	public TextMeshProUGUI TogglePvPSubtitle;
	public TextMeshProUGUI CombatPriorityButtonText;
	public Image TogglePvPForeground;
	public Image FollowButtonForeground;
	public Image ActionIcon;
	public GameObject ActionIconContainer;
	public TextMeshProUGUI TextTitle;
	public TextMeshProUGUI TextFaction;
	public TextMeshProUGUI TextSubtitle;
	public TextMeshProUGUI TextStatus;
	public TextMeshProUGUI TextLocation;
	public TextMeshProUGUI PlayerLeaderButtonNameText;
	public UiBar ActionTimeBar;
	public GuildBannerGraphic BannerGraphic;

	/// <summary>
	/// The squad being shown. It is cleared on hide, so Set must be called again before the panel
	/// shows anything.
	/// </summary>
	PitSquad _squad;
	/// <summary>
	/// OnFollowSquadStepA matches the chosen option against these three instances by reference, so
	/// a new option with the same text would not match any branch.
	/// </summary>
	readonly ISelectTextOption _followSquadStepA_MySquad = new SelectTextOption("Follow My Squad", null, null, false);
	readonly ISelectTextOption _followSquadStepA_FriendSquad = new SelectTextOption("Follow Friend Squad", null, null, false);
	readonly ISelectTextOption _followSquadStepA_GuildSquad = new SelectTextOption("Follow Guild Squad", null, null, false);

	public void Set(PitSquad squad)
	{
		ClientManager.Client.InspectSquad(squad);
		_squad = squad;
		OnPanelUpdate();
	}

	/// <summary>
	/// Clears texts and disables most buttons so nothing stale shows before the first update. The
	/// follow and un-guard buttons and the protected icon are left for OnPanelUpdate to set.
	/// </summary>
	protected override void OnPanelAwake()
	{
		this.PlayerLeaderButtonNameText.text = string.Empty;
		this.ProtectedTimeText.text = string.Empty;
		this.TextTitle.text = string.Empty;
		this.TextFaction.text = string.Empty;
		this.TextSubtitle.text = string.Empty;
		this.TextStatus.text = string.Empty;
		this.TextLocation.text = string.Empty;
		this.CombatPriorityButtonText.text = string.Empty;
		this.CaptureStatusText.text = string.Empty;
		this.AttackButton.Disable();
		this.JoinBattleButton.Disable();
		this.SelectSquadButton.Disable();
		this.GuardButton.Disable();
		this.SearchButton.Disable();
		this.ExitDungeonButton.Disable();
		this.LeaderButton.Disable();
		this.DeployGuildHallButton.Disable();
		this.BuildGuildRoomButton.Disable();
		this.PvPIcon.Disable();
		this.TogglePvPButton.Disable();
		this.InvasionIcon.Disable();
		this.CaptureTerritoryButton.Disable();
		this.CombatPriorityButton.Disable();
		this.MapButton.Disable();
		this.BannerGraphic.gameObject.Disable();
	}
	protected override void OnPanelStart() { }
	protected override void OnPanelDestroy() { }
	protected override void OnPanelShow() { }
	/// <summary>
	/// Clearing the squad makes the next OnPanelUpdate hide the panel at once.
	/// </summary>
	protected override void OnPanelHide()
	{
		_squad = null;
	}
	protected override void OnPanelUpdate()
	{
		// A deleted or not yet loaded squad hides the panel before any of its fields are read.
		if (_squad == null || _squad.IsDeleted || _squad.IsLoaded == false)
		{
			this.Hide();
			return;
		}
		IPitClient client = ClientManager.Client;
		if (client == null)
		{
			Hide();
			return;
		}
		PitPlayer myPlayer = client.MyPlayer;
		if (myPlayer == null)
		{
			Hide();
			return;
		}
		PitPlayer squad_player = _squad.Player;
		// Ownership is decided by comparing the squad's player with the local player.
		bool is_my_squad = myPlayer == squad_player;
		SquadState squad_state = _squad.State;
		DungeonNode squad_node = _squad.Node;
		PitDungeon squad_dungeon = _squad.MyDungeon; //if squad_node is null, then we're in a dungeon.
		PitGuild squad_guild = squad_player.Guild;

		// The null check keeps two guildless players from matching through null equals null.
		this.MapButton.SetEnabled(is_my_squad || (squad_guild != null && squad_guild == myPlayer.Guild));

		if (squad_state.IsProtected)
		{
			this.ProtectedTimeText.gameObject.Enable();
			this.ProtectedIcon.Enable();
			// The format "0" rounds to whole seconds, so 12.6 remaining shows "13".
			this.ProtectedTimeText.text = squad_state.ProtectionTime.RemainingSeconds.ToString("0");
		}
		else
		{
			this.ProtectedTimeText.gameObject.Disable();
			this.ProtectedIcon.Disable();
		}

		TextTitle.text = _squad.GetDisplayName(myPlayer);
		PlayerLeaderButtonNameText.text = squad_player.Name + ", " + squad_player.MyTitle;

		if (_squad.AiType == FighterAiType.NULL) //A player squad
		{
			TextSubtitle.text = "- " + squad_player.Name + " -";
			TextFaction.text = squad_guild == null ? string.Empty : "<" + squad_guild.Name + ">";
		}
		else //An AI Squad
		{
			TextSubtitle.text = "- " + _squad.AiType + " -"; //For now, write the AI type here.
			TextFaction.text = "<" + squad_player.Name + ">";
		}

		PitSquad squad_follow_target = squad_state.FollowTarget;
		SquadAction squad_action = squad_state.Action;
		// There are three status cases: no action clears the status, an idle squad with a follow
		// target shows "Follow" plus the target's name, and any other action shows its status
		// text, icon and optional progress bar.
		if (squad_action == SquadAction.NULL)
		{
			this.TextStatus.text = string.Empty;
			this.ActionIconContainer.Disable();
			this.ActionTimeBar.gameObject.Disable();
		}
		else if (squad_action.IsIdle() && squad_follow_target != null)
		{
			this.TextStatus.text = "Follow " + squad_follow_target.Name;
			this.ActionIconContainer.Enable();
			this.ActionIcon.sprite = DireSpriteManager.Instance.Follow;
			this.ActionTimeBar.gameObject.Disable();
		}
		else
		{
			Sprite action_sprite = DireSpriteManager.Get(squad_action);
			if (squad_follow_target != null)
			{
				TextStatus.text = squad_state.StatusText + " -> " + squad_follow_target.Name;
			}
			else
			{
				TextStatus.text = squad_state.StatusText;
			}
			if (action_sprite != null)
			{
				this.ActionIconContainer.Enable();
				this.ActionIcon.sprite = action_sprite;
			}
			else
			{
				this.ActionIconContainer.Disable();
			}
			if (squad_action.UseStatusTime())
			{
				// PercentComplete is scaled by 100, so 0.25 fills the bar to 25. A value near zero
				// hides the bar instead of showing it empty.
				float action_percent_complete = squad_state.ActionTime.PercentComplete;
				if (NFloat.IsNearZero(action_percent_complete) == false)
				{
					this.ActionTimeBar.gameObject.Enable();
					this.ActionTimeBar.Percent = (action_percent_complete * 100);
				}
				else
				{
					this.ActionTimeBar.gameObject.Disable();
				}
			}
			else
			{
				this.ActionTimeBar.gameObject.Disable();
			}
		}

		// Uses the node's full name, else the dungeon name, else empty text.
		TextLocation.text = squad_node == null ? squad_dungeon == null ? string.Empty : squad_dungeon.Name : squad_node.FullName;

		bool is_in_battle = _squad.InBattle;
		if (is_in_battle)
		{
			this.JoinBattleButton.Enable();
			// The same button joins a battle for the local player's own squad and watches one for
			// any other squad.
			this.JoinBattleButtonText.text = is_my_squad ? "Join Battle" : "Watch Battle";
		}
		else
		{
			this.JoinBattleButton.Disable();
		}

		PitSquad selected_squad = client.SelectedSquad;
		bool is_my_selected_squad = selected_squad == _squad;
		// This is the follow target of the selected squad, or null when no squad is selected.
		PitSquad selected_squad_follow_target = selected_squad == null ? null : selected_squad.State.FollowTarget;

		// Should we show the follow button for this squad?
		if (is_my_selected_squad || selected_squad_follow_target == _squad || _squad.IsFriend(myPlayer) || myPlayer.Social.IsFriend(squad_player))
		{
			this.FollowButton.Enable();
			// The toggle shows on when this squad is selected and is following anyone, or when the
			// selected squad follows this squad.
			bool is_mine_and_following_someone = is_my_selected_squad && selected_squad_follow_target != null;
			bool selected_follows_this = selected_squad_follow_target == _squad;
			bool is_follow_on = is_mine_and_following_someone || selected_follows_this;
			UiManager.SetUiToggleButton(FollowButtonForeground, FollowButtonText, is_follow_on, false);
		}
		else
		{
			this.FollowButton.Disable();
		}

		if (is_my_squad)
		{
			this.AttackButton.Disable();
			// If this squad is already selected, the select button appears only while the world
			// map is visible.
			this.SelectSquadButton.SetEnabled(WorldMapManager.WorldMapIsVisible || is_my_selected_squad == false);
			this.GuardButton.SetEnabled(is_in_battle == false);
			this.SearchButton.SetEnabled(is_in_battle == false);
			this.ExitDungeonButton.SetEnabled(is_in_battle == false);
			this.LeaderButton.Disable();
			bool guild_room_exists_here = squad_dungeon != null && squad_dungeon.Guild != null; //Is there already a Guildhall deployed here?
			this.BuildGuildRoomButton.SetEnabled(guild_room_exists_here); //Is there is a Guildhall deployed here?
			this.DeployGuildHallButton.SetEnabled(guild_room_exists_here == false && myPlayer.GuildRank >= GuildRankType.Officer); // Is there no Guildhall deployed here AND are we allowed to deploy?
			this.TogglePvPButton.Enable();
			this.CaptureTerritoryButton.Enable();
			this.CombatPriorityButton.Enable();

			// Both calls use the same foreground image, so the second call sets it again with the
			// same value while styling the subtitle.
			UiManager.SetUiToggleButton(TogglePvPForeground, TogglePvPText, squad_player.PvP, true);
			UiManager.SetUiToggleButton(TogglePvPForeground, TogglePvPSubtitle, squad_player.PvP, true);
			TogglePvPText.text = squad_player.PvP ? "PvP ON" : "PvP OFF";
			TogglePvPSubtitle.text = squad_player.PvP ? "BONUS XP!" : "No Bonus";
			// Priority is stored from 0 but shown from 1, so stored priority 0 reads "Priority:
			// 1".
			CombatPriorityButtonText.text = "Set Combat\nPriority: " + (_squad.CombatPriority + 1);

			if (squad_node != null && squad_node.TerritoryGuild != null)
			{
				CaptureTerritoryIcon.Disable();
				DateTime end_time_utc = squad_node.CaptureEndTimeUtc;
				DateTime now_utc = DateTime.UtcNow;
				// The text switches at 90 minutes (60 * 1.5). For example, 45 minutes shows "45.0
				// Minutes", 150 minutes shows "2.5 Hours", and 0.1 minutes or less shows "Released
				// Soon!".
				double minutes_remaining = (end_time_utc - now_utc).TotalMinutes;
				if (minutes_remaining > 0.1)
				{
					string time_str;
					if (minutes_remaining <= 60 * 1.5)
					{
						time_str = minutes_remaining.ToString("0.0") + " Minutes";
					}
					else
					{
						time_str = (minutes_remaining / 60).ToString("0.0") + " Hours";
					}
					this.CaptureStatusText.text = "Controlled By\n" + squad_node.TerritoryGuild.Name + "\n" + time_str;
				}
				else
				{
					this.CaptureStatusText.text = "Released Soon!";
				}
			}
			else
			{
				CaptureTerritoryIcon.Enable(false);
				this.CaptureStatusText.text = string.Empty;
			}
		}
		else
		{

			// AI squads can be attacked whatever their friend status, but player squads can be
			// attacked only when they are not friends. In both cases the squad must not already be
			// in battle.
			if (_squad.IsAI)
			{
				this.AttackButton.SetEnabled(is_in_battle == false); //Must not be in battle to join it.
			}
			else
			{
				this.AttackButton.SetEnabled(_squad.IsFriend(myPlayer) == false && is_in_battle == false); //Must not be in battle to join it.
			}


			this.SelectSquadButton.Disable();
			this.GuardButton.Disable();
			this.SearchButton.Disable();
			this.ExitDungeonButton.Disable();
			this.LeaderButton.Enable(false);

			this.BuildGuildRoomButton.Disable();
			this.DeployGuildHallButton.Disable();
			this.TogglePvPButton.Disable();
			this.CaptureTerritoryButton.Disable();
			this.CombatPriorityButton.Disable();
		}

		// These three indicators are set for every squad, whoever owns it.
		this.PvPIcon.SetEnabled(_squad.IsSkullReady);
		this.UnGuardButton.SetEnabled(myPlayer.CanSquadUnGuard(_squad));
		this.InvasionIcon.SetEnabled(_squad.InvasionNpc);

		// Set banner's current state.
		if (squad_guild != null)
		{
			this.BannerGraphic.gameObject.Enable(false);
			this.BannerGraphic.Set(squad_guild.Banner);
		}
		else
		{
			this.BannerGraphic.gameObject.Disable();
		}
	}
	public void OnClick_SetCombatPriority()
	{
		// The eight options map to stored priorities 0 to 7, and the current one is marked. Each
		// option carries its priority byte, which the callback casts back.
		ISelectTextOption[] options = new ISelectTextOption[] {
			new SelectTextOption("Highest Priority", "To Join Multi-Squad Combat", (byte)0, _squad.CombatPriority == 0),
			new SelectTextOption("2nd Priority", "To Join Multi-Squad Combat", (byte)1, _squad.CombatPriority == 1),
			new SelectTextOption("3rd Priority", "To Join Multi-Squad Combat", (byte)2, _squad.CombatPriority == 2),
			new SelectTextOption("4th Priority", "To Join Multi-Squad Combat", (byte)3, _squad.CombatPriority == 3),
			new SelectTextOption("5th Priority", "To Join Multi-Squad Combat", (byte)4, _squad.CombatPriority == 4),
			new SelectTextOption("6th Priority", "To Join Multi-Squad Combat", (byte)5, _squad.CombatPriority == 5),
			new SelectTextOption("7th Priority", "To Join Multi-Squad Combat", (byte)6, _squad.CombatPriority == 6),
			new SelectTextOption("Lowest Priority", "To Join Multi-Squad Combat", (byte)7, _squad.CombatPriority == 7),
		};
		var client = ClientManager.Client;
		var panel = PanelManager.ShowPanel<SelectTextListPanel>();
		// _squad is read when an option is picked, not when the list opens.
		panel.Set("Set Combat Priority", options, (o)=>{
			client.DoSquadSetCombatPriority(_squad, (byte)o.State);
		}, null);
	}
	public void OnClick_UnGuardSquad()
	{
		if (ClientManager.Client.DoSquadUnGuard(_squad))
			Hide();
	}
	public void OnClick_TogglePvP()
	{
		var client = ClientManager.Client;
		var player = _squad.Player;
		// Toggles PvP only when the shown squad belongs to the local player.
		if (player == client.MyPlayer)
		{
			client.DoTogglePvP();
		}
	}
	public void OnClick_Leader()
	{
		UiManager.Inspect(_squad.Player);
	}
	public void OnClick_Attack()
	{
		// The attacker is the currently selected squad, and the target is the squad this panel
		// shows.
		PitSquad my_squad = ClientManager.SelectedSquad;

		if(DireDungeonManager.DoSquadAttack(my_squad, _squad))
		{
			Hide();
		}
	}
	public void OnClick_JoinBattle()
	{
		//Any checks for how and when to join battles should be done at the server and UI level, not here.
		if (_squad.InBattle)
		{
			ClientManager.Client.DoBattleJoin(_squad.BattleStatus.BattleId);
			// Once the client has been asked to join, the panel and the other non-critical panels
			// are hidden.
			PanelManager.HideNonCriticalPanels();
		}
	}
	public void OnClick_SelectSquad()
	{
		DireDungeonManager.TrySelectSquad(_squad, true, true);
	}
	public void OnClick_InspectFighters()
	{
		UiManager.InspectFighters(_squad);
	}
	public void OnClick_LinkInChat()
	{
		UiManager.LinkInChat(_squad);
		this.Hide();
	}
	public void OnClick_ExitDungeon()
	{
		if(DireDungeonManager.DoSquadExit(_squad))
		{
			Hide();
		}
	}
	public void OnClick_Search()
	{
		if(DireDungeonManager.DoSquadSearch(_squad))
		{
			Hide();
		}
	}
	public void OnClick_Guard()
	{
		if(DireDungeonManager.DoSquadGuard(_squad))
		{
			Hide();
		}
	}
	public void OnClick_CaptureTerritory()
	{
		if(ClientManager.Client.DoSquadCaptureTerritory(_squad, true))
		{
			Hide();
		}
	}
	public void OnClick_DeployGuildHall()
	{
		ClientManager.Client.DoGuildHallDeploy(_squad.Node);
		// Hides without checking the result, unlike the other action handlers.
		Hide();
	}
	public void OnClick_BuildGuildRoom()
	{
		var panel = PanelManager.ShowPanel<ModifyGuildHallPanel>();
		panel.Set(_squad.Node);
	}
	public void OnClick_Map()
	{
		WorldMapManager.ShowWorldMap(_squad, true);
	}
	public void OnClick_ToggleFollow()
	{
		IPitClient client = ClientManager.Client;
		PitSquad my_selected_squad = client.SelectedSquad;

		if(my_selected_squad == null)
		{
			return;
		}

		// The selected squad's own follow target.
		PitSquad follow_target = my_selected_squad.State.FollowTarget;
		// When another squad is selected, the click toggles that squad between following this one
		// and following nothing.
		if (my_selected_squad != _squad)
		{
			client.DoSquadFollow(my_selected_squad, follow_target == _squad ? null : _squad);
		}
		else
		{
			// When this squad is the selected one, an active follow is cancelled. Otherwise the
			// category chooser opens and leads to OnFollowSquadStepA.
			if(follow_target != null)
			{
				client.DoSquadFollow(my_selected_squad, null);
			}
			else
			{
				ISelectTextOption[] options = new ISelectTextOption[] { _followSquadStepA_MySquad, _followSquadStepA_FriendSquad, _followSquadStepA_GuildSquad };
				var panel = PanelManager.ShowPanel<SelectTextListPanel>();
				panel.Set("Follow Squad", options, OnFollowSquadStepA, null);
			}
		}
	}
	public void OnClick_Rename()
	{
		var panel = PanelManager.ShowPanel<TextEntryPanel>();
		panel.SetFighterName("Set Squad Name", "New Squad Name", OnRenameSquad);
	}
	void OnRenameSquad(string newName)
	{
		// The name is trimmed and stored as an override, and the squad's client flag is set so the
		// override is used.
		_squad.DisplayNameOverride = newName.Trim();
		_squad.Client.UseDisplayNameOverride = true;
	}

	/// <summary>
	/// Lists squads in the selected squad's dungeon for the chosen category. It opens a second list
	/// that leads to OnFollowSquadStepB, or shows a popup when the list is empty.
	/// </summary>
	void OnFollowSquadStepA(ISelectTextOption option)
	{
		PitSquad selected = ClientManager.SelectedSquad;
		if (selected == null)
			return;

		PitPlayer me = selected.Player;
		PlayerSocial mySocial = me.Social;
		PitGuild myGuild = me.Guild;
		PitDungeon dungeon = selected.MyDungeon;
		
		// A squad outside any dungeon gets an empty list, which leads to the popup.
		IEnumerable<PitSquad> allSquads = dungeon == null ? Enumerable.Empty<PitSquad>() : dungeon.Squads.Values;
		PitSquad[] squadsToList;
		if (option == _followSquadStepA_MySquad)
		{
			squadsToList = allSquads
				.Where(o => o != selected && o.Player == me)
				.ToArray();
		}
		else if (myGuild == null || option == _followSquadStepA_FriendSquad)
		{
			squadsToList = allSquads
				.Where(o => o.IsAI == false && mySocial.IsFriend(o.Player))
				.OrderBy(o => o.Player.Id).ToArray();
		}
		else if (option == _followSquadStepA_GuildSquad)
		{
			squadsToList = allSquads
				.Where(o => o.Player != me && o.Guild == myGuild)
				.ToArray();
		}
		else
		{
			// Reached only if the option is none of the three stored instances.
			throw new Exception("Invalid OnFollowSquadStepA.ISelectTextOption");
		}

		if (squadsToList.Length > 0)
		{
			ISelectTextOption[] options = new ISelectTextOption[squadsToList.Length];

			for (int i = 0; i < options.Length; i++)
			{
				PitSquad squad = squadsToList[i];
				// The location falls back from node name to dungeon name to "?".
				string location;
				if (squad.Node != null)
				{
					location = squad.Node.FullName;
				}
				else if (squad.MyDungeon != null)
				{
					location = squad.MyDungeon.Name;
				}
				else
				{
					location = "?";
				}
				// The squad itself is stored as the option's State for OnFollowSquadStepB to read
				// back.
				options[i] = new SelectTextOption(squad.GetDisplayName(me), location, squad, false);
			}

			var panel = PanelManager.ShowPanel<SelectTextListPanel>();
			panel.Set("Follow Squad", options, OnFollowSquadStepB, null);
		}
		else
		{
			PopupManager.Show("Follow Squad Failed", "No squads of that type nearby!");
		}
	}
	/// <summary>
	/// Reads the selected squad again when the option is clicked. If the followed squad belongs to
	/// the local player, it also becomes the selected squad.
	/// </summary>
	static void OnFollowSquadStepB(ISelectTextOption option)
	{
		IPitClient client = ClientManager.Client;
		PitSquad selected = client.SelectedSquad;
		if(selected == null)
		{
			return;
		}
		PitSquad squad_to_follow = (PitSquad)option.State;

		client.DoSquadFollow(selected, squad_to_follow);

		if(squad_to_follow.Player == client.MyPlayer)
		{
			DireDungeonManager.TrySelectSquad(squad_to_follow, true, true);
		}
	}
	
}
