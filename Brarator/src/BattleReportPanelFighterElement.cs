/*
 * Renders one fighter's row in a battle report: portrait, class, level, owner, XP progress, AI
 * penalty, status icons and, optionally, combat stats. Awake blanks every field. Set stores the
 * fighter and report and calls Update at once, and Unity's per-frame Update then rewrites
 * everything from live fighter data while the element is enabled. That keeps the XP bar and pin
 * state current. OnDisable drops both references, which stops a pooled element from updating until
 * Set is called again. The stats block follows BattleReportPanel.ShowStats.
 */
using System;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Client.BattleReports;
using ThePit.Logic.Fighters;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NUtility.Shared;

public class BattleReportPanelFighterElement : SbBehaviour
{
	public GameObject StatContainer;
	public Image Portrait;
	public Image ClassIcon;
	public Image ButtonForeground;
	public TextMeshProUGUI NameText;
	public TextMeshProUGUI AiTypeText;
	public TextMeshProUGUI XpGainedText;
	public GameObject XpContainer;
	public GameObject HardcoreLabel;
	public UiBar XpBar;
	public TextMeshProUGUI XpBarPercentText;
	public TextMeshProUGUI XpBarTotalText;
	public TextMeshProUGUI LevelText;
	public TextMeshProUGUI OwnerText;
	public TextMeshProUGUI KillsText;
	public GameObject WasKilledGraphic;
	public GameObject GearDamagedGraphic;
	public GameObject PinnedGraphic;

	public TextMeshProUGUI DamageDoneText;
	public TextMeshProUGUI DamageTakenText;

	public TextMeshProUGUI HealingDoneText;
	public TextMeshProUGUI HealingTakenText;

	public TextMeshProUGUI TotalActionTimeText;

	public TextMeshProUGUI AiPercentText;

	public TextMeshProUGUI AverageRollText;

	/// <summary>
	/// Live fighter, read each frame, whereas _report holds values fixed at battle end.
	/// </summary>
	private PitFighter		_fighter;
	private BattleReportFighter _report;

	private void Awake()
	{
		NameText.text = string.Empty;
		AiTypeText.text = string.Empty;
		XpGainedText.text = string.Empty;
		XpBarPercentText.text = string.Empty;
		XpBarTotalText.text = string.Empty;
		XpBar.Percent = 0;
		LevelText.text = string.Empty;
		OwnerText.text = string.Empty;
		KillsText.text = string.Empty;

		DamageDoneText.text = string.Empty;
		DamageTakenText.text = string.Empty;

		HealingDoneText.text = string.Empty;
		HealingTakenText.text = string.Empty;

		TotalActionTimeText.text = string.Empty;

		AiPercentText.text = string.Empty;

		AverageRollText.text = string.Empty;

		Disable(HardcoreLabel);
		Disable(PinnedGraphic);
		Disable(GearDamagedGraphic);
		Disable(WasKilledGraphic);

		Disable(StatContainer);
	}

	public void Set(BattleReportFighter report)
	{
		this.Enable();
		_fighter = report.Fighter;
		_report = report;
		Update();
	}

	private void OnDisable()
	{
		_fighter = null;
		_report = null;
	}

