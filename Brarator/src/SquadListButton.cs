/*
 * Draws one squad entry in a list. Set fills the name, faction or guild, location, three fighter
 * slots and status flags, while Update redraws the portrait every frame. A click runs the callback
 * given to Set, or inspects the squad when no callback was given. OnDisable clears both the squad
 * and the callback, so Update stops and Set must run again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using NUtility;
using Brarator.Unity;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Players;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;

public class SquadListButton : SbBehaviour
{
	public TextMeshProUGUI SquadNameText;
	public TextMeshProUGUI FactionText;
	public TextMeshProUGUI LocationText;
	public TextMeshProUGUI FighterInfoA;
	public TextMeshProUGUI FighterInfoB;
	public TextMeshProUGUI FighterInfoC;
	public Image SquadOwnerPortrait;
	public Image FighterClassIconA;
	public Image FighterClassIconB;
	public Image FighterClassIconC;
	public Image ButtonForeground;
	public GameObject GearDamagedGraphic;
	public GameObject InBattleGraphic;
	public GameObject PvPIcon;

	PitSquad _squad;
	Action<PitSquad> _onClickCallback;

	#region Unity
	void Awake()
	{
		SquadNameText.text = string.Empty;
		FactionText.text = string.Empty;
		LocationText.text = string.Empty;
		FighterInfoA.text = string.Empty;
		FighterInfoB.text = string.Empty;
		FighterInfoC.text = string.Empty;
		PvPIcon.Disable();
		InBattleGraphic.Disable();
		GearDamagedGraphic.Disable();
	}
	void OnDisable()
	{
		_squad = null;
		_onClickCallback = null;
	}
	#endregion

	public void Set(PitPlayer myPlayer, PitSquad squad, Action<PitSquad> onClickCallback)
	{
		this.Enable();
		_squad = squad;
		_onClickCallback = onClickCallback;

		SquadNameText.text = squad.GetDisplayName(myPlayer);
		// A faction wins over a guild, and its colour comes from the player rather than the
		// faction.
		if (squad.Faction != DireFaction.NULL)
		{
			FactionText.text = "- " + squad.Faction.GetName() + " -";
			FactionText.color = UiManager.GetColor(squad.Player);
		}
		else if (squad.Guild != null)
		{
			FactionText.text = "<" + squad.Guild.Name + ">";
			FactionText.color = UiManager.GetColor(squad.Guild);
		}
		else
		{
			FactionText.text = string.Empty;
		}

		if (squad.Node == null && squad.MyDungeon == null) //Not in a dungeon!
		{
			LocationText.text = "- Unknown Location -";
		}
		else
		{
			// Prefers the node's full name and falls back to the dungeon name.
			LocationText.text = squad.Node == null ? squad.MyDungeon.Name : squad.Node.FullName;
		}

		PitFighter fighterA = squad.GetFighter(0);
		PitFighter fighterB = squad.GetFighter(1);
		PitFighter fighterC = squad.GetFighter(2);

		SetFighterInfo(fighterA, FighterInfoA, FighterClassIconA);
		SetFighterInfo(fighterB, FighterInfoB, FighterClassIconB);
		SetFighterInfo(fighterC, FighterInfoC, FighterClassIconC);

		// The flag is set if any of the first three fighters has damaged equipment. The else-if
		// chain stops at the first match.
		bool gear_damaged = false;
		if (fighterA != null && fighterA.Equipment.GetHasDamaged())
		{
			gear_damaged = true;
		}
		else if (fighterB != null && fighterB.Equipment.GetHasDamaged())
		{
			gear_damaged = true;
		}
		else if (fighterC != null && fighterC.Equipment.GetHasDamaged())
		{
			gear_damaged = true;
		}
		GearDamagedGraphic.SetEnabled(gear_damaged);
		InBattleGraphic.SetEnabled(squad.BattleStatus.InBattle);
		PvPIcon.SetEnabled(squad.IsSkullReady);
	}
	void Update()
	{
		if (_squad == null)
		{
			return;
		}
		PitFighter first_fighter = _squad.GetFighter(0);

		// Uses the first fighter's portrait, or the owner's portrait when the first slot is empty.
		Sprite portrait_sprite = first_fighter != null ? DirePortraitManager.Get(first_fighter) : DirePortraitManager.Get(_squad.Player);
		SquadOwnerPortrait.sprite = portrait_sprite;

	}

	public void OnClick()
	{
		if (_onClickCallback == null)
		{
			UiManager.Inspect(_squad);
		}
		else
		{
			_onClickCallback.Invoke(_squad);
		}
	}

	public void OnClick_Select()
	{
		DireDungeonManager.TrySelectSquad(_squad, true, true);
	}

	/// <summary>
	/// An empty slot shows no text and the hero icon in the empty-icon colour.
	/// </summary>
	static void SetFighterInfo(PitFighter fighter, TextMeshProUGUI info, Image classIcon)
	{
		if (fighter == null)
		{
			info.text = string.Empty;
			classIcon.sprite = DireSpriteManager.Instance.FighterHero;
			classIcon.color = UiManager.Instance.UiEmptyIconColor;
		}
		else
		{
			info.text = "Lvl " + fighter.Level + " " + fighter.Type.GetName(fighter.Race);
			classIcon.sprite = DireSpriteManager.Get(fighter.Type);
			classIcon.color = UiManager.GetUiColor(fighter);
		}
	}
}
