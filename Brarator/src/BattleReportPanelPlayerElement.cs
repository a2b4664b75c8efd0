/*
 * Builds one player's block in a battle report: a name and title line, a guild-silver line, then
 * fighter rows, loot buttons and quest buttons. Each of the three kinds has its own pool that
 * grows on demand, and every element is parented straight to this element's transform. Fighter
 * reports with no fighter, null loot and quests that are missing or not loaded are skipped without
 * using a slot. After filling, the children are reordered and the unused pool entries are
 * disabled.
 */
using System;
using System.Collections.Generic;
using Brarator.Unity;
using ThePit.Logic.Client;
using ThePit.Logic.Client.BattleReports;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;
using TMPro;
using UnityEngine;

public class BattleReportPanelPlayerElement : SbBehaviour
{
	public BattleReportPanelFighterElement FighterElementPrefab;
	public ItemButton LootElementPrefab;
	public QuestButton QuestElementPrefab;

	public TextMeshProUGUI PlayerNameText;
	public TextMeshProUGUI GuildSilversEarnedText;

	private readonly List<BattleReportPanelFighterElement> _fighterElements = new List<BattleReportPanelFighterElement>();
	private readonly List<ItemButton> _lootElements = new List<ItemButton>();
	private readonly List<QuestButton> _questElements = new List<QuestButton>();

	public void Set(IPitClient client, PitPlayer myPlayer, BattleReportPlayer report)
	{
		this.Enable();
		var player = report.Player;

		PlayerNameText.text = player.Name + ", " + player.MyTitle;

		if(player.IsAI)
		{
			GuildSilversEarnedText.text = string.Empty;
		}
		else
		{
			// AI players show no silver line. Example: 0 reads "No Guild Silvers Earned", and 1500
			// reads "+1,500 Guild Silvers Earned".
			GuildSilversEarnedText.text = report.GuildSilversEarned == 0 ? "No Guild Silvers Earned" : "+" + report.GuildSilversEarned.ToString("#,0") + " Guild Silvers Earned";
		}

		var fighterIndex = 0;
		foreach(var fighter in report.Fighters.Values)
		{
			if(fighter.Fighter == null) { continue; }
			if(fighterIndex >= _fighterElements.Count)
			{
				var element = Instantiate(FighterElementPrefab);
				_fighterElements.Add(element);
				element.transform.SetParent(transform, false);
			}
			var panelElement = _fighterElements[fighterIndex];
			fighterIndex++;
			panelElement.Set(fighter);
		}

		var itemIndex = 0;
		foreach(var item in report.LootObjectContext)
		{
			if(item == null) { continue; }
			if(itemIndex >= _lootElements.Count)
			{
				var element = Instantiate(LootElementPrefab);
				_lootElements.Add(element);
				element.transform.SetParent(transform, false);
			}
			var panelElement = _lootElements[itemIndex];
			itemIndex++;
			panelElement.Set(item, true);
		}

		var questIndex = 0;
		foreach(var advance in report.QuestAdvancement)
		{
			// Quest definitions are looked up on the client, and only loaded ones get a button.
			var base_quest = client.Quests.Get(advance.QuestId);
			if(base_quest == null || !base_quest.IsLoaded) { continue; }

			if(questIndex >= _questElements.Count)
			{
				var element = Instantiate(QuestElementPrefab);
				_questElements.Add(element);
				element.transform.SetParent(transform, false);
			}
			var panelElement = _questElements[questIndex];
			questIndex++;
			panelElement.Set(base_quest, advance, false);
		}

		// Each pass moves its elements to the end, giving quests, then loot, then fighters after
		// the name texts. Disabled pool entries are moved too.
		foreach(var element in _questElements) { element.transform.SetAsLastSibling(); }
		foreach(var element in _lootElements) { element.transform.SetAsLastSibling(); }
		foreach(var element in _fighterElements) { element.transform.SetAsLastSibling(); }

		// Indices continue from the fill loops, so only the entries this report did not use are
		// disabled.
		for(; fighterIndex < _fighterElements.Count; fighterIndex++) { _fighterElements[fighterIndex].Disable(); }
		for(; itemIndex < _lootElements.Count; itemIndex++) { _lootElements[itemIndex].Disable(); }
		for( ; questIndex < _questElements.Count; questIndex++) { _questElements[questIndex].Disable(); }
	}
}