	private void Update()
	{
		// A fighter that is not loaded yet is skipped, and the row fills on a later frame once it
		// loads.
		if(_fighter == null || !_fighter.IsLoaded || _report == null) { return; }

		Portrait.sprite		= DirePortraitManager.Get(_fighter);
		ClassIcon.sprite	= DireSpriteManager.Get(_fighter.Type);
		ClassIcon.color		= UiManager.GetUiColor(_fighter);

		NameText.text		= _fighter.LongName;

		if(_fighter.IsAI)
		{
			XpGainedText.text = string.Empty;
			AiPercentText.text = "AI Player";
			AiPercentText.color = Color.white;

			Disable(XpContainer);
		}
		else
		{
			Enable(XpContainer, false);

			XpGainedText.text = "+" + _report.XpGained + " Xp";

			// Below level 20 the bar shows progress to the next level; at 20 or above it shows
			// total XP with an empty bar. Example: GetLevelUpPercent 0.456 gives "45.6%".
			if(_fighter.Level < 20)
			{
				var percent = (float)_fighter.GetLevelUpPercent() * 100;
				XpBar.Percent = percent;
				XpBarPercentText.text = percent.ToString("0.0") + "%";
				XpBarTotalText.text = _fighter.GetXpToLevel().ToString("#,0") + " Xp to Level " + (_fighter.Level + 1);
			}
			else
			{
				XpBar.Percent = 0;
				XpBarPercentText.text = string.Empty;
				XpBarTotalText.text = _fighter.Xp.ToString("#,0") + " Total Xp";
			}

			// AiTimePercent is a fraction. Example: 0.254 rounds to 25, which colours by 75 and
			// reads "-25% AI Mode Penalty"; 0 or less reads "No AI Mode Penalty".
			var aiTimePercent = (int)System.Math.Round(_report.AiTimePercent * 100);
			AiPercentText.color = UiManager.GetPercentColor(100 - aiTimePercent);
			AiPercentText.text = aiTimePercent <= 0 ? "No AI Mode Penalty" : "-" + aiTimePercent + "% AI Mode Penalty";
		}

		LevelText.text = "Lvl " + _fighter.Level + " " + _fighter.Race.GetName() + " " + _fighter.Type.GetName(_fighter.Race);
		// With no AI type it shows "Hardcore" for hardcore fighters and is blank otherwise. Any
		// other value prints the AI type's name.
		AiTypeText.text = _fighter.AiType == FighterAiType.NULL ? _fighter.IsHardcore ? "Hardcore" : string.Empty : _fighter.AiType.ToString();

		OwnerText.text = _fighter.Player == null ? "- No Owner -" : _fighter.Player.Name;
		OwnerText.color = _fighter.Player == null ? SbManager<UiManager>.Instance.UiTextTogglesOff : UiManager.GetColor(_fighter.Player);

		SetEnabled(WasKilledGraphic, _report.WasKilled);
		SetEnabled(GearDamagedGraphic, _fighter.Equipment.GetHasDamaged());
		SetEnabled(HardcoreLabel, _fighter.IsHardcore);
		// A PinnedOrder above zero means pinned, and OnClick_Pin uses the same test.
		SetEnabled(PinnedGraphic, _fighter.PinnedOrder > 0);

		if(BattleReportPanel.ShowStats)
		{
			Enable(StatContainer, false);
			// 0 or less is blank, 1 reads "1 Kill", and 3 reads "3 Kills".
			KillsText.text = _report.TotalKills <= 0 ? string.Empty : _report.TotalKills == 1 ? "1 Kill" : _report.TotalKills + " Kills";

			DamageDoneText.text = _report.DamageDone <= 0 ? string.Empty : _report.DamageDone.ToString("#,0") + " Damage Done";
			DamageTakenText.text = _report.DamageTaken <= 0 ? string.Empty : _report.DamageTaken.ToString("#,0") + " Damage Taken";

			HealingDoneText.text = _report.HealingDone <= 0 ? string.Empty : _report.HealingDone.ToString("#,0") + " Healing Done";
			HealingTakenText.text = _report.HealingTaken <= 0 ? string.Empty : _report.HealingTaken.ToString("#,0") + " Healing Taken";

			TotalActionTimeText.text = _report.TotalActionTime <= 0 ? string.Empty : _report.TotalActionTime.ToString("#,0") + " Total Action Time";

			// Always written, even when TotalRolls is zero.
			AverageRollText.text = _report.AverageRoll + " Avg Dice Roll (" + _report.TotalRolls + ")";
		}
		else
		{
			Disable(StatContainer);
		}
	}

	public void OnClick()
	{
		UiManager.Inspect(_fighter);
	}

	public void OnClick_Pin()
	{
		// Toggles pinning by the current PinnedOrder, and the graphic follows on the next Update.
		if(_fighter.PinnedOrder <= 0) { ClientManager.Client.PinFighter(_fighter); }
		else { ClientManager.Client.UnPinFighter(_fighter); }
	}
}
