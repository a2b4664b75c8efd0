/*
 * Fills the end-of-battle report panel from a BattleReport. Set resolves the dungeon node name and
 * bonus text, orders the player reports, and feeds them into a growable pool of player elements.
 * It also collects the local player's fighters and sets the win or loss headline and audio. Those
 * collected fighters drive the repair button, which OnPanelUpdate re-evaluates on every update and
 * OnClick_RepairAllGear acts on. Reset, run on awake and on hide, blanks the texts and disables
 * every pooled element. The static ShowStats flag is shared across all instances and is read by
 * the fighter elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarator.Unity;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Client.BattleReports;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NUtility.Shared;

public class BattleReportPanel : DirePanelBase
{
	/// <summary>
	/// Static, so the stats toggle persists across reports and every fighter element sees the same
	/// value.
	/// </summary>
	public static bool ShowStats;

	public BattleReportPanelPlayerElement PlayerElementPrefab;
	public GameObject PlayerElementContainer;

	public GameObject RepairAllGearButton;

	public	TextMeshProUGUI	WinOrLossText;
	public	TextMeshProUGUI	BattleNameText;
	public	TextMeshProUGUI	NodeLocationText;
	public TextMeshProUGUI MultiPlayerBonusText;
	public	ScrollRect		ContainerScroll;
	public TextMeshProUGUI	ShowStatsText;
	public	Image			ShowStatsForeground;

	private readonly List<BattleReportPanelPlayerElement>	_playerElements	= new List<BattleReportPanelPlayerElement>();
	/// <summary>
	/// Only fighters owned by the local player. The list is rebuilt in every Set and read by the
	/// repair button logic.
	/// </summary>
	private readonly List<PitFighter>						_myFightersInBattle = new List<PitFighter>();

	public BattleReport ActiveReport { get; private set; }

	public void Set(BattleReport report)
	{
		ActiveReport = report;

		var client = ClientManager.Client;
		var myPlayer = client?.MyPlayer;
		var myGuild = myPlayer?.Guild;
		var dungeon = client?.Dungeons.Get(report.DungeonId);
		var node = dungeon?.GetNode(report.NodeX, report.NodeY);

		BattleNameText.text = report.BattleName;
		NodeLocationText.text = node == null ? "Unknown" : node.FullName;
		if(report.PvP)
		{
			MultiPlayerBonusText.text = "Player vs Player";
		}
		else
		{ 
			MultiPlayerBonusText.text = report.MultiplayerBonus ? "Multi-Player Bonus Loot & Xp!" : "No Multi-Player Bonus!";
		}

		// Drops reports that have no player, then sorts by guild Id from high to low. Players
		// without a guild sort last as int.MinValue, and a stable sort keeps ties in dictionary
		// order.
		var playerReports = report.PlayerReports.Values.Where(o => { return o.Player != null; }).ToList().OrderByDescending(o => { return o.Player.Guild == null ? int.MinValue : o.Player.Guild.Id; }).ToList();
		var myPlayerReport = playerReports.FirstOrDefault(o => { return myPlayer != null && o.Player == myPlayer; });

		var sortedPlayerReports = new List<BattleReportPlayer>();
		// Final order: own report, then non-AI guild mates, then other humans, then AI. Example:
		// me in guild 7, A in guild 7, B in guild 3, AI C gives me, A, B, C.
		if(myPlayerReport != null)
		{
			sortedPlayerReports.Add(myPlayerReport);
			playerReports.Remove(myPlayerReport);
		}

		Disable(RepairAllGearButton);
		// Iterates a snapshot because the loop removes entries from playerReports.
		foreach(var other in playerReports.ToArray())
		{
			if(other.Player.IsAI)			{ continue; }
			// With no local guild this check is skipped, so every non-AI player is taken here and
			// the next loop finds none.
			if(myGuild != null && other.Player.Guild != myGuild)	{ continue; } //not a guild mate

			sortedPlayerReports.Add(other);
			playerReports.Remove(other);
		}

		foreach(var other in playerReports.ToArray())
		{
			if(other.Player.IsAI)			{ continue; }
			sortedPlayerReports.Add(other);
			playerReports.Remove(other);
		}

		// Only AI players remain at this point.
		if(playerReports.Count > 0)
		{
			sortedPlayerReports.AddRange(playerReports);
		}

		var index = 0;
		_myFightersInBattle.Clear();
		foreach(var player in sortedPlayerReports)
		{
			// The pool grows on demand, and elements beyond this report's count are disabled after
			// the loop.
			if(index >= _playerElements.Count)
			{
				var element = Instantiate(PlayerElementPrefab);
				_playerElements.Add(element);
				element.transform.SetParent(PlayerElementContainer.transform, false);
			}
			var panelElement = _playerElements[index];
			index++;

			panelElement.Set(client, myPlayer, player);

			foreach(var fighterReport in player.Fighters.Values)
			{
				var fighter = fighterReport.Fighter;
				if(myPlayer != null && fighter != null && fighter.Player == myPlayer)
				{
					_myFightersInBattle.Add(fighter);
				}
			}
		}

		for(; index < _playerElements.Count; index++)
		{
			_playerElements[index].Disable();
		}

		if(myPlayerReport != null)
		{
			if(myPlayerReport.Winner)
			{
				// "Flawless" only when none of the local player's fighters was killed.
				var wasSomeoneKilled = myPlayerReport.Fighters.Values.Any(o => o.WasKilled);
				WinOrLossText.text = wasSomeoneKilled ? "Victory" : "Flawless Victory!";
				DireAudioManager.OnBattleWon();
			}
			else
			{
				var didSomeoneGetXp = myPlayerReport.Fighters.Values.Any(o => o.XpValidKills > 0);
				// With no XP-valid kill, a random adjective from DEFEAT_STR is prefixed.
				WinOrLossText.text = didSomeoneGetXp ? "Defeat!" : RNG.Random(DEFEAT_STR) + " Defeat!";
				DireMusicManager.OnBattleLost();
				DireAudioManager.OnBattleLost();
			}
		}
		else
		{
			WinOrLossText.text = "Battle Ends!";
		}

		// 1 scrolls the list back to the top.
		ContainerScroll.verticalNormalizedPosition = 1;
	}

	private void Reset()
	{
		WinOrLossText.text		= string.Empty;
		BattleNameText.text		= string.Empty;
		NodeLocationText.text	= string.Empty;
		MultiPlayerBonusText.text = string.Empty;

		Disable(RepairAllGearButton);

		ActiveReport = null;

		_playerElements.ForEach(o => o.Disable());
		_myFightersInBattle.Clear();
	}

	protected override void OnPanelAwake()
	{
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
		// Evaluated on every update, which overrides the Disable in Set. Shown when any owned
		// fighter of level 5 or higher has a repairable item above R1 rarity.
		SetEnabled(RepairAllGearButton, _myFightersInBattle.Any(o => o.Level >= 5 && o.Equipment.GetAll().Any(item => item.CanRepair && item.Rarity > ThePit.Logic.RarityType.R1)));
		UiManager.SetUiToggleButton(ShowStatsForeground, ShowStatsText, ShowStats);
	}

	public void OnClick_RepairAllGear()
	{
		// Sends every collected fighter, not only the ones that met the button's condition.
		ClientManager.Client.DoFightersRepairAll(_myFightersInBattle.ToArray());
	}

	/// <summary>
	/// Adjectives picked at random for a defeat in which no fighter earned an XP-valid kill.
	/// </summary>
	private static readonly string[] DEFEAT_STR = new string[] {
		"Crippling","Horrible","Terrible","Nasty","Awful","Ugly","Shameful","Humiliating",
		"Disgraceful","Shocking","Shaming","Degrading","Dishonorable","Scandalous","Unseemly",
		"Unsightly","Mortifying","Abhorrent","Appalling","Atrocious","Disastrous","Horrid",
		"Gruesome","Ghastly","Dreadful","Horrendous"
	};

	public void OnClick_ToggleShowStats()
	{
		// Fighter elements read this flag in their own Update, so the stat blocks switch on the
		// next frame.
		ShowStats = !ShowStats;

		//fixes the off by one bug of exclusion
		PanelManager.ForceRebuildSizeFitters();
	}
}
